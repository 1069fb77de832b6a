using System.Collections;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One selectable addition question slot. On enable it resets its state, deals ten ten-digit
/// numbers and stores their sum, which always has the 11 digits MentalAdditionLogic checks for.
/// </summary>
public class AdditionSumButtonLogic : MonoBehaviour
{
    #region References
    [BoxGroup("References")]
    [SerializeField] private MentalAdditionLogic mentalAdditionLogic;
    [BoxGroup("References")]
    [SerializeField] public TextMeshProUGUI ansFields;
    [BoxGroup("References")]
    [SerializeField] private TextMeshProUGUI sumNumText;

    [BoxGroup("Settings")]
    [SerializeField] private bool isDefaultSum = false;
    [BoxGroup("Settings")]
    [SerializeField] public int sumNumber;

    [ReadOnly]
    [BoxGroup("Read-Only Values")]
    [SerializeField] public long[] randomGeneratedNumbers;
    [ReadOnly]
    [BoxGroup("Read-Only Values")]
    [SerializeField] public long answer;
    #endregion
    #region UI Stuff
    [BoxGroup("UI")]
    [SerializeField] public Image SumStateImage;
    [BoxGroup("UI")]
    [SerializeField] public Sprite solvedQuesImage;
    [BoxGroup("UI")]
    [SerializeField] public Sprite seenQuesImage;
    [BoxGroup("UI")]
    [SerializeField] public Sprite unsolvedQuesImage;
    [BoxGroup("UI")]
    [SerializeField] public Sprite selectedSumImage;
    #endregion

    #region HelpingBools
    public bool isSumSeened = false;
    public bool isSumAttempted = false;
    #endregion
    #region CanChangeColour
    [SerializeField] public bool canChangeColour = false;
    private bool isShuffleCompleted = false;
    #endregion
    #region Constants
    /// <summary>
    /// The manager stores ten operands per question (SingleSumAdd) and shows them in its
    /// numberPlacesText, so every slot deals exactly ten numbers.
    /// </summary>
    private const int totalNumbersInSum = 10;
    private const int answerDigits = 11;
    #endregion

    void OnEnable()
    {
        setVariables();
        ShuffleNumbers();
    }
    #region SetVariables
    void setVariables()
    {
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        isSumSeened = false;
        isSumAttempted = false;
        canChangeColour = false;
        SumStateImage.color = Color.white;
        isShuffleCompleted = false;
        mentalAdditionLogic = FindObjectOfType<MentalAdditionLogic>();
        SumStateImage.sprite = unsolvedQuesImage;
        answer = 0;
        randomGeneratedNumbers = new long[totalNumbersInSum];
        ansFields.text = "";
        sumNumText.text = sumNumber.ToString();
        // Removing first keeps a single listener when the slot is enabled again.
        gameObject.GetComponent<Button>().onClick.RemoveListener(onSumButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(onSumButtonClick);
    }
    #endregion
    #region Shuffle
    /// <summary>
    /// Random.Range has no long overload (long arguments fall back to the float one, which cannot
    /// hold every ten-digit value), so the number is built from two int draws: a leading digit
    /// 1..9 and nine trailing digits. The result lies in 1000000000..9999999999.
    /// </summary>
    private long GetRandomTenDigitNumber()
    {
        long leadingDigit = UnityEngine.Random.Range(1, 10);
        long trailingDigits = UnityEngine.Random.Range(0, 1000000000);
        return leadingDigit * 1000000000L + trailingDigits;
    }

    private void ShuffleNumbers()
    {
        // Ten ten-digit numbers always add up to 10000000000..99999999990, which is 11 digits;
        // the loop only redraws as a safeguard for the manager's 11-digit test.
        do
        {
            answer = 0;
            for (int i = 0; i < randomGeneratedNumbers.Length; i++)
            {
                randomGeneratedNumbers[i] = GetRandomTenDigitNumber();
                answer += randomGeneratedNumbers[i];
            }
        } while (answer.ToString().Length != answerDigits);

        isShuffleCompleted = true;
        // Only the default slot resets the score counters, starts the timer and selects itself.
        if (isDefaultSum)
        {
            mentalAdditionLogic.totalCorrectAddAns = 0;
            mentalAdditionLogic.totalWrongAddAns = 0;
            mentalAdditionLogic.StartGameTimer();
            mentalAdditionLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
            StartCoroutine(SetDefaultSum());
        }
    }

    /// <summary>
    /// The wait gives the other slots time to deal their numbers before the manager copies the
    /// answers and operands of every slot.
    /// </summary>
    private IEnumerator SetDefaultSum()
    {
        while (!isShuffleCompleted)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        canChangeColour = true;
        mentalAdditionLogic.SetAllNumbersOnManager();
    }
    #endregion
    public void onSumButtonClick()
    {
        mentalAdditionLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
    }
}
