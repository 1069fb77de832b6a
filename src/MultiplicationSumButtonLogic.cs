/*
 * Drives one numbered question slot. On enable, it resets its flags, scale, sprite and answer
 * text, finds the scene's MentalMultiplicationLogic, shows the big or small layout by question
 * type, and registers its click handler. ShuffleNumbers then picks a value range and a timer by
 * question type, fills every number field with a random ulong in that range, and stores the
 * product of the first two as a string. Only the slot marked isDefaultSum resets the manager's
 * counters, starts the game timer and registers itself with the manager. One second later it
 * allows colour changes and asks the manager to take all numbers. A click on any slot sends that
 * slot's numbers, number and answer field to the manager.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MultiplicationSumButtonLogic : MonoBehaviour
{
    #region Public Variables

    [BoxGroup("References")] [SerializeField]
     MentalMultiplicationLogic mentalMultiplicationLogic;

     [BoxGroup("References")] [SerializeField]
     TextMeshProUGUI[] numberFields;

     [BoxGroup("References")] [SerializeField]
     public TextMeshProUGUI ansFields;

     [BoxGroup("References")] [SerializeField]
     public TextMeshProUGUI sumNumText;

     /// <summary>
     /// Only a slot with this set resets the manager's counters, starts the timer and schedules
     /// SetAllNumbersOnManager.
     /// </summary>
     [BoxGroup("Settings")] [SerializeField]
     bool isDefaultSum;

     /// <summary>
     /// Shown in sumNumText and passed to the manager as this slot's number.
     /// </summary>
     [BoxGroup("Settings")] [SerializeField]
     public int sumNumber;

     /// <summary>
     /// These hold the lowest and highest allowed values, not digit counts: for example 10 and 99
     /// for type 2. SetDigits writes them.
     /// </summary>
     [BoxGroup("Settings")] [ReadOnly] [SerializeField]
    ulong MinimumDigits;

     [BoxGroup("Settings")] [ReadOnly] [SerializeField]
    ulong MaximumDigits;

    [BoxGroup("Read-Only Values")] [SerializeField] [ReadOnly]
    public string answer = "0";

    [BoxGroup("Read-Only Values")] [SerializeField] [ReadOnly]
    public ulong[] randomGeneratedNumbers;

    [BoxGroup("UI")] [SerializeField] 
     public Image SumStateImage;

     [BoxGroup("UI")] [SerializeField]
     public Sprite solvedQuesImage;

     [BoxGroup("UI")] [SerializeField]
     public Sprite seenQuesImage;

     [BoxGroup("UI")] [SerializeField]
     public Sprite unsolvedQuesImage;

     [BoxGroup("UI")] [SerializeField]
     public Sprite selectedSumImage;

     [BoxGroup("Groups")] [SerializeField]
     public GameObject[] BigGroup;

     [BoxGroup("Groups")] [SerializeField]
     public GameObject[] SmallGroup;
    #endregion

    #region Private Variables

    /// <summary>
    /// All three flags go back to false on every enable. canChangeColour becomes true only in
    /// SetDefaultSum, so only on the default slot.
    /// </summary>
    public bool isSumSeened;
    public bool isSumAttempted;
    public bool canChangeColour;
    bool isShuffleCompleted;

    #endregion

    #region Unity Func.

    public void OnEnable()
    {
        setVariables();
        ShuffleNumbers();
    }

    #endregion

    #region User Defined Func.

    void setVariables()
    {
        //for this script
        isSumSeened = false;
        isSumAttempted = false;
        canChangeColour = false;
        
        // OnEnable runs again whenever the slot is reused, so scale, colour and sprite are put
        // back to their plain state here.
        gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        SumStateImage.color = Color.white;
        isShuffleCompleted = false;

        //accessed other script
        mentalMultiplicationLogic = FindObjectOfType<MentalMultiplicationLogic>();

        SumStateImage.sprite = unsolvedQuesImage;
        //creating string array
        randomGeneratedNumbers = new ulong[numberFields.Length];

        answer = "0";

        sumNumText.text = sumNumber.ToString();
        ansFields.text = "";
        
        // Removing first keeps a single listener when the slot is enabled again.
        gameObject.GetComponent<Button>().onClick.RemoveListener(onSumButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(onSumButtonClick);

        // Types up to 7 show the big group and types 8 and above the small one. The small layout
        // halves the state image's pixelsPerUnitMultiplier, from 2.5 to 1.25.
        if (mentalMultiplicationLogic.typeOfQuestion <= 7)
        {
            for (int i = 0; i < BigGroup.Length; i++)
            {
                BigGroup[i].SetActive(true);
            }

            for (int i = 0; i < SmallGroup.Length; i++)
            {
                SmallGroup[i].SetActive(false);
            }
            
            SumStateImage.pixelsPerUnitMultiplier = 2.5f;
        }
        else if (mentalMultiplicationLogic.typeOfQuestion >= 8)
        {
            
            for (int i = 0; i < BigGroup.Length; i++)
            {
                BigGroup[i].SetActive(false);
            }

            for (int i = 0; i < SmallGroup.Length; i++)
            {
                SmallGroup[i].SetActive(true);
            }
            
            SumStateImage.pixelsPerUnitMultiplier = 1.25f;
        }
        
    }

    /// <summary>
    /// Type n gives n-digit bounds, and the listed types take timer entries 0 to 8 in order: for
    /// example, type 10 gives 1000000000 to 9999999999 and entry 7. Types 0, 1, 9 and 11, and any
    /// type not listed, leave min, max and the timer as they were.
    /// </summary>
    void SetDigits(ref ulong min, ref ulong max, ref int timer)
    {
        switch (mentalMultiplicationLogic.typeOfQuestion)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                min = 10;
                max = 99;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[0];
                break;
            case 3:
                min = 100;
                max = 999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[1];
                break;
            case 4:
                min = 1000;
                max = 9999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[2];
                break;
            case 5:
                min = 10000;
                max = 99999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[3];
                break;
            case 6:
                min = 100000;
                max = 999999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[4];
                break;
            case 7:
                min = 1000000;
                max = 9999999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[5];
                break;
            case 8:
                min = 10000000;
                max = 99999999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[6];
                break;
            case 9:
                break;
            case 10:
                min = 1000000000;
                max = 9999999999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[7];
                break;
            case 11:
                break;
            case 12:
                min = 100000000000;
                max = 999999999999;
                timer = mentalMultiplicationLogic.TimerSetForSmallSum[8];
                break;
              
        }
    }
    
    void ShuffleNumbers()
    {
        // Every slot writes the timer into the manager's maxTimerTime through the ref argument
        // whenever it is enabled.
        SetDigits(ref MinimumDigits, ref MaximumDigits, ref mentalMultiplicationLogic.maxTimerTime);

        ulong randomNumber = 0;
        // Example for type 2: the 18-digit draw modulo 90 gives 0 to 89, and adding 10 gives 10 to
        // 99. For type 12 the divisor is 900000000000, still well below the largest draw of
        // 999999999999999999.
        for (int i = 0; i < numberFields.Length; i++)
        {
            // Random.Range has no ulong overload (ulong arguments fall back to the float one,
            // which cannot hold 8 or more digits), so two int draws of nine digits each make an
            // 18-digit value whose remainder picks any number from the minimum to the maximum.
            randomNumber = MinimumDigits + ((ulong)Random.Range(0, 1000000000) * 1000000000 + (ulong)Random.Range(0, 1000000000)) % (MaximumDigits - MinimumDigits + 1);

            randomGeneratedNumbers[i] = randomNumber;
            // The mspace rich-text tag gives the digits fixed spacing on screen. The stored number
            // carries no tag.
            numberFields[i].text = "<mspace=0.1em>" + randomNumber.ToString();

        }

        // BigInteger holds the product because two 12-digit numbers can give 24 digits, beyond the
        // range of ulong.
        System.Numerics.BigInteger First = System.Numerics.BigInteger.Parse(
            randomGeneratedNumbers[0].ToString());
        System.Numerics.BigInteger Second = System.Numerics.BigInteger.Parse(
            randomGeneratedNumbers[1].ToString());

        answer = (First * Second).ToString();
        isShuffleCompleted = true;

            
        // Non-default slots stop here: they keep their numbers and answer but change nothing on
        // the manager.
        if (isDefaultSum)
        {
            mentalMultiplicationLogic.totalCorrectMulAns = 0;
            mentalMultiplicationLogic.totalWrongMulAns = 0;
            
            mentalMultiplicationLogic.StartGameTimer();
            // The default slot registers itself with the manager in the same way a click does.
            mentalMultiplicationLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
            StartCoroutine(SetDefaultSum());
        }
    }

    /// <summary>
    /// isShuffleCompleted is already true when this starts, so in effect it waits one second, then
    /// enables colour changes and calls SetAllNumbersOnManager.
    /// </summary>
    IEnumerator SetDefaultSum()
    {
        while (!isShuffleCompleted)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);
        canChangeColour = true;
        mentalMultiplicationLogic.SetAllNumbersOnManager();
    }

    /// <summary>
    /// Each click passes the arrays and answer field held at that moment, together with this slot's
    /// number.
    /// </summary>
    void onSumButtonClick()
    {
        mentalMultiplicationLogic.SetAnswerSumBoxOnClick(randomGeneratedNumbers, sumNumber, ansFields);
    }

    #endregion
}
