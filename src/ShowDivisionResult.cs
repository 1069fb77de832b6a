/*
 * Fills one result row of the division summary when it is enabled, reading question ResulNumber
 * from the MentalDivisionLogic manager. It shows the dividend and divisor, the correct answer and
 * the user's answer. It then marks the row right or wrong and adds to the manager's correct or
 * wrong total.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

public class ShowDivisionResult : MonoBehaviour
{
    #region SerializeFieldss                       
    [BoxGroup("References")]
    [SerializeField] private int ResulNumber;
    [BoxGroup("References")]
    [SerializeField] private MentalDivisionLogic mentalDivisionLogic;
    [BoxGroup("References")]
    [SerializeField] private TextMeshProUGUI[] numberFields;
    [BoxGroup("References")]
    [SerializeField] private TextMeshProUGUI correctAnsField;
    [BoxGroup("References")]
    [SerializeField] private TextMeshProUGUI userAnsField;

    [BoxGroup("UI")]
    [SerializeField] private Image coloreImage;
    [BoxGroup("UI")]
    [SerializeField] private Sprite correctAnsSprite;
    [BoxGroup("UI")]
    [SerializeField] private Sprite wrongAnsSprite;
    #endregion

    private void OnEnable()
    {
        SetSingleSumResult();
    }
    private void SetSingleSumResult()
    {
        mentalDivisionLogic = FindObjectOfType<MentalDivisionLogic>();

        for (int i = 0; i < numberFields.Length; i++)
        {
            // ResulNumber starts at 1, so row 1 reads index 0. There must be no more fields than
            // the question holds numbers.
            numberFields[i].text = mentalDivisionLogic.allSumNumbers[ResulNumber - 1].singleDivisionSumNumbers[i].ToString();
        }
        correctAnsField.text = mentalDivisionLogic.correctAnswers[ResulNumber - 1].ToString();
        userAnsField.text = mentalDivisionLogic.userGivenAnswers[ResulNumber - 1].ToString();

        // The answers are compared by their default ToString text, so two values match only if
        // they print identically.
        if (userAnsField.text == correctAnsField.text)
        {
            gameObject.GetComponent<Animator>().SetTrigger("CorrectAns");
            userAnsField.color = new Color(0.337f, 0.765f, 0.549f, 1f);
            coloreImage.sprite = correctAnsSprite;
            mentalDivisionLogic.totalCorrectDivAns++;
            return;
        }
        coloreImage.sprite = wrongAnsSprite;
        userAnsField.color = new Color(0.164f, 0.164f, 0.164f, 1f);
        // Questions that were never attempted are shown as wrong but are not added to
        // totalWrongDivAns.
        if (mentalDivisionLogic.totalGivenSums[ResulNumber - 1].isSumAttempted == true)
            mentalDivisionLogic.totalWrongDivAns++;
    }
}
