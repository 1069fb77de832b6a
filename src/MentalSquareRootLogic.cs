/*
 * Runs a mental square-root drill in which the player types each answer one digit per input field,
 * for a fixed set of questions. OnEnable builds three settings dropdowns from PlayerPrefs, and
 * SetModeSettings turns the saved indexes into the answer direction, the timer flag and the
 * concentration time. StartGameTimer resets all per-round state. SetAnswerSumBoxOnClick loads a
 * question's saved digits into the fields, and _OnInputFieldChange stores each typed digit in
 * totalAns and rebuilds that question's "###.#####" text. Update handles keyboard focus, moving
 * between questions, the check-box sweeps and the confirmation prompt, while CheckForAnswerChange
 * refreshes each question's state sprite from completedQuestions at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.TextCore.LowLevel;
using System;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using System.Text;


/// <summary>
/// Works on the question objects in totalGivenSums, and the shared index selectedSum picks one of
/// them for totalAns, userGivenAnswers and correctAnswers.
/// </summary>
public class MentalSquareRootLogic : MonoBehaviour
{
    //References
    [SerializeField] UIPanelManager uIPanelManager;
    [SerializeField] public ButtonManager buttonManager;
    [SerializeField] LanguageManager languageManager;

    [BoxGroup("GameSetting Objects"), SerializeField] public GameObject _answerTypeDD;
    [BoxGroup("GameSetting Objects"), SerializeField] GameObject _timerDD;
    [BoxGroup("GameSetting Objects"), SerializeField] GameObject _concentrationDD;

    /// <summary>
    /// Header texts that SetOptionsView writes onto each dropdown's label.
    /// </summary>
    [Space(10), BoxGroup("Game Mode Settings"), SerializeField] string AnswerTypesString;
    [Space(10), BoxGroup("Game Mode Settings"), SerializeField] string TimerEnableString;
    [Space(10), BoxGroup("Game Mode Settings"), SerializeField] string ConsentrationTimeString;
    /// <summary>
    /// Concentration-time options kept as text, because SetModeSettings parses the entry at the
    /// saved dropdown index with int.Parse, so every entry must be an integer string.
    /// </summary>
    [BoxGroup("Game Mode Settings"), SerializeField] string[] ConsentrationTime; 

    [BoxGroup("Confirmed Settings"), SerializeField] public int maxTimerTime;
    /// <summary>
    /// Derived only in SetModeSettings: option index 0 gives true (fill from the first field), and
    /// any other index gives false (fill from the last field).
    /// </summary>
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] bool isAnsLeftToRight;
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] public bool isTimerEnable;
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] int selectedConcentrationTime;

    [BoxGroup("Game Reference"), SerializeField] TextMeshProUGUI numberPlacesText;
    [BoxGroup("Game Reference"), SerializeField] public SquareRootSumLogic[] totalGivenSums;
    [BoxGroup("Game Reference"), SerializeField] public TMP_InputField[] answerTextField;
    [BoxGroup("Game Reference"), SerializeField] public Toggle[] checkBoxes;
    /// <summary>
    /// Cursor into both answerTextField and the selected question's digit slots, and every move
    /// clamps it to 0..answerTextField.Length-1.
    /// </summary>
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] public int currectSelectedAnsField;
    [BoxGroup("Game Reference"), SerializeField] public int correctAnsDigitScore;
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] public int totalCorrectSqrtAns;
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] public int totalWrongSqrtAns;
    /// <summary>
    /// Sweep cursor for SwitchCheckBoxUp: -1 means "before the first box", so the next step starts
    /// at box 0.
    /// </summary>
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] int currectSelectedCheckBoxUp;
    /// <summary>
    /// Sweep cursor for SwitchCheckBoxDown: checkBoxes.Length means "after the last box", so the
    /// next step starts at the last box.
    /// </summary>
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] int currectSelectedCheckBoxDown;
    /// <summary>
    /// Minimum seconds between two sweep steps while a sweep key is held, compared against
    /// timeSinceLastSwitch.
    /// </summary>
    [BoxGroup("Game Reference"), SerializeField] float checkBoxSwitchDelayTime;
    [BoxGroup("Game Reference"), SerializeField] public int totalPoints;

    /// <summary>
    /// Indexed by question position in SetAllNumbersOnManager, so it needs at least as many entries
    /// as totalGivenSums; the inline size of 10 is only the default before Unity serialization
    /// applies the inspector array.
    /// </summary>
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public int[] allSumNumbers = new int[10];
    /// <summary>
    /// One digit-slot set per question, indexed by selectedSum, so it needs at least as many
    /// entries as totalGivenSums.
    /// </summary>
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public AnsDigitsSqrt[] totalAns = new AnsDigitsSqrt[10];
    [BoxGroup("Game Reference"), SerializeField] public TextMeshProUGUI selectedSumText;
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public int selectedSum;

    /// <summary>
    /// Grows by Time.deltaTime only during gameplay and is set back to 0 after each sweep step,
    /// which limits held keys to one step per checkBoxSwitchDelayTime.
    /// </summary>
    float timeSinceLastSwitch = 0;
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public string[] correctAnswers;
    /// <summary>
    /// Formatted answer per question, for example "14_._____", which CheckForAnswerChangeCoroutine
    /// strips to digits.
    /// </summary>
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public string[] userGivenAnswers;

    /// <summary>
    /// Counts Enter presses that moved past the furthest question reached; once it equals
    /// totalGivenSums.Length-1, Update sets reachedEnd.
    /// </summary>
    [SerializeField] int questionsCompleted;
    /// <summary>
    /// Incremented after an input leaves every digit slot of the selected question non-blank.
    /// </summary>
    [SerializeField] int questionsDone;
    /// <summary>
    /// Runs on every enable, so the dropdowns are rebuilt in the current language and the answer
    /// arrays are reallocated.
    /// </summary>
    void OnEnable()
    {
        SetVariables();
    }
    void SetVariables()
    {
        // Answer-type and timer options come from the localization table for the selected
        // language, while concentration times are not localized.
        SetOptionsView(AnswerTypesString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].AnswerTypes, _answerTypeDD, "5_AnswerType");
        SetOptionsView(TimerEnableString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable, _timerDD, "5_TimerEnabled");
        SetOptionsView(ConsentrationTimeString, ConsentrationTime, _concentrationDD, "5_ConcentrationTime");
        // Both arrays are sized to the question count, so any answers from before this enable are
        // discarded.
        correctAnswers = new string[totalGivenSums.Length];
        userGivenAnswers = new string[totalGivenSums.Length];
    }

    /// <summary>
    /// Takes the first TMP_Dropdown and the first TextMeshProUGUI found under parentObject, so the
    /// header label must come before any other text in the child hierarchy.
    /// </summary>
    void SetOptionsView(string textHeader, string[] dropdownOptions, GameObject parentObject, string prefName)
    {
        
        TMP_Dropdown dropdown = parentObject.GetComponentInChildren<TMP_Dropdown>();
        TextMeshProUGUI displayText = parentObject.GetComponentInChildren<TextMeshProUGUI>();
        dropdown.options.Clear();
        displayText.text = textHeader;
        for (int i = 0; i < dropdownOptions.Length; i++)
        {
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(dropdownOptions[i]);
            dropdown.options.Add(option);
        }
        GetPlayerPrefs(prefName, dropdown);
        
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts on the first
        // option.
        int savedValue = PlayerPrefs.GetInt(prefName);

        // Assigning an index that differs from the saved one first makes the assignment on the
        // last line a real change in the usual case, so the dropdown refreshes its caption; for
        // example, saved 2 sets 0 then 2, and saved 0 sets 1 then 0.
        dropdown.value = PlayerPrefs.GetInt(prefName) != 0 ? 0 : 1;
        // Writes the saved index back, which creates the key with 0 when it was missing, and
        // reapplies all mode settings.
        SetPlayerPrefs(prefName, savedValue);

        dropdown.value = PlayerPrefs.GetInt(prefName);
    }
    void GetPlayerPrefs(string prefName, TMP_Dropdown dropdown)
    {
        PlayerPrefs.GetInt(prefName, dropdown.value);
        // Recomputes the mode fields from whatever the three PlayerPrefs keys hold at this moment.
        SetModeSettings();
    }
    void SetPlayerPrefs(string prefName, int value)
    {
        PlayerPrefs.SetInt(prefName, value);
        SetModeSettings();
    }

    #region Set Selected Modes
    /// <summary>
    /// Reads all three keys on each call, so changing one setting recomputes every confirmed value.
    /// </summary>
    void SetModeSettings()
    {
        isAnsLeftToRight = PlayerPrefs.GetInt("5_AnswerType") != 0 ? false : true;
        isTimerEnable = PlayerPrefs.GetInt("5_TimerEnabled") != 0 ? false : true;
        // The saved index must lie inside ConsentrationTime. This also runs while the first
        // dropdown is being built, when the concentration key may still be missing and reads as 0,
        // so ConsentrationTime must have at least one entry.
        selectedConcentrationTime = int.Parse(ConsentrationTime[PlayerPrefs.GetInt("5_ConcentrationTime")]);
        uIPanelManager.SetConcentrationTime(selectedConcentrationTime);
    }
    /// <summary>
    /// Takes the chosen option index, saves it under "5_AnswerType" and reapplies the mode
    /// settings.
    /// </summary>
    public void _OnAnswerTypeChanged(int optionIndex)
    {
        SetPlayerPrefs("5_AnswerType", optionIndex);
    }

    /// <summary>
    /// Saves the option index under "5_TimerEnabled", where index 0 means the timer is on.
    /// </summary>
    public void _OnTimerSettingChanged(int optionIndex)
    {
        SetPlayerPrefs("5_TimerEnabled", optionIndex);

    }

    /// <summary>
    /// Saves the option index under "5_ConcentrationTime", and SetModeSettings uses it to index
    /// ConsentrationTime.
    /// </summary>
    public void _OnConcentrationTimerChanged(int optionIndex)
    {

        SetPlayerPrefs("5_ConcentrationTime", optionIndex);
    }
    #endregion

    /// <summary>
    /// Resets a round. It must run before SetAnswerSumBoxOnClick or Update touch the digit slots,
    /// because those call ToString on the slots and the slots hold null until the loop below sets
    /// them to string.Empty.
    /// </summary>
    public void StartGameTimer()
    {


        totalGivenSums[0].SumStateImage.sprite = totalGivenSums[selectedSum].seenQuesImage;
        reachedEnd = false;
        completedQuestions.Clear();
        // Passes the timer length and the enabled flag from the confirmed settings to the panel
        // manager.
        uIPanelManager.StartGameTimer(maxTimerTime, isTimerEnable, true, true);
        totalPoints = 0;
        // Sentinel values so the first up-sweep checks box 0 and the first down-sweep starts from
        // the last box.
        currectSelectedCheckBoxUp = -1;
        currectSelectedCheckBoxDown = checkBoxes.Length;
        allAnsFilled = false;

        for (int i = 0; i < userGivenAnswers.Length; i++)
        {
            // Placeholder in the same shape as a formatted answer: three slots, a point, five
            // slots. Once stripped to digits it is empty, so the completion check does not parse
            // it.
            userGivenAnswers[i] = "___._____";
        }

        for (int i = 0; i < allSumNumbers.Length; i++)
        {
            allSumNumbers[i] = 0;
        }

        for (int i = 0; i < totalAns.Length; i++)
        {
            // Uses entry 0's slot count for every question, so all entries are expected to have
            // the same length.
            for (int j = 0; j < totalAns[0].singleDigitFromAnsSqrt.Length; j++)
            {
                totalAns[i].singleDigitFromAnsSqrt[j] = string.Empty;
            }
        }
        for (int i = 0; i < answerTextField.Length; i++)
        {
            answerTextField[i].SetTextWithoutNotify(string.Empty);
        }
        // The cursor starts at the first field for left-to-right answers and at the last field for
        // right-to-left answers.
        currectSelectedAnsField = isAnsLeftToRight ? 0 : answerTextField.Length - 1;

        for (int i = 0; i < checkBoxes.Length; i++)
        {
            checkBoxes[i].gameObject.SetActive(true);
        }
        questionsCompleted = 0;
        questionsDone = 0;
    }

    /// <summary>
    /// Copies each question's answer and generated number into arrays indexed like totalGivenSums,
    /// so it has to run after the question objects have set those values.
    /// </summary>
    public void SetAllNumbersOnManager()
    {
        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            correctAnswers[i] = totalGivenSums[i].answer;
        }
        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            allSumNumbers[i] = totalGivenSums[i].randomGeneratedNumbers;
        }
    }

    /// <summary>
    /// sumNumber is 1-based (sumNumber 3 selects index 2), and ansField is the question's own
    /// answer label, whose text decides whether the fields are cleared or refilled.
    /// </summary>
    public void SetAnswerSumBoxOnClick(int storedNumber, int sumNumber, TextMeshProUGUI ansField)
    {
        // The TextMeshPro mspace tag draws the digits at a fixed advance, so the place count lines
        // up.
        numberPlacesText.text = "<mspace=0.1em>" + storedNumber;

        //Change Both SumObjects
        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            // Resets every question's tint before the selected one is highlighted.
            totalGivenSums[i].gameObject.GetComponent<Image>().color = Color.white;
        }
        selectedSum = sumNumber - 1;


        if (isAnsLeftToRight)
        {
            for (int i = 0; i < ansField.text.Length; i++)
            {
                if (ansField.text[i].ToString() == "_" && totalGivenSums[selectedSum].SumStateImage.sprite == totalGivenSums[selectedSum].seenQuesImage)
                {
                    break;
                }

            }
        }
        else
        {
            for (int i = ansField.text.Length - 1; i >= 0; i--)
            {
                if (ansField.text[i].ToString() == "_")
                {
                    if (totalGivenSums[selectedSum].SumStateImage.sprite == totalGivenSums[selectedSum].seenQuesImage)
                    {
                    }

                }
                else
                {
                    print("test");
                }

            }
        }

        // A seen question keeps the seen sprite in CheckForAnswerChangeCoroutine until it is
        // completed.
        totalGivenSums[selectedSum].isSumSeened = true;
        // Slightly enlarges the selected question's state image; the loop below returns every
        // other seen question to scale 1 and a white tint.
        totalGivenSums[selectedSum].SumStateImage.transform.localScale = new Vector3(1.05f, 1.1f, 1.1f);

        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            if (i != selectedSum && totalGivenSums[i].isSumSeened)
            {
                if (isAnsLeftToRight)
                {
                    for (int j = 0; j < totalAns[selectedSum].singleDigitFromAnsSqrt.Length; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(totalAns[i].singleDigitFromAnsSqrt[j].ToString()))
                        {
                            totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                            totalGivenSums[i].SumStateImage.color = Color.white;
                        }
                        else
                        {
                            totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                            totalGivenSums[i].SumStateImage.color = Color.white;
                        }
                    }
                }
                else
                {
                    for (int j = totalAns[selectedSum].singleDigitFromAnsSqrt.Length - 1; j >= 0; j--)
                    {
                        if (!string.IsNullOrWhiteSpace(totalAns[i].singleDigitFromAnsSqrt[j].ToString()))
                        {
                            totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                            totalGivenSums[i].SumStateImage.color = Color.white;
                        }
                        else
                        {
                            totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                            totalGivenSums[i].SumStateImage.color = Color.white;
                        }
                    }
                }

            }
        }


        selectedSumText.text = "Q" + totalGivenSums[selectedSum].sumNumber;
        // Puts the cursor on the first empty slot in answer order; for example, left-to-right
        // slots "1","4","" give 2. When no slot equals "", it falls back to the starting field for
        // the direction.
        if (isAnsLeftToRight)
        {
            for (int i = 0; i < totalAns[selectedSum].singleDigitFromAnsSqrt.Length; i++)
            {
                if (totalAns[selectedSum].singleDigitFromAnsSqrt[i] == "")
                {
                    currectSelectedAnsField = i;
                    break;
                }
                else
                {
                    currectSelectedAnsField = isAnsLeftToRight ? 0 : answerTextField.Length - 1;
                }
            }
        }
        else
        {
            for (int i = totalAns[selectedSum].singleDigitFromAnsSqrt.Length - 1; i >= 0; i--)
            {
                if (totalAns[selectedSum].singleDigitFromAnsSqrt[i] == "")
                {
                    currectSelectedAnsField = i;
                    break;
                }
                else
                {
                    currectSelectedAnsField = isAnsLeftToRight ? 0 : answerTextField.Length - 1;
                }
            }
        }

        // Selecting the invisible button and then reselecting the answer field 0.01 s later gives
        // the field a fresh selection instead of leaving an already selected object in place.
        buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
        Invoke("InvokeSelectedButton", 0.01f);

        for (int i = 0; i < checkBoxes.Length; i++)
        {
            // Hides each box's second child (its mark) and unchecks it without raising the
            // toggle's change event.
            checkBoxes[i].transform.GetChild(1).gameObject.SetActive(false);
            checkBoxes[i].SetIsOnWithoutNotify(false);
        }

        // Loads the question's saved digit into each field without raising the change event. This
        // needs each slot array to be at least as long as answerTextField.
        for (int i = 0; i < answerTextField.Length; i++)
        {
            if (ansField.text == string.Empty)
            {
                answerTextField[i].SetTextWithoutNotify(string.Empty);
            }
            else
            {
                answerTextField[i].SetTextWithoutNotify(totalAns[selectedSum].singleDigitFromAnsSqrt[i].ToString());
            }

        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks those string calls.
    /// </summary>
    void InvokeSelectedButton()
    {
        buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
    }

    #region AnswerLogic&Validation
    /// <summary>
    /// Receives the changed field's text but stores it at currectSelectedAnsField, so the cursor
    /// must match the focused field; _OnInputFieldSelect and the focus calls in Update keep the two
    /// in sync.
    /// </summary>
    public void _OnInputFieldChange(string input)
    {
        // Counts non-empty fields from their current texts; when all are filled, the question is
        // added to completedQuestions, and the Contains guard stops duplicates.
        for (int i = 0; i < answerTextField.Length; i++)
        {
            if (answerTextField[i].text != "")
            {
                filledFieldCount++;
            }
        }
        if (filledFieldCount >= answerTextField.Length)
        {
            if (!completedQuestions.Contains(selectedSum))
            {
                completedQuestions.Add(selectedSum);
            }
        }
        // filledFieldCount is a field, so it has to be reset here or the next call would start counting from
        // the previous total.
        filledFieldCount = 0;
        // Removes every non-digit, so typing a letter stores "" and acts like clearing the slot.
        input = Regex.Replace(input, "[^0123456789]", "");
        totalAns[selectedSum].singleDigitFromAnsSqrt[currectSelectedAnsField] = input;

        totalGivenSums[selectedSum].isSumAttempted = true; //Just a bool to check if the user has attempted the sum

        // Builds one character or more per slot, with "_" for an empty slot; for example, slots
        // 1,4,(empty),4,2,1,3,5 give "14_42135".
        StringBuilder userAnswer = new StringBuilder();

        for (int i = 0; i < answerTextField.Length; i++)
        {
            userAnswer.Append(totalAns[selectedSum].singleDigitFromAnsSqrt[i]);
            if (string.IsNullOrEmpty(totalAns[selectedSum].singleDigitFromAnsSqrt[i]))
            {
                userAnswer.Append("_");
            }
        }

        string finalString = userAnswer.ToString();

        string updatedUsrGivenAnswers = userAnswer.ToString();
        if (finalString.Length >= 3 && !string.IsNullOrWhiteSpace(finalString[0].ToString()) && !string.IsNullOrWhiteSpace(finalString[1].ToString()) && !string.IsNullOrWhiteSpace(finalString[2].ToString()))
        {
            // Puts the decimal point after the third character, so "14142135" becomes "141.42135"
            // and "14_42135" becomes "14_.42135".
            finalString = finalString.Insert(3, ".");
        }
        else if (finalString.Length >= 3)
        {
            if (!string.IsNullOrWhiteSpace(finalString[3].ToString()) || !string.IsNullOrWhiteSpace(finalString[4].ToString()) || !string.IsNullOrWhiteSpace(finalString[5].ToString()) || !string.IsNullOrWhiteSpace(finalString[6].ToString()) || !string.IsNullOrWhiteSpace(finalString[7].ToString()))
            {
                finalString = finalString.Insert(3, ".");
            }
        }




        if (updatedUsrGivenAnswers.Length >= 3 && !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[0].ToString()) && !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[1].ToString()) && !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[2].ToString()))
        {
            updatedUsrGivenAnswers = updatedUsrGivenAnswers.Insert(3, ".");
        }
        else if(updatedUsrGivenAnswers.Length >= 3)
        {
            if (!string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[3].ToString()) || !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[4].ToString()) || !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[5].ToString()) || !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[6].ToString()) || !string.IsNullOrWhiteSpace(updatedUsrGivenAnswers[7].ToString()))
            {
                updatedUsrGivenAnswers = updatedUsrGivenAnswers.Insert(3, ".");
            }
        }




        if (input != "")
        {
            // The formatted text goes both to userGivenAnswers and to the question's own answer
            // label.
            userGivenAnswers[selectedSum] = updatedUsrGivenAnswers;
            totalGivenSums[selectedSum].ansFields.text = finalString;

            // allFilled ends true only when every slot is non-blank, because the first blank slot
            // breaks with it false.
            bool allFilled = false;
            for (int i = 0; i < totalAns[selectedSum].singleDigitFromAnsSqrt.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(totalAns[selectedSum].singleDigitFromAnsSqrt[i].ToString()))
                {
                    allFilled = false;
                    break;
                }
                else
                {
                    allFilled = true;
                }
            }
            if (allFilled)
            {
                questionsDone++;
            }
            
        }
        else
        {
            // A cleared slot still rewrites the stored answer and the label, so the deletion shows
            // at once.
            userGivenAnswers[selectedSum] = updatedUsrGivenAnswers;
            totalGivenSums[selectedSum].ansFields.text = finalString;
            bool allFilled = false;
            for (int i = 0; i < totalAns[selectedSum].singleDigitFromAnsSqrt.Length; i++)
            {
                if (totalAns[selectedSum].singleDigitFromAnsSqrt[i] == "")
                {
                    break;
                }
            }
            if (allFilled)
            {
                questionsDone++;
            }
        }

        // A digit moves the cursor one field in the answer direction, except during the backspace
        // cooldown, so that Backspace's own change event does not push the cursor back.
        if (!isBackSpacing && input != "")
        {
            currectSelectedAnsField = isAnsLeftToRight ? currectSelectedAnsField + 1 : currectSelectedAnsField - 1;
        }

        // Clamps after the move; for example, right-to-left at field 0 goes to -1 and is held at
        // 0.
        if (currectSelectedAnsField < 0)
        {
            currectSelectedAnsField = 0;
        }

        else if (currectSelectedAnsField > answerTextField.Length - 1)
        {
            currectSelectedAnsField = answerTextField.Length - 1;
        }

        // Focus only follows the cursor when a digit was entered.
        if (input != "")
        {
            buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
        }

        CheckForAnswerChange(selectedSum);

    }

    /// <summary>
    /// True for 0.025 s after Backspace moves off an empty slot, which blocks the automatic advance
    /// in _OnInputFieldChange during that window.
    /// </summary>
    public bool isBackSpacing = false;
    IEnumerator IsBackSpaceCooldown()
    {
        isBackSpacing = true;
        yield return new WaitForSeconds(0.025f);
        isBackSpacing = false;
    }
    /// <summary>
    /// Sets the cursor to whichever answer field the EventSystem has selected; if none matches, the
    /// cursor stays where it is.
    /// </summary>
    public void _OnInputFieldSelect(string input)
    {
        for (int i = 0; i < answerTextField.Length; i++)
        {
            if (buttonManager.eventSystem.currentSelectedGameObject == answerTextField[i].gameObject)
            {
                currectSelectedAnsField = i;
                break;
            }
        }
    }
    /// <summary>
    /// Shows the box's mark only while it is on, returns focus to the answer field, and resets both
    /// sweep cursors to their ends.
    /// </summary>
    public void _OnCheckBoxChecked(Toggle checkbox)
    {
        checkbox.transform.GetChild(1).gameObject.SetActive(checkbox.isOn);
        buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
        currectSelectedCheckBoxUp = -1;
        currectSelectedCheckBoxDown = checkBoxes.Length;
    }

    /// <summary>
    /// Set once questionsCompleted reaches the second-to-last count, and cleared only by
    /// StartGameTimer; it enables the wrap-around search on Enter.
    /// </summary>
    bool reachedEnd;
    /// <summary>
    /// Indexes of questions whose fields were all filled, removed again by Backspace or by a failed
    /// digit-count check.
    /// </summary>
    public List<int> completedQuestions = new List<int>();

    private void Update()
    {
        if(questionsCompleted == totalGivenSums.Length - 1 )
        {
            reachedEnd = true;
        }
        // While playing and not confirming, the current field is reselected every frame, so focus
        // cannot drift to another control.
        if (uIPanelManager.isInGameplay)
        {
            if (!uIPanelManager.isInConfirmation)
            {
                buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
                answerTextField[currectSelectedAnsField].gameObject.GetComponent<TMP_InputField>().Select();

                int filledAnswers = 0;

                // Counts questions with at least one non-blank slot, and the scan direction does
                // not change the count. When it equals the question count, allAnsFilled becomes
                // true, and only StartGameTimer sets it back to false.
                for (int i = 0; i < totalAns.Length; i++)
                {
                    if (isAnsLeftToRight)
                    {
                        for (int j = 0; j < totalAns[i].singleDigitFromAnsSqrt.Length; j++)
                        {
                            if (!string.IsNullOrWhiteSpace(totalAns[i].singleDigitFromAnsSqrt[j].ToString()))
                            {
                                filledAnswers++;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int j = totalAns[i].singleDigitFromAnsSqrt.Length - 1; j >= 0; j--)
                        {
                            if (!string.IsNullOrWhiteSpace(totalAns[i].singleDigitFromAnsSqrt[j].ToString()))
                            {
                                filledAnswers++;
                                break;
                            }

                        }
                    }
                    if (filledAnswers == totalGivenSums.Length)
                    {
                        allAnsFilled = true;
                    }

                }

            }
        }

        // Enter opens the confirmation only with every question started, the last question
        // selected, questionsCompleted at the last index, and no confirmation already showing.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (allAnsFilled && selectedSum == totalGivenSums.Length - 1 && questionsCompleted == totalGivenSums.Length - 1 && !uIPanelManager.isInConfirmation)
            {
                uIPanelManager.setConfirmationPanel(allAnsFilled);
            }
        }

        if (uIPanelManager.isInGameplay)
        {
            timeSinceLastSwitch += Time.deltaTime;
        }
        if (!uIPanelManager.isInConfirmation && uIPanelManager.isInGameplay)
        {
            // The arrow keys move by screen position whatever the answer direction, clamped to the
            // field range.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                currectSelectedAnsField = currectSelectedAnsField + 1;
                if (currectSelectedAnsField < 0)
                {
                    currectSelectedAnsField = 0;
                }
                else if (currectSelectedAnsField > answerTextField.Length - 1)
                {
                    currectSelectedAnsField = answerTextField.Length - 1;
                }
                buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                currectSelectedAnsField = currectSelectedAnsField - 1;
                if (currectSelectedAnsField < 0)
                {
                    currectSelectedAnsField = 0;
                }
                else if (currectSelectedAnsField > answerTextField.Length - 1)
                {
                    currectSelectedAnsField = answerTextField.Length - 1;
                }
                buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
            }


            // Backspace on an already empty slot steps the cursor against the answer direction
            // (left for left-to-right, right for right-to-left) and starts the cooldown; any
            // Backspace also removes the question from completedQuestions.
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                if (totalAns[selectedSum].singleDigitFromAnsSqrt[currectSelectedAnsField] == "")
                {
                    StartCoroutine(IsBackSpaceCooldown());
                    if (isAnsLeftToRight)
                    {
                        currectSelectedAnsField = currectSelectedAnsField - 1;
                        if (currectSelectedAnsField < 0)
                        {
                            currectSelectedAnsField = 0;
                        }
                        else if (currectSelectedAnsField > answerTextField.Length - 1)
                        {
                            currectSelectedAnsField = answerTextField.Length - 1;
                        }
                        buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
                    }
                    else
                    {
                        currectSelectedAnsField = currectSelectedAnsField + 1;
                        if (currectSelectedAnsField < 0)
                        {
                            currectSelectedAnsField = 0;
                        }
                        else if (currectSelectedAnsField > answerTextField.Length - 1)
                        {
                            currectSelectedAnsField = answerTextField.Length - 1;
                        }
                        buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
                    }


                }
                if (completedQuestions.Contains(selectedSum))
                {
                    completedQuestions.Remove(selectedSum);
                }
                CheckForAnswerChange(selectedSum);
            }

            // Shift plus =/+ or -/_ moves to the next or previous question within bounds, by
            // invoking that question's Button onClick.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.Plus))
                {
                    if (selectedSum < totalGivenSums.Length - 1)
                    {
                        selectedSum = selectedSum + 1;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                    CheckForAnswerChange(selectedSum);
                }
                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore))
                {
                    if (selectedSum > 0)
                    {
                        selectedSum = selectedSum - 1;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                    CheckForAnswerChange(selectedSum);
                }

                // Held Shift+8 (or Asterisk) checks the next box every checkBoxSwitchDelayTime
                // seconds; for example, a 0.2 s delay held for 1 s gives about five steps.
                if ((Input.GetKey(KeyCode.Asterisk) || Input.GetKey(KeyCode.Alpha8)) && timeSinceLastSwitch >= checkBoxSwitchDelayTime)
                {
                    SwitchCheckBoxUp();
                    timeSinceLastSwitch = 0;

                }
                // On release, focus goes back to the answer field by way of the invisible button.
                if (Input.GetKeyUp(KeyCode.Asterisk) || Input.GetKeyUp(KeyCode.Alpha8))
                {
                    buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                    Invoke("InvokeSelectedButton", 0.01f);

                }

                if ((Input.GetKey(KeyCode.Ampersand) || Input.GetKey(KeyCode.Alpha7)) && timeSinceLastSwitch >= checkBoxSwitchDelayTime)
                {
                    SwitchCheckBoxDown();
                    timeSinceLastSwitch = 0;

                }
                if (Input.GetKeyUp(KeyCode.Ampersand) || Input.GetKeyUp(KeyCode.Alpha7))
                {
                    buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                    Invoke("InvokeSelectedButton", 0.01f);

                }
            }


            // Enter moves to another question; at the last question it selects the lowest-index
            // question not yet completed, or stays on the last one if all are completed.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {

                if (selectedSum < totalGivenSums.Length - 1)
                {
                    if (!firstEntered)
                    {
                        firstEntered = true;
                    }
                    // At or beyond the furthest question reached, Enter steps forward and extends
                    // that frontier; for example, selectedSum 3 with questionsCompleted 3 gives 4
                    // and 4.
                    if (selectedSum >= questionsCompleted)
                    {
                        selectedSum++;
                        questionsCompleted++;
                    }
                    else
                    {
                        // When revisiting an earlier question, Enter jumps to the next question
                        // after it that is not completed, and stays put if there is none.
                        int originalSum = selectedSum;
                        for (int i = selectedSum + 1; i < totalGivenSums.Length; i++)
                        {
                            if (!completedQuestions.Contains(i))
                            {
                                selectedSum = i;
                                break;
                            }
                        }
                        
                        // Once the end has been reached and the last question is complete, the
                        // search wraps to the lowest incomplete index when everything after the
                        // original question is complete; for example, with 10 questions, starting
                        // at 7, and only 2 incomplete, it selects 2.
                        if (reachedEnd)
                        {
                            if (completedQuestions.Contains(totalGivenSums.Length - 1))
                            {
                                for (int i = originalSum + 1; i < totalGivenSums.Length; i++)
                                {
                                    if (!completedQuestions.Contains(i))
                                    {
                                        selectedSum = i;
                                        break;
                                    }
                                    else
                                    {
                                        if (i == totalGivenSums.Length - 1)
                                        {
                                            for (int j = 0; j < totalGivenSums.Length; j++)
                                            {
                                                if (!completedQuestions.Contains(j))
                                                {
                                                    selectedSum = j;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }

                    }
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();

                }
                else
                {
                    for (int i = 0; i < totalGivenSums.Length; i++)
                    {
                        if (!completedQuestions.Contains(i))
                        {
                            selectedSum = i;
                            break;
                        }
                    }
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                CheckForAnswerChange(selectedSum);


            }
            // The keypad plus and minus keys do the same bounded next and previous moves as the
            // Shift combinations.
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                if (selectedSum < totalGivenSums.Length - 1)
                {
                    selectedSum = selectedSum + 1;
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                CheckForAnswerChange(selectedSum);
            }
            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                if (selectedSum > 0)
                {
                    selectedSum = selectedSum - 1;
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                CheckForAnswerChange(selectedSum);
            }
            // Keypad multiply and divide drive the same rate-limited sweeps as Shift+8 and
            // Shift+7.
            if (Input.GetKey(KeyCode.KeypadMultiply) && timeSinceLastSwitch >= checkBoxSwitchDelayTime)
            {
                SwitchCheckBoxUp();
                timeSinceLastSwitch = 0;

            }
            if (Input.GetKeyUp(KeyCode.KeypadMultiply))
            {
                buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                Invoke("InvokeSelectedButton", 0.01f);
            }
            if (Input.GetKey(KeyCode.KeypadDivide) && timeSinceLastSwitch >= checkBoxSwitchDelayTime)
            {
                SwitchCheckBoxDown();
                timeSinceLastSwitch = 0;
            }
            if (Input.GetKeyUp(KeyCode.KeypadDivide))
            {
                buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                Invoke("InvokeSelectedButton", 0.01f);

            }

            // Releasing Shift refocuses the answer field in the same delayed way.
            if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
            {
                buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                Invoke("InvokeSelectedButton", 0.01f);
            }
        }
    }



    void CheckForAnswerChange(int currentSum)
    {
        StartCoroutine(CheckForAnswerChangeCoroutine(currentSum));
    }

    /// <summary>
    /// Waits for the end of the frame so that input changes from this frame are already stored
    /// before the state is read.
    /// </summary>
    IEnumerator CheckForAnswerChangeCoroutine(int currentSum)
    {
        yield return new WaitForEndOfFrame();
        string pattern = "[^0-9]";
        // Strips the stored answer to digits; for example, "141.42_35" becomes "1414235", which
        // has 7 digits, not 8, so the question leaves completedQuestions.
        if (int.TryParse(Regex.Replace(userGivenAnswers[currentSum], pattern, ""), out int userGivenAnswer) && userGivenAnswer.ToString().Length != 8 && completedQuestions.Contains(currentSum))
        {
            completedQuestions.Remove(currentSum);
        }

        // Completed questions get the solved sprite, seen but incomplete ones get the seen sprite,
        // and unseen ones keep their current sprite.
        for (int i = 0; i < userGivenAnswers.Length; i++)
        {
            if (completedQuestions.Contains(i))
            {
                totalGivenSums[i].SumStateImage.sprite = totalGivenSums[i].solvedQuesImage;
            }
            else
            {
                if(totalGivenSums[i].isSumSeened)
                totalGivenSums[i].SumStateImage.sprite = totalGivenSums[selectedSum].seenQuesImage;
            }
        }
    }

    #endregion


    #region SwitchBoxToggle
    /// <summary>
    /// Advances from the up cursor past boxes that are already on and turns the next one on. For
    /// example, with boxes 0 and 1 on, starting at -1 checks box 2. At the last index it does
    /// nothing. Assigning isOn raises the toggle's change event.
    /// </summary>
    void SwitchCheckBoxUp()
    {
        if (currectSelectedCheckBoxUp < checkBoxes.Length - 1)
        {
            currectSelectedCheckBoxUp++;
            while (checkBoxes[currectSelectedCheckBoxUp].isOn && currectSelectedCheckBoxUp < checkBoxes.Length - 1)
            {
                if (currectSelectedCheckBoxUp < checkBoxes.Length - 1)
                {
                    currectSelectedCheckBoxUp++;
                }
            }
            checkBoxes[currectSelectedCheckBoxUp].isOn = true;
        }
    }
    /// <summary>
    /// Mirror of the up sweep: moves down from the down cursor past boxes that are off and turns
    /// the next one off, stopping at index 0.
    /// </summary>
    void SwitchCheckBoxDown()
    {
        if (currectSelectedCheckBoxDown > 0)
        {
            currectSelectedCheckBoxDown--;
            while (!checkBoxes[currectSelectedCheckBoxDown].isOn && currectSelectedCheckBoxDown > 0)
            {
                if (currectSelectedCheckBoxDown > 0)
                {
                    currectSelectedCheckBoxDown--;
                }
            }
            checkBoxes[currectSelectedCheckBoxDown].isOn = false;
        }
    }




    #endregion


    /// <summary>
    /// Eight digit slots per question, one per answer field, in field order; the slots hold null
    /// until StartGameTimer sets them to string.Empty.
    /// </summary>
    [System.Serializable]
    public class AnsDigitsSqrt
    {
        public string[] singleDigitFromAnsSqrt = new string[8];
    }

    bool firstEntered;

    /// <summary>
    /// Scratch counter for _OnInputFieldChange, set back to 0 after each use.
    /// </summary>
    int filledFieldCount;

    public bool allAnsFilled;
}
