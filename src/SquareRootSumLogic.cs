using System;
using System.Collections;
using System.Globalization;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One selectable square-root question slot. On enable it resets its state, deals a six-digit
/// number and stores its root as a "ddd.ddddd" string, the layout the manager and
/// ShowSquareRootResult compare character by character.
/// </summary>
public class SquareRootSumLogic : MonoBehaviour
{
    #region References
    [BoxGroup("References")]
    [SerializeField] private MentalSquareRootLogic mentalSquareRootLogic;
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
    [SerializeField] public int randomGeneratedNumbers;
    [ReadOnly]
    [BoxGroup("Read-Only Values")]
    [SerializeField] public string answer;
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
    #endregion

    #region HelpingBools
    public bool isSumSeened = false;
    public bool isSumAttempted = false;
    private bool isShuffleCompleted = false;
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
        SumStateImage.color = Color.white;
        isShuffleCompleted = false;
        mentalSquareRootLogic = FindObjectOfType<MentalSquareRootLogic>();
        SumStateImage.sprite = unsolvedQuesImage;
        answer = "";
        randomGeneratedNumbers = 0;
        ansFields.text = "";
        sumNumText.text = sumNumber.ToString();
        // Removing first keeps a single listener when the slot is enabled again.
        gameObject.GetComponent<Button>().onClick.RemoveListener(onSumButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(onSumButtonClick);
    }
    #endregion
    #region Shuffle
    private void ShuffleNumbers()
    {
        // The int overload excludes the maximum, so the number lies in 100000..999999 and its root
        // in 316.22777..999.99950: always three digits before the point. The root is rounded to
        // five places and formatted with a '.' whatever the device culture, giving the nine
        // characters "ddd.ddddd"; the loop only redraws as a safeguard for that layout.
        do
        {
            randomGeneratedNumbers = UnityEngine.Random.Range(100000, 1000000);
            double root = Math.Round(Math.Sqrt(randomGeneratedNumbers), 5);
            answer = root.ToString("F5", CultureInfo.InvariantCulture);
        } while (answer.Length != 9 || answer[3] != '.');

        isShuffleCompleted = true;
        // Only the default slot resets the score counters, starts the timer and selects itself.
        if (isDefaultSum)
        {
            mentalSquareRootLogic.totalCorrectSqrtAns = 0;
            mentalSquareRootLogic.totalWrongSqrtAns = 0;
            mentalSquareRootLogic.StartGameTimer();
            mentalSquareRootLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
            StartCoroutine(SetDefaultSum());
        }
    }

    /// <summary>
    /// The wait gives the other slots time to deal their numbers before the manager copies the
    /// answers and numbers of every slot.
    /// </summary>
    private IEnumerator SetDefaultSum()
    {
        while (!isShuffleCompleted)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        mentalSquareRootLogic.SetAllNumbersOnManager();
    }
    #endregion
    private void onSumButtonClick()
    {
        mentalSquareRootLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
    }
}
