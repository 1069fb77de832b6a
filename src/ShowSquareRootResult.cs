/*
 * On enable, fills one result row for question ResultNumber from the scene's
 * MentalSquareRootLogic: the question's number, the correct answer string, and the user's answer
 * spread one character per field. Each field is coloured green or red against the correct
 * character at the same index. Correct digits are counted, and points are given for matches before
 * the first miss. The row then updates the manager's correct, wrong and point totals and shows the
 * count and points.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;


public class ShowSquareRootResult : MonoBehaviour
{
    #region Public Variables

    /// <summary>
    /// One-based question number; every manager list is read at ResultNumber - 1.
    /// </summary>
    [BoxGroup("References")] [SerializeField]
    int ResultNumber;

    [BoxGroup("References")] [SerializeField]
    MentalSquareRootLogic MentalSquareRootLogic;
    
    [Space(20f)]
    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI numberFields;
    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI correctAnsField;
    string[] correctAnsDigits;
    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI[] userAnsField;
    string[] userAnsDigits;
    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI CorrectDigitsField;
    int correctDigits;
    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI PointsField;

    [BoxGroup("UI")] [SerializeField] Image coloreImage;

    [BoxGroup("UI")] [SerializeField] Sprite correctAnsSprite;
    [BoxGroup("UI")] [SerializeField] Sprite wrongAnsSprite;
    
    int points;

    #endregion

    #region Private Fun.

    #endregion

    #region unity Methods

    private void OnEnable()
    {
        SetSingleSumResult();
    }

    #endregion

    #region User Defined Methods

    void SetSingleSumResult()
    {
        MentalSquareRootLogic = FindObjectOfType<MentalSquareRootLogic>();
        numberFields.text = MentalSquareRootLogic.allSumNumbers[ResultNumber-1].ToString();

        correctAnsDigits = MentalSquareRootLogic.correctAnswers[ResultNumber - 1]
            .ToCharArray()
            .Select(c => c.ToString())
            .ToArray();

        userAnsDigits = MentalSquareRootLogic.userGivenAnswers[ResultNumber - 1]
            .ToCharArray()
            .Select(c => c.ToString())
            .ToArray();

        correctDigits = 0;
        points = 0;

        correctAnsField.text = MentalSquareRootLogic.correctAnswers[ResultNumber - 1];

        // userAnsField needs at least as many entries as the user's answer has characters.
        for (int i = 0; i < userAnsDigits.Length; i++)
        {
            userAnsField[i].text = userAnsDigits[i];
        }

        bool wrongDigitSeen = false;

        //verify results
        for (int i = 0; i < userAnsField.Length; i++)
        {
            if (userAnsField[i].text.ToString() == correctAnsDigits[i].ToString())
            {


                userAnsField[i].color = new Color(0.337f, 0.765f, 0.549f, 1.0f);
                // Index 3 is left out of the digit count and has no case in the points switch, so
                // eight matches at the other indices make a fully correct answer.
                if (i != 3)
                {
                    correctDigits++;
                }

                // Points stop at the first mismatch. Indices 0 to 2 earn i + 1 and indices 4 to 8
                // earn i. Example: matches at 0, 1, 2 and 4 with a miss at 5 give 1 + 2 + 3 + 4 =
                // 10, and later matches add nothing.
                if (!wrongDigitSeen)
                {
                    switch (i)
                    {
                        case 0:
                            points += 1;
                            break;
                        case 1:
                            points += 2;
                            break;
                        case 2:
                            points += 3;
                            break;
                        case 4:
                            points += 4;
                            break;
                        case 5:
                            points += 5;
                            break;
                        case 6:
                            points += 6;
                            break;
                        case 7:
                            points += 7;
                            break;
                        case 8:
                            points += 8;
                            break;
                    }
                }
            }
            else
            {
                wrongDigitSeen = true;
                userAnsField[i].color = new Color((152.0f / 255.0f), (62.0f / 255.0f), (63.0f / 255.0f), 1.0f);
            }

            // This runs on every pass, so the sprite left after the loop follows the final count.
            if (correctDigits == 8)
            {
                gameObject.GetComponent<Animator>().SetTrigger("CorrectAns");
                coloreImage.sprite = correctAnsSprite;
                MentalSquareRootLogic.totalCorrectSqrtAns += 1;
            }
            else
            {
                coloreImage.sprite = wrongAnsSprite;
            }
        }
        
        // A wrong answer is counted only when the question was attempted and fewer than eight
        // digits matched.
        if (correctDigits != 8 && MentalSquareRootLogic.totalGivenSums[ResultNumber-1].isSumAttempted)
        {
            MentalSquareRootLogic.totalWrongSqrtAns += 1;
        }

        // Points add to the manager's running total each time the row is enabled.
        MentalSquareRootLogic.totalPoints += points;
        
        CorrectDigitsField.text = correctDigits.ToString();
        PointsField.text = points.ToString();
    }


    #endregion
}
