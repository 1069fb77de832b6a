/*
 * Fills one result row of the addition summary when it is enabled, reading question ResulNumber
 * from the MentalAdditionLogic manager. It shows the question's numbers, the correct answer and
 * the user's answer. It then marks the row right or wrong and adds to the manager's correct or
 * wrong count.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;

public class ShowAdditionResult : MonoBehaviour
{
    #region SerializeFieldss                       
    [BoxGroup("References")]
    [SerializeField] private int ResulNumber;
    [BoxGroup("References")]
    [SerializeField] private MentalAdditionLogic mentalAdditionLogic;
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
        mentalAdditionLogic = FindObjectOfType<MentalAdditionLogic>();
        for (int i = 0; i < numberFields.Length; i++)
        {
            // ResulNumber starts at 1, so row 1 reads index 0. The mspace tag gives the digits a
            // fixed width.
            numberFields[i].text = "<mspace=0.1em>" + mentalAdditionLogic.allSumNumbers[ResulNumber - 1].singleAdditionSumNumbers[i].ToString();
        }
        correctAnsField.text = "<mspace=0.1em>" + mentalAdditionLogic.correctAnswers[ResulNumber - 1].ToString();
        userAnsField.text = "<mspace=0.1em>" + mentalAdditionLogic.userGivenAnswers[ResulNumber - 1].ToString();

        // Both strings carry the same tag prefix, so this compares the ToString forms of the two
        // answers.
        if (userAnsField.text == correctAnsField.text)
        {
            gameObject.GetComponent<Animator>().SetTrigger("CorrectAns");
            userAnsField.color = new Color(0.337f, 0.765f, 0.549f, 1f);
            coloreImage.sprite = correctAnsSprite;
            mentalAdditionLogic.totalCorrectAddAns++;
            return;
        }
        coloreImage.sprite = wrongAnsSprite;
        userAnsField.color = new Color(0.164f, 0.164f, 0.164f, 1f);
        // Questions that were never attempted are shown as wrong but are not added to the wrong
        // count.
        if (mentalAdditionLogic.totalGivenSums[ResulNumber - 1].isSumAttempted == true)
            mentalAdditionLogic.totalWrongAddAns++;
    }
}
