/*
 * Shows the result row for a heavy multiplication question when enabled. It copies the manager's
 * two heavy numbers into the number fields, spreads the digits of correctHeavyAns over the
 * correct-answer slots, and fills the user slots from totalHeavyAns.singleDigitFromAnsMul. The
 * visible typed and correct digits are then joined and compared to choose the row sprite and to
 * show the manager's correct or wrong image. From then on, Update colours each typed digit green
 * when it matches the correct digit at the same position counted from the end, and dark grey
 * otherwise.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.UI;

public class ShowHeavyMultiplicationResult : MonoBehaviour
{
    #region Public Variables

    [BoxGroup("References")] [SerializeField]
    MentalMultiplicationLogic mentalMultiplicationLogic;

    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI[] numberFields;

    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI[] correctAnsField;

    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI[] userAnsField;

    /// <summary>
    /// One string per character of correctHeavyAns, indexed in the same order as correctAnsField.
    /// </summary>
    string[] CorrectAnsDigits;

    [BoxGroup("UI")] [SerializeField] Image coloreImage;

    [BoxGroup("UI")] [SerializeField] Sprite correctAnsSprite;
    [BoxGroup("UI")] [SerializeField] Sprite wrongAnsSprite;

    [BoxGroup("References")] [SerializeField] GameObject UserAnswerGameobject;

    [BoxGroup("References")] [SerializeField]
    GameObject CorrectAnswerGameobject;

    /// <summary>
    /// Stays 0 until SetSingleSumResult finishes and is then set to 1, which starts Update's
    /// colouring on every frame.
    /// </summary>
    int StartChangingColor;
    

    #endregion
    
    
    private void OnEnable()
    {
        SetSingleSumResult();
    }

    [SerializeField] int check;

    private void SetSingleSumResult()
    {
        mentalMultiplicationLogic = FindObjectOfType<MentalMultiplicationLogic>();

        for (int i = 0; i < numberFields.Length; i++)
        {
            numberFields[i].text = "<mspace=0.1em>" + mentalMultiplicationLogic.allSumHeavyNumbers[i];
        }

        // correctHeavyAns is split into single characters so that each slot gets one digit.
        CorrectAnsDigits = mentalMultiplicationLogic.correctHeavyAns.ToString()
            .ToCharArray()
            .Select(c => c.ToString())
            .ToArray();


        // Every correct slot is hidden first, so slots past the product's length stay hidden.
        for (int i = 0; i < correctAnsField.Length; i++)
        {
            correctAnsField[i].gameObject.SetActive(false);
        }

        // The product is computed again only for its length, which sets how many correct slots are
        // shown. Two 15-digit numbers give 29 or 30 digits, so slots 0 to 28 or 0 to 29 are
        // filled. correctAnsField needs that many entries.
        System.Numerics.BigInteger first = System.Numerics.BigInteger.Parse(mentalMultiplicationLogic.allSumHeavyNumbers[0]);
        System.Numerics.BigInteger second = System.Numerics.BigInteger.Parse(mentalMultiplicationLogic.allSumHeavyNumbers[1]);

        System.Numerics.BigInteger product = System.Numerics.BigInteger.Multiply(first, second);

        for (int i = product.ToString().Length-1; i >= 0; i--)
        {
            correctAnsField[i].gameObject.SetActive(true);
            correctAnsField[i].text = CorrectAnsDigits[i];
        }
            
            
        for (int i = 0; i < userAnsField.Length; i++)
        {
            userAnsField[i].gameObject.SetActive(false);
        }

        // The number of user slots shown is twice the question type, the most digits such a
        // product can have: 30 for type 15 and 40 for type 20.
        for (int i = 0; i < (mentalMultiplicationLogic.typeOfQuestion + mentalMultiplicationLogic.typeOfQuestion); i++)
        {
            userAnsField[i].gameObject.SetActive(true);
            userAnsField[i].text = mentalMultiplicationLogic.totalHeavyAns.singleDigitFromAnsMul[i];
        }

        var userAnswerFields = userAnsField.ToList();

        for (int i = userAnswerFields.Count - 1; i >= 0; i--)
        {
            if (string.IsNullOrWhiteSpace(userAnswerFields[i].text))
            {
                userAnswerFields.RemoveAt(i);
            }
        }

        // The row's sprite tells whether the typed answer matches the product.
        if (CorrectAns())
        {
            coloreImage.sprite = correctAnsSprite;
        }
        else
        {
            coloreImage.sprite = wrongAnsSprite;
        }

        if (CorrectAns())
        {
            // setAnsImage hides both manager images first, so only the one chosen here stays
            // visible.
            setAnsImage(mentalMultiplicationLogic.correctAnsImage);
        }
        else
        {
            setAnsImage(mentalMultiplicationLogic.wrongAnsImage);
        }

        // Blank typed slots are hidden after the comparison. GetComponentsInChildren in Update
        // skips inactive objects by default, so these slots are left out of the colouring.
        for (int i = 0; i < (mentalMultiplicationLogic.typeOfQuestion + mentalMultiplicationLogic.typeOfQuestion); i++)
        {
            if (string.IsNullOrEmpty(userAnsField[i].text) || string.IsNullOrWhiteSpace(userAnsField[i].text))
            {
                userAnsField[i].gameObject.SetActive(false);
            }


        }

        StartChangingColor = 1;
    }

    void Update()
    {
        if (StartChangingColor == 1)
        {
            TextMeshProUGUI[] userAnsArray =
                UserAnswerGameobject.GetComponentsInChildren<TextMeshProUGUI>();
            TextMeshProUGUI[] correctAnsArray =
                CorrectAnswerGameobject.GetComponentsInChildren<TextMeshProUGUI>();

            // Reversing makes index 0 the last child in each row, so digits pair up from the end
            // even when the lengths differ. Example: typed 1 2 4 against correct 1 2 3 4 compares
            // 4 with 4, 2 with 3 and 1 with 2, so only the last digit turns green.
            Array.Reverse(userAnsArray);
            Array.Reverse(correctAnsArray);

            for (int i = 0; i < correctAnsArray.Length; i++)
            {
                // The second test stops the comparison when the typed answer is shorter than the
                // correct one.
                if (i < correctAnsArray.Length && i < userAnsArray.Length)
                {
                    if (userAnsArray[i].text == correctAnsArray[i].text)
                    {
                        userAnsArray[i].color = new Color(0.337f, 0.765f, 0.549f, 1.0f);
                    }
                    else
                    {
                        userAnsArray[i].color = new Color(0.164f, 0.164f, 0.164f, 1.0f);
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Compares the joined texts with spaces removed. A typed answer with a missing or extra digit
    /// therefore never matches.
    /// </summary>
    public bool CorrectAns()
    {
        string UserString = StichInputFields(userAnsField).Replace(" ", "");
        string CorrectString = StichInputFields(correctAnsField).Replace(" ", "");

        if (UserString == CorrectString)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Joins the text of the active fields in array order.
    /// </summary>
    private string StichInputFields(TextMeshProUGUI[] inputFields)
    {
        string mergeString = "";

        for (int i = 0; i < inputFields.Length; i++)
        {
            // Hidden slots keep an earlier, longer answer's digits and are skipped. With ||, a
            // whitespace-only text still passes and is appended, but the Replace in CorrectAns
            // removes its spaces.
            if (inputFields[i].gameObject.activeSelf && (!string.IsNullOrEmpty(inputFields[i].text) || !string.IsNullOrWhiteSpace(inputFields[i].text)))
            {
                mergeString += inputFields[i].text;
            }
        }

        return mergeString;
    }

    /// <summary>
    /// Hides both manager images before showing the one passed in, so exactly one of the two ends
    /// up visible when gO is one of them.
    /// </summary>
    void setAnsImage(GameObject gO)
    {
        mentalMultiplicationLogic.wrongAnsImage.SetActive(false);
        mentalMultiplicationLogic.correctAnsImage.SetActive(false);
        gO.SetActive(true);
    }
}
