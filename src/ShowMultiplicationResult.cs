/*
 * On enable, fills one result row for question ResulNumber from the manager: its numbers, the
 * correct answer and the user's answer. The two texts are then compared to set the answer colour
 * and the row sprite, and to count a correct answer on the manager or, when the question was
 * attempted, a wrong one. The counters grow each time the row is enabled.
 */
using UnityEngine;
using TMPro;
using NaughtyAttributes;
using UnityEngine.UI;

public class ShowMultiplicationResult : MonoBehaviour
{
    #region Public Variables

    /// <summary>
    /// One-based question number; each manager list is read at ResulNumber - 1.
    /// </summary>
    [BoxGroup("References")] [SerializeField]
    int ResulNumber;
    
    [BoxGroup("References")] [SerializeField]
    MentalMultiplicationLogic mentalMultiplicationLogic;

    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI[] numberFields;

    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI correctAnsField;

    [BoxGroup("References")] [SerializeField]
    TextMeshProUGUI userAnsField;

    [BoxGroup("UI")] [SerializeField] Image coloreImage;

    [BoxGroup("UI")] [SerializeField] Sprite correctAnsSprite;
    [BoxGroup("UI")] [SerializeField] Sprite wrongAnsSprite;
    #endregion

    #region Private Variables

    #endregion

    #region Unity Methods

    private void OnEnable()
    {
        SetSingleSumResult();
    }

    #endregion

    #region User Defined Methods

    void SetSingleSumResult()
    {

        mentalMultiplicationLogic = FindObjectOfType<MentalMultiplicationLogic>();
        
        for (int i = 0; i < numberFields.Length; i++)
        {
            numberFields[i].text = "<mspace=0.1em>" + mentalMultiplicationLogic.allSumNumbers[ResulNumber-1].singleMultiplicationSumNumbers[i];
        }

        correctAnsField.text = "<mspace=0.1em>" + mentalMultiplicationLogic.correctAnswers[ResulNumber-1].ToString();
        userAnsField.text = "<mspace=0.1em>" + mentalMultiplicationLogic.userGivenAnswers[ResulNumber-1].ToString();

        // Both texts carry the same mspace prefix, so this compares the string forms of the two
        // stored answers.
        if(userAnsField.text == correctAnsField.text)
        {
            gameObject.GetComponent<Animator>().SetTrigger("CorrectAns");
            userAnsField.color = new Color(0.337f, 0.765f, 0.549f, 1.0f);
            coloreImage.sprite = correctAnsSprite;
            mentalMultiplicationLogic.totalCorrectMulAns += 1;
        }
        else
        {
            coloreImage.sprite = wrongAnsSprite;
            userAnsField.color = new Color(0.164f, 0.164f, 0.164f, 1.0f);
            // Wrong answers count only if the question was attempted. Skipped questions add to
            // neither counter.
            if (mentalMultiplicationLogic.totalGivenSums[ResulNumber - 1].isSumAttempted)
            {
                mentalMultiplicationLogic.totalWrongMulAns += 1;
            }
        }

    }



    #endregion

}
