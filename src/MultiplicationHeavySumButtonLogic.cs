/*
 * Sets up one heavy multiplication question each time the object is enabled. setVariables finds
 * the scene's MentalMultiplicationLogic and sizes the number array. ShuffleNumbers then picks a
 * value range and a timer from the manager's question type, clears the manager's correct and wrong
 * counters, fills every number field with a random big integer in that range, and keeps the
 * product of the first two as a string. Last, it starts the heavy timer and hands the numbers to
 * the manager, and one second later it asks the manager to take all heavy numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class MultiplicationHeavySumButtonLogic : MonoBehaviour
{
    #region Public Variables
    [BoxGroup("References")] [SerializeField]
     MentalMultiplicationLogic mentalMultiplicationLogic;

     [BoxGroup("References")] [SerializeField]
     TextMeshProUGUI[] numberFields;

     [BoxGroup("Settings")] [ReadOnly] [SerializeField]
    string MinimumDigits;

     [BoxGroup("Settings")] [ReadOnly] [SerializeField]
    string MaximumDigits;

    [BoxGroup("Read-Only Values")] [SerializeField] [ReadOnly]
    public string hugeAnswer = "0";

    [BoxGroup("Read-Only Values")] [SerializeField] [ReadOnly]
    public string[] randomGeneratedNumbers;
    #endregion

    #region Private Variables

    bool isShuffleCompleted;

    System.Numerics.BigInteger minDigit;
    System.Numerics.BigInteger maxDigit;

    static readonly Random rnd = new Random();

    #endregion
    private void OnEnable()
    {
        // setVariables has to run first, because ShuffleNumbers reads the manager it finds and
        // writes into the array it creates.
        setVariables();
        ShuffleNumbers();
    }

    void setVariables()
    {
        //for this script
        isShuffleCompleted = false;

        //accessed other script
        mentalMultiplicationLogic = FindObjectOfType<MentalMultiplicationLogic>();

        //creating string array
        randomGeneratedNumbers = new string[numberFields.Length];
    }

    /// <summary>
    /// Only question types 15 and 20 set values; for any other type, min, max and the timer keep
    /// what they held. The timer goes straight into the manager's maxTimerTime through the ref
    /// argument.
    /// </summary>
    void SetDigits(ref string min, ref string max, ref int timer)
    {
        switch (mentalMultiplicationLogic.typeOfQuestion)
        {
            case 15:
                min = "100000000000000";
                max = "999999999999999";
                timer = mentalMultiplicationLogic.TimerSetForLargeSum[0];
                break;
            case 20:
                min = "10000000000000000000";
                max = "99999999999999999999";
                timer = mentalMultiplicationLogic.TimerSetForLargeSum[1];
                break;
        }
    }
    
    void ShuffleNumbers()
    {
        SetDigits(ref MinimumDigits, ref MaximumDigits, ref mentalMultiplicationLogic.maxTimerTime);
        
        mentalMultiplicationLogic.totalCorrectMulAns = 0;
        mentalMultiplicationLogic.totalWrongMulAns = 0;
        
        // The bounds are parsed to BigInteger because the 20-digit maximum, 99999999999999999999,
        // is larger than ulong can hold.
        minDigit = System.Numerics.BigInteger.Parse(MinimumDigits);
        maxDigit = System.Numerics.BigInteger.Parse(MaximumDigits);

        for (int i = 0; i < numberFields.Length; i++)
        {
            
            System.Numerics.BigInteger randomNumber = GetRandomBigInt(minDigit, maxDigit);

            randomGeneratedNumbers[i] = randomNumber.ToString();
            numberFields[i].text = randomNumber.ToString();
        }

        // Only the first two numbers enter the product, so numberFields needs at least two
        // entries.
        System.Numerics.BigInteger First = System.Numerics.BigInteger.Parse(
            randomGeneratedNumbers[0]);
        System.Numerics.BigInteger Second = System.Numerics.BigInteger.Parse(
            randomGeneratedNumbers[1]);
        
        hugeAnswer = (First * Second).ToString();
        // The flag is set before the coroutine starts, so the wait loop in SetDefaultSum ends at
        // once and only its one-second delay remains.
        isShuffleCompleted = true;

        mentalMultiplicationLogic.StartHeavyGameTimer();
        mentalMultiplicationLogic.SetHeavyAnswerSumBoxOnClick(randomGeneratedNumbers);
        
        StartCoroutine(SetDefaultSum());
    }
    
    System.Numerics.BigInteger GetRandomBigInt(System.Numerics.BigInteger minValue, System.Numerics.BigInteger maxValue)
    {
        System.Numerics.BigInteger range = maxValue - minValue;

        // Random bytes, eight more than the range needs and with the sign byte cleared, give a
        // positive number whose remainder picks any value from the minimum to the maximum.
        byte[] randomBytes = new byte[range.ToByteArray().Length + 8];
        rnd.NextBytes(randomBytes);
        randomBytes[randomBytes.Length - 1] = 0;

        // Example for type 15: the range is 899999999999999. The remainder by 900000000000000 lies
        // from 0 to 899999999999999, and adding the minimum gives 100000000000000 to
        // 999999999999999.
        return minValue + new System.Numerics.BigInteger(randomBytes) % (range + 1);
    }

    IEnumerator SetDefaultSum()
    {
        while (!isShuffleCompleted)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

     
            mentalMultiplicationLogic.SetAllHeavyNumbersOnManager();
        
    }
}
