/*
 * Generates one division question for a sum button each time it is enabled, shows it, and hands it
 * to the shared MentalDivisionLogic manager when the button is clicked. OnEnable first resets
 * state and then draws the numbers. The digit range and the manager's maxTimerTime both come from
 * the manager's typeOfQuestion. In normal mode the divisor is drawn from the type's range and the
 * quotient must not be whole. In direct mode the dividend is built as a product, so it divides
 * exactly. A button marked isDefaultSum also resets the manager's scores, starts its timer and
 * selects itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DivisionSumButtonLogic : MonoBehaviour
{
    #region References
    [BoxGroup("References")]
    [SerializeField] private MentalDivisionLogic mentalDivisionLogic;
    [BoxGroup("References")]
    [SerializeField] private TextMeshProUGUI[] numberFields;
    [BoxGroup("References")]
    [SerializeField] public TextMeshProUGUI ansFields;
    [BoxGroup("References")]
    [SerializeField] public TextMeshProUGUI sumNumText;

    [BoxGroup("Settings")]
    [SerializeField] private bool isDefaultSum = false;
    [BoxGroup("Settings")]
    [SerializeField] public int sumNumber;
    [BoxGroup("Settings")]
    [SerializeField] private long MinimumDigitsForOne;
    [BoxGroup("Settings")]
    [SerializeField] private long MaximumDigitsForOne;
    [ReadOnly]
    [BoxGroup("Settings")]
    [SerializeField] private long MinimumDigitsForTwo;
    [ReadOnly]
    [BoxGroup("Settings")]
    [SerializeField] private long MaximumDigitsForTwo;

    [ReadOnly]
    [BoxGroup("Read-Only Values")]
    [SerializeField] public double[] randomGeneratedNumbers;
    [ReadOnly]
    [BoxGroup("Read-Only Values")]
    [SerializeField] public double answer;
    #endregion
    #region UI Stuff
    #region UIStuff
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
    #endregion

    #region HelpingBools
    public bool isSumSeened = false;
    public bool isSumAttempted = false;
    #endregion
    #region CanChangeColour
    [SerializeField] public bool canChangeColour = false;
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
        canChangeColour = false;
        SumStateImage.color = Color.white;
        isShuffleCompleted = false;
        mentalDivisionLogic = FindObjectOfType<MentalDivisionLogic>();
        SumStateImage.sprite = unsolvedQuesImage;
        answer = 0;
        // ShuffleNumbers writes indexes 0 and 1, so numberFields needs at least two entries.
        randomGeneratedNumbers = new double[numberFields.Length];
        ansFields.text = "";
        sumNumText.text = sumNumber.ToString();
        // Removing the handler before adding it keeps exactly one click handler, however many
        // times the object is re-enabled.
        gameObject.GetComponent<Button>().onClick.RemoveListener(onSumButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(onSumButtonClick);
    }
    #endregion
    /// <summary>
    /// Maps typeOfQuestion 1 to 5 onto an n-digit range and the matching TimerSet entry; the
    /// one-digit range starts at 2. Any other value leaves min, max and timer unchanged.
    /// </summary>
    private void SetDigits(ref long min, ref long max, ref int timer)
    {
        switch (mentalDivisionLogic.typeOfQuestion)
        {
            case 1:
                min = 2;
                max = 9;
                timer = mentalDivisionLogic.TimerSet[0];
                break;
            case 2:
                min = 10;
                max = 99;
                timer = mentalDivisionLogic.TimerSet[1];
                break;
            case 3:
                min = 100;
                max = 999;
                timer = mentalDivisionLogic.TimerSet[2];
                break;
            case 4:
                min = 1000;
                max = 9999;
                timer = mentalDivisionLogic.TimerSet[3];
                break;
            case 5:
                min = 10000;
                max = 99999;
                timer = mentalDivisionLogic.TimerSet[4];
                break;
        }
    }
    private void ShuffleNumbers()
    {
        // The timer is passed by ref, so the manager's maxTimerTime field is written directly.
        SetDigits(ref MinimumDigitsForTwo, ref MaximumDigitsForTwo, ref mentalDivisionLogic.maxTimerTime);
        long rndNum = 0;
        long rndNum2 = 0;
        if (mentalDivisionLogic.isDirectDivMode == false)
        {
            double res = -1;
            // Redraws while the quotient is a whole number: 15 / 5 = 3 is rejected and 17 / 5 =
            // 3.4 is kept.
            do
            {
                // Longs convert implicitly to float but not to int, so the float overload of
                // Random.Range is used and its result is truncated toward zero.
                rndNum = (long)UnityEngine.Random.Range(MinimumDigitsForOne, MaximumDigitsForOne);
                rndNum2 = (long)UnityEngine.Random.Range(MinimumDigitsForTwo, MaximumDigitsForTwo);
                randomGeneratedNumbers[0] = rndNum;
                randomGeneratedNumbers[1] = rndNum2;
                res = (randomGeneratedNumbers[0] / randomGeneratedNumbers[1]);
            } while (res == (long)res);
        }
        else
        {
            long res = 0;
            // Two n-digit factors are drawn until their product has 2n digits: a ten-digit
            // dividend for five-digit divisors.
            do
            {
                rndNum = (long)UnityEngine.Random.Range(MinimumDigitsForTwo, MaximumDigitsForTwo);
                rndNum2 = (long)UnityEngine.Random.Range(MinimumDigitsForTwo, MaximumDigitsForTwo);
                // For two-digit questions, 12 × 34 = 408 has only three digits and is redrawn,
                // while 45 × 67 = 3015 has four and is kept.
                res = rndNum * rndNum2;
            } while (res.ToString().Length != MaximumDigitsForTwo.ToString().Length * 2);
            randomGeneratedNumbers[0] = res;
            // The divisor is rndNum, so the exact quotient is rndNum2; for example 3015 / 45 = 67.
            randomGeneratedNumbers[1] = rndNum;
        }
        numberFields[0].text = randomGeneratedNumbers[0].ToString();
        numberFields[1].text = randomGeneratedNumbers[1].ToString();

        if (mentalDivisionLogic.isDirectDivMode == true)
        {
            answer = randomGeneratedNumbers[0] / randomGeneratedNumbers[1];
        }
        else
        {
            double dividentAnswer = randomGeneratedNumbers[0] / randomGeneratedNumbers[1];
            // Quotients are cut to five decimals, so 17 / 3 = 5.666666… is stored as 5.66667.
            answer = Math.Round(dividentAnswer, 5);
        }

        // This flag is set before the coroutine starts, so SetDefaultSum's wait loop passes at
        // once on this path.
        isShuffleCompleted = true;
        if (isDefaultSum)
        {
            mentalDivisionLogic.totalCorrectDivAns = 0;
            mentalDivisionLogic.totalWrongDivAns = 0;
            mentalDivisionLogic.StartGameTimer();
            // Selects the default sum as the active one, the same way a click would.
            mentalDivisionLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
            StartCoroutine(SetDefaultSum());
        }
    }

    /// <summary>
    /// Waits until the question is drawn and then another half second. Only after that does it
    /// enable colour changes and ask the manager to collect all the numbers.
    /// </summary>
    private IEnumerator SetDefaultSum()
    {
        while (!isShuffleCompleted)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        canChangeColour = true;
        mentalDivisionLogic.SetAllNumbersOnManager();
    }
    private void onSumButtonClick()
    {
        // Passes this button's numbers, its sum number and its answer field to the manager, which
        // makes this the active question.
        mentalDivisionLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
    }
}
