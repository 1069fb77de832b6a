/*
 * Runs a mental-addition screen: saved settings fill four dropdowns, the numbers of one question
 * are shown at a time, and its answer is typed digit by digit into a row of boxes. OnEnable fills
 * the dropdowns and sizes the answer arrays, StartGameTimer clears round state,
 * SetAllNumbersOnManager copies generated numbers and answers from the question buttons, and
 * SetAnswerSumBoxOnClick loads one question into the boxes. Each typed digit flows through
 * _OnInputFieldChange into totalAns, userGivenAnswers and completedQuestions, moving the cursor
 * left to right or group by group right to left, while Update handles keyboard navigation,
 * re-checks completion and, once every answer has 11 digits, lets Enter open confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour whose arrays are wired in the Inspector; totalGivenSums, userGivenAnswers,
/// correctAnswers, totalAns and allSumNumbers all share the same zero-based question index.
/// </summary>
public class MentalAdditionLogic : MonoBehaviour
{
    [SerializeField] private UIPanelManager uIPanelManager;
    [SerializeField] public ButtonManager buttonManager;
    [SerializeField] private LanguageManager languageManager;

    /// <summary>
    /// Each of these four objects holds a TMP_Dropdown and a TextMeshProUGUI among its children;
    /// SetOptionsView takes the first of each, so the header text must be found before any text
    /// inside the dropdown itself.
    /// </summary>
    [BoxGroup("GameSetting Objects"), SerializeField] public GameObject _answerTypeDD;
    [BoxGroup("GameSetting Objects"), SerializeField] private GameObject _colomnHighligtDD;
    [BoxGroup("GameSetting Objects"), SerializeField] private GameObject _timerDD;
    [BoxGroup("GameSetting Objects"), SerializeField] private GameObject _concentrationDD;

    /// <summary>
    /// Header texts that SetOptionsView writes into each dropdown container's label.
    /// </summary>
    [Space(10), BoxGroup("Options Texts"), SerializeField] private string AnswerTypesString;
    [Space(10), BoxGroup("Options Texts"), SerializeField] private string ColomnHighlightString;
    /// <summary>
    /// Option labels for the column-group size; each must parse as an integer, because
    /// SetModeSettings turns the saved index into highlightedColumn with Int32.Parse.
    /// SwitchHighlightedColumn lights boxes only for sizes 1 to 5.
    /// </summary>
    [BoxGroup("Options Texts"), SerializeField] private string[] ColomnHighlight;
    [Space(10), BoxGroup("Options Texts"), SerializeField] private string TimerEnableString;
    [Space(10), BoxGroup("Options Texts"), SerializeField] private string ConsentrationTimeString;
    /// <summary>
    /// Option labels for the concentration time; each must parse as an integer, and the chosen one
    /// is passed to UIPanelManager.SetConcentrationTime.
    /// </summary>
    [BoxGroup("Options Texts"), SerializeField] private string[] ConsentrationTime;

    /// <summary>
    /// Passed unchanged to UIPanelManager.StartGameTimer at the start of each round.
    /// </summary>
    [BoxGroup("Confirmed Settings"), SerializeField] public int maxTimerTime;
    /// <summary>
    /// Derived from the "0_AnswerType" preference: index 0 means answers are typed left to right,
    /// any other index right to left in groups.
    /// </summary>
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] private bool isAnsLeftToRight;
    /// <summary>
    /// Group size read from ColomnHighlight; it sets how many boxes light up together and how far
    /// the right-to-left cursor jumps between groups.
    /// </summary>
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] private int highlightedColumn;
    /// <summary>
    /// True when the "0_TimerEnabled" preference is 0, that is, when the dropdown's first option is
    /// chosen.
    /// </summary>
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] public bool isTimerEnable;
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] private int selectedConcentrationTime;

    /// <summary>
    /// One text per displayed number; SetAnswerSumBoxOnClick and SetAllNumbersOnManager read as
    /// many numbers as this array has entries, so it must not be longer than a question's number
    /// list.
    /// </summary>
    [BoxGroup("Game Reference"), SerializeField] private TextMeshProUGUI[] numberPlacesText;
    /// <summary>
    /// Question buttons in order; entry i belongs to the question whose sumNumber is i + 1, since
    /// SetAnswerSumBoxOnClick subtracts 1.
    /// </summary>
    [BoxGroup("Game Reference"), SerializeField] public AdditionSumButtonLogic[] totalGivenSums;
    /// <summary>
    /// The answer boxes; box 0 is where left-to-right typing starts, currectSelectedAnsField
    /// indexes into this array, and the joined text of all boxes is the current answer.
    /// </summary>
    [BoxGroup("Game Reference"), SerializeField] public TMP_InputField[] answerTextField;
    /// <summary>
    /// Highlight images matched to answer boxes by index; SwitchHighlightedColumn toggles them and
    /// uses indices up to 10.
    /// </summary>
    [BoxGroup("Game Reference"), SerializeField] private GameObject[] highlighImageGroup;
    [BoxGroup("Game Reference"), SerializeField] public TextMeshProUGUI selectedSumText;

    /// <summary>
    /// The cursor: index of the answer box that receives the next digit and that Update keeps
    /// selected every gameplay frame.
    /// </summary>
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] public int currectSelectedAnsField;
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] public int totalCorrectAddAns;
    [BoxGroup("Game Reference"), ReadOnly, SerializeField] public int totalWrongAddAns;

    /// <summary>
    /// Zero-based index of the question currently displayed.
    /// </summary>
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public int selectedSum;
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public long[] correctAnswers;
    /// <summary>
    /// Per-question copy of the generated numbers, filled by SetAllNumbersOnManager and zeroed by
    /// StartGameTimer.
    /// </summary>
    [BoxGroup("Confirmed Variables"), SerializeField, ReadOnly] public SingleSumAdd[] allSumNumbers = new SingleSumAdd[10];
    /// <summary>
    /// Per-question digits as typed, one string per answer box; an empty string marks an empty box,
    /// which SetAnswerSumBoxOnClick uses to place the cursor.
    /// </summary>
    [BoxGroup("Confirmed Variables"), SerializeField, ReadOnly] public AnsDigitsAdd[] totalAns = new AnsDigitsAdd[10];
    /// <summary>
    /// The joined digits parsed as a number, so leading zeros vanish: 01234567890 becomes
    /// 1234567890, ten digits, which never counts as complete. Zero means nothing has been parsed.
    /// </summary>
    [BoxGroup("Confirmed Variables"), ReadOnly, SerializeField] public long[] userGivenAnswers;

    /// <summary>
    /// Forward marker for KeypadPlus: the furthest question reached that way since firstEntered was
    /// set.
    /// </summary>
    int questionsCompleted;
    /// <summary>
    /// False until the first KeypadPlus press of a round, which seeds questionsCompleted from the
    /// current question.
    /// </summary>
    bool firstEntered = false;
    /// <summary>
    /// Right-to-left typing counter: how many boxes remain in the current group, counting the one
    /// under the cursor; it restarts at highlightedColumn.
    /// </summary>
    int boxesLeftInGroup;

    int rightToLeftLoopCount = 0;
    int rightToLeftLoopingNum = 0;
    /// <summary>
    /// Set by Update: true only while every entry of userGivenAnswers has exactly 11 digits; it
    /// gates the Enter confirmation path and the wraparound search in Enter navigation.
    /// </summary>
    public bool allAnsFilled = false;
    /// <summary>
    /// Indices of questions whose answer is complete; the Contains check before each Add keeps
    /// every index in the list at most once.
    /// </summary>
    public List<int> completedQuestions = new List<int>();

    /// <summary>
    /// Enter-navigation marker, raised by one each time Enter is pressed while the selected
    /// question is the one it names; StartGameTimer resets it to 0.
    /// </summary>
    [SerializeField] int maxLoc = 0;

    #region Class Definitions
    /// <summary>
    /// Holds the numbers of one question; the array has room for 10, of which
    /// numberPlacesText.Length are copied in.
    /// </summary>
    [Serializable]
    public class SingleSumAdd
    {
        public long[] singleAdditionSumNumbers = new long[10];
    }
    /// <summary>
    /// Holds one question's typed answer, one string per box, with room for 11 boxes.
    /// </summary>
    [Serializable]
    public class AnsDigitsAdd
    {
        public string[] singleDigitFromAnsAdd = new string[11];
    }
    #endregion

    #region GamePrep

    /// <summary>
    /// Unity calls this on every activation, so settings are reapplied and the answer arrays
    /// rebuilt each time the object is enabled, discarding earlier parsed answers.
    /// </summary>
    private void OnEnable()
    {
        SetVariables();
    }

    /// <summary>
    /// Fills the four settings dropdowns from saved preferences, which also applies them through
    /// SetModeSettings, then allocates one correctAnswers and one userGivenAnswers slot per
    /// question button, all starting at zero.
    /// </summary>
    public void SetVariables()
    {
        #region Setting Option Button Data

        // Labels for this dropdown and the timer one come from languageManager's entry for
        // SelectedLanguage; the saved index, not the label text, decides the setting.
        SetOptionsView(
            AnswerTypesString,
            languageManager.dropDownLocalizations[languageManager.SelectedLanguage].AnswerTypes,
            _answerTypeDD,
            "0_AnswerType"
        );

        // The column dropdown uses the fixed ColomnHighlight labels, which double as the numeric
        // group sizes.
        SetOptionsView(
            ColomnHighlightString,
            ColomnHighlight,
            _colomnHighligtDD,
            "0_HighlightedColumn"
        );

        SetOptionsView(
            TimerEnableString,
            languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable,
            _timerDD,
            "0_TimerEnabled"
        );

        SetOptionsView(
            ConsentrationTimeString,
            ConsentrationTime,
            _concentrationDD,
            "0_ConcentrationTime"
        );

        #endregion

        // Sized from the question buttons so each question has one slot; new arrays replace any
        // from a previous activation.
        correctAnswers = new long[totalGivenSums.Length];
        userGivenAnswers = new long[totalGivenSums.Length];
    }


    /// <summary>
    /// Rebuilds one dropdown's options from labels, then restores its saved index. The saved value
    /// is read first, the dropdown is set to a different index and then back, and the saved value
    /// is written again in between; each step reapplies all settings through SetModeSettings.
    /// </summary>
    private void SetOptionsView(string textHeader, string[] dropdownOptions, GameObject parentObject, string prefName)
    {
        // GetComponentInChildren checks the object and then its children depth first and returns
        // the first match, so the header label has to come before the dropdown's own caption text.
        TMP_Dropdown dropDown = parentObject.GetComponentInChildren<TMP_Dropdown>();
        TextMeshProUGUI textRef = parentObject.GetComponentInChildren<TextMeshProUGUI>();

        // Clearing before adding means the dropdown shows exactly dropdownOptions; an empty array
        // leaves it with no options.
        dropDown.options.Clear();
        textRef.text = textHeader;

        for (int i = 0; i < dropdownOptions.Length; i++)
        {
            TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData(dropdownOptions[i]);
            dropDown.options.Add(optionData);
        }
        // Reapplies the current settings before the stored index is touched.
        GetPlayerPrefs(prefName, dropDown);
        // Read before the dropdown moves: if the dropdown's change event calls one of the
        // _On...Changed handlers, the temporary index below overwrites the stored one, and
        // prefValue is what gets written back. A missing key reads as 0.
        int prefValue = PlayerPrefs.GetInt(prefName);
        // Moves the dropdown to an index other than the saved one, 1 when the saved index is 0 and
        // otherwise 0, so the final assignment is an actual change; while playing, a TMP_Dropdown
        // ignores being given its current value and would not refresh its caption.
        dropDown.value = PlayerPrefs.GetInt(prefName) == 0 ? 1 : 0;
        SetPlayerPrefs(prefName, prefValue);
        // The saved index is now both in PlayerPrefs and on the dropdown.
        dropDown.value = PlayerPrefs.GetInt(prefName);
    }

    /// <summary>
    /// Reapplies every setting from PlayerPrefs through SetModeSettings.
    /// </summary>
    void GetPlayerPrefs(string prefName, TMP_Dropdown dropdown)
    {
        PlayerPrefs.GetInt(prefName, dropdown.value);
        SetModeSettings();
    }

    /// <summary>
    /// Stores one dropdown index and immediately recomputes every derived setting, so the four
    /// _On...Changed handlers take effect at once.
    /// </summary>
    void SetPlayerPrefs(string prefName, int value)
    {
        PlayerPrefs.SetInt(prefName, value);
        SetModeSettings();
    }

    /// <summary>
    /// Recomputes every derived setting from the four stored indices, whichever one changed.
    /// ColomnHighlight and ConsentrationTime are indexed directly, so a saved index past their end
    /// throws. During SetVariables this runs before the later dropdowns are filled, reading their
    /// saved or default 0 indices.
    /// </summary>
    void SetModeSettings()
    {
        //0 is ltr
        isAnsLeftToRight = PlayerPrefs.GetInt("0_AnswerType") == 0 ? true : false;

        // Example: with labels "1", "2", "3" and saved index 2, the group size becomes 3; a label
        // that is not a whole number throws FormatException.
        highlightedColumn = Int32.Parse(ColomnHighlight[PlayerPrefs.GetInt("0_HighlightedColumn")]);
        // Restarting the counter keeps right-to-left typing aligned with the new group size.
        boxesLeftInGroup = highlightedColumn;

        isTimerEnable = PlayerPrefs.GetInt("0_TimerEnabled") == 0 ? true : false;
        selectedConcentrationTime = Int32.Parse(ConsentrationTime[PlayerPrefs.GetInt("0_ConcentrationTime")]);
        // Passed on whenever any setting changes, not only the concentration dropdown.
        uIPanelManager.SetConcentrationTime(selectedConcentrationTime);
    }


    /// <summary>
    /// Dropdown change handlers: each stores the chosen index under its key and reapplies all
    /// settings.
    /// </summary>
    public void _OnAnswerTypeChanged(int optionIndex) { SetPlayerPrefs("0_AnswerType", optionIndex); }
    public void _OnColomnHighlightChanged(int optionIndex) { SetPlayerPrefs("0_HighlightedColumn", optionIndex); }
    public void _OnTimerSettingChanged(int optionIndex) { SetPlayerPrefs("0_TimerEnabled", optionIndex); }
    public void _OnConcentrationTimerChanged(int optionIndex) { SetPlayerPrefs("0_ConcentrationTime", optionIndex); }

    #endregion

    #region GamePlay

    /// <summary>
    /// Resets all per-round state before play begins: completed list, typed digits, parsed answers,
    /// box texts and the Enter and KeypadPlus progress markers.
    /// </summary>
    public void StartGameTimer()
    {
        completedQuestions.Clear();

        uIPanelManager.StartGameTimer(maxTimerTime, isTimerEnable, true, true);

        maxLoc = 0;
        firstEntered = false;

        // Zero marks "no answer": "0" has one digit, so after this reset no question counts as
        // filled.
        for (int i = 0; i < userGivenAnswers.Length; i++)
        {
            userGivenAnswers[i] = 0;
        }
        for (var i = 0; i < allSumNumbers.Length; i++)
        {
            // Both inner loops use row 0's length for every row, so all rows must be at least that
            // long.
            for (var j = 0; j < allSumNumbers[0].singleAdditionSumNumbers.Length; j++)
            {
                allSumNumbers[i].singleAdditionSumNumbers[j] = 0;
            }
        }
        for (var i = 0; i < totalAns.Length; i++)
        {
            for (var j = 0; j < totalAns[0].singleDigitFromAnsAdd.Length; j++)
            {
                totalAns[i].singleDigitFromAnsAdd[j] = string.Empty;
            }
        }

        allAnsFilled = false;

        for (int i = 0; i < answerTextField.Length; i++)
        {
            // SetTextWithoutNotify clears the boxes without firing their change event, so
            // _OnInputFieldChange does not run and record empty input.
            answerTextField[i].SetTextWithoutNotify(string.Empty);
        }

        // Group count for right-to-left typing. The division is on integers, so with 11 boxes and
        // group size 3 it gives 3, and the + 1 for sizes above 1 counts the short group, giving 4;
        // with size 1 the count is 11. A group size of 0 throws here.
        double fullGroupCount = (answerTextField.Length / highlightedColumn);
        rightToLeftLoopCount = (highlightedColumn != 1) ? ((int)Math.Ceiling(fullGroupCount)) + 1 : ((int)Math.Ceiling(fullGroupCount)); ;
        rightToLeftLoopingNum = 0;
    }
    /// <summary>
    /// Copies each question button's answer and generated numbers into this class's arrays;
    /// SetVariables must already have sized correctAnswers, and each button's
    /// randomGeneratedNumbers needs at least numberPlacesText.Length entries.
    /// </summary>
    public void SetAllNumbersOnManager()
    {
        for (var j = 0; j < totalGivenSums.Length; j++)
        {
            correctAnswers[j] = totalGivenSums[j].answer;
        }

        for (var j = 0; j < totalGivenSums.Length; j++)
        {
            for (var i = 0; i < numberPlacesText.Length; i++)
            {
                // allSumNumbers is created with 10 rows of 10 numbers; more question buttons or
                // number texts than that, unless the Inspector resizes it, index past the end and
                // throw.
                allSumNumbers[j].singleAdditionSumNumbers[i] = totalGivenSums[j].randomGeneratedNumbers[i];
            }
        }
    }

    /// <summary>
    /// Switches the display to one question: shows its numbers, restyles every question's state
    /// icon, places the cursor at the next box to fill and loads the question's saved digits into
    /// the boxes. sumNumber is one-based; the length of ansField's text decides the completed
    /// color.
    /// </summary>
    public void SetAnswerSumBoxOnClick(long[] storedNumbers, int sumNumber, TextMeshProUGUI ansField)
    {
        for (int i = 0; i < numberPlacesText.Length; i++)
        {
            // The TextMeshPro <mspace> tag gives every character the same width, so digits of the
            // displayed numbers line up in columns.
            numberPlacesText[i].text = "<mspace=0.1em>" + storedNumbers[i].ToString();
        }

        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            // Clears the background tint of every question button before the selected one is
            // styled.
            totalGivenSums[i].gameObject.GetComponent<Image>().color = Color.white;
        }

        selectedSum = sumNumber - 1;

        // Icon color for the selected question: teal when ansField holds 11 characters; otherwise
        // light grey if its icon currently shows the seen sprite, and orange for any other sprite.
        if (ansField.text.Length != 11)
        {
            if (totalGivenSums[selectedSum].SumStateImage.sprite == totalGivenSums[selectedSum].seenQuesImage)
            {
                totalGivenSums[selectedSum].SumStateImage.color = new Color(0.87f, 0.89f, 0.93f, 1);
            }
            else
            {
                totalGivenSums[selectedSum].SumStateImage.color = new Color(0.91f, 0.53f, 0.12f, 1);
            }
        }
        else
        {
            totalGivenSums[selectedSum].SumStateImage.color = new Color(0.29f, 0.73f, 0.75f, 1);
        }

        // Marking it seen lets the loop below restyle it once another question is selected.
        totalGivenSums[selectedSum].isSumSeened = true;

        totalGivenSums[selectedSum].SumStateImage.sprite = totalGivenSums[selectedSum].selectedSumImage;
        totalGivenSums[selectedSum].SumStateImage.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);

        // Every other seen question goes back to normal scale and white, with the solved sprite
        // when its parsed answer has 11 digits and the seen sprite otherwise; unseen questions
        // keep their look.
        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            if (i != selectedSum && totalGivenSums[i].isSumSeened == true)
            {
                if (userGivenAnswers[i].ToString().Length == 11)
                {
                    totalGivenSums[i].SumStateImage.sprite = totalGivenSums[i].solvedQuesImage;
                    totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1, 1, 1);
                    totalGivenSums[i].SumStateImage.color = Color.white;
                }
                else
                {
                    totalGivenSums[i].SumStateImage.sprite = totalGivenSums[i].seenQuesImage;
                    totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1, 1, 1);
                    totalGivenSums[i].SumStateImage.color = Color.white;
                }
            }
        }

        selectedSumText.text = "Q" + totalGivenSums[selectedSum].sumNumber.ToString();

        // Left to right, the cursor goes to the first empty box; when every box holds text, the
        // else branch leaves it at box 0.
        if (isAnsLeftToRight)
        {
            for (int i = 0; i < totalAns[selectedSum].singleDigitFromAnsAdd.Length; i++)
            {
                if (totalAns[selectedSum].singleDigitFromAnsAdd[i] == "")
                {
                    currectSelectedAnsField = i;
                    break;
                }
                else
                {
                    currectSelectedAnsField = (isAnsLeftToRight) ? 0 : (answerTextField.Length - highlightedColumn);
                }
            }
        }
        else
        {
            // Right-to-left mode. If the last box is empty, the question is untouched, and typing
            // starts at the first box of the rightmost group (Length - highlightedColumn).
            // Otherwise the cursor goes to the start of the group containing the rightmost empty
            // box. For example, with a group size of 3 and box 7 empty, the cursor moves to 7 - 2
            // = 5. The shorter leftmost group starts at box 0.
            for (int i = totalAns[selectedSum].singleDigitFromAnsAdd.Length - 1; i >= 0; i--)
            {
                // This test looks at the last box whatever i is, so while that box is empty each
                // pass sets the same value and the loop runs to the end without breaking.
                if (totalAns[selectedSum].singleDigitFromAnsAdd[totalAns[selectedSum].singleDigitFromAnsAdd.Length - 1] == "")
                {
                    currectSelectedAnsField = (isAnsLeftToRight) ? 0 : (answerTextField.Length - highlightedColumn);
                }
                else if (totalAns[selectedSum].singleDigitFromAnsAdd[i] == "")
                {
                    currectSelectedAnsField = Math.Max(0, i - (highlightedColumn - 1));
                    break;
                }
                else
                {
                    currectSelectedAnsField = (isAnsLeftToRight) ? 0 : (answerTextField.Length - highlightedColumn);
                }
            }
        }

        // Same group count as in StartGameTimer, recomputed for the question just loaded.
        double fullGroupCount = (answerTextField.Length / highlightedColumn);
        rightToLeftLoopCount = (highlightedColumn != 1) ? ((int)Math.Ceiling(fullGroupCount)) + 1 : ((int)Math.Ceiling(fullGroupCount)); ;
        rightToLeftLoopingNum = 0;

        // Selection moves to the invisible button first and only 0.01 s later to the cursor box
        // through InvokeSelectedButton, so the box is selected afresh rather than kept from the
        // previous question.
        buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);

        Invoke("InvokeSelectedButton", .01f);
        // The highlight updates at once, while the box itself is selected only after the delay.
        SwitchHighlightedColumn(highlightedColumn, currectSelectedAnsField);

        // Boxes are filled without change events, so loading digits does not run
        // _OnInputFieldChange. When ansField's text is empty every box is cleared, even if
        // totalAns still holds digits for this question.
        for (int i = 0; i < answerTextField.Length; i++)
        {
            if (ansField.text == string.Empty)
            {
                answerTextField[i].SetTextWithoutNotify(string.Empty);
            }
            else
            {
                answerTextField[i].SetTextWithoutNotify(totalAns[selectedSum].singleDigitFromAnsAdd[i].ToString());
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks those calls; it selects the box under
    /// the cursor at the moment it runs.
    /// </summary>
    void InvokeSelectedButton()
    {
        buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
    }

    /// <summary>
    /// Change handler for the answer boxes: stores the filtered text in the box under the cursor,
    /// rebuilds the whole answer from totalAns, updates the parsed answer, completion list and icon
    /// color, then moves the cursor. The box that fired the event is not checked;
    /// currectSelectedAnsField decides where the text goes.
    /// </summary>
    public void _OnInputFieldChange(string input)
    {
        //Filtering the string
        input = Regex.Replace(input, "[^0123456789]", "");

        // currectSelectedAnsField must already point at the edited box; Update and
        // _OnInputFieldSelect keep it in step with the selection.
        totalAns[selectedSum].singleDigitFromAnsAdd[currectSelectedAnsField] = input;
        totalGivenSums[selectedSum].isSumAttempted = true;

        // Joins every box of this question in order; empty boxes add nothing, so gaps close up.
        StringBuilder stringBuilder = new StringBuilder();

        for (int i = 0; i < answerTextField.Length; i++)
        {
            stringBuilder.Append(totalAns[selectedSum].singleDigitFromAnsAdd[i]);
        }

        // When the box was cleared the parse is skipped and userGivenAnswers keeps its old value
        // here; the Backspace and Delete branch in Update and CheckIfSumIsCompleted re-parse it.
        if (input != "")
        {
            // A leading zero means the parsed answer cannot reach 11 digits, so the question is
            // taken off the completed list and shown light grey.
            if (stringBuilder.ToString()[0] == '0')
            {
                if (completedQuestions.Contains(selectedSum))
                {
                    completedQuestions.Remove(selectedSum);
                }
                totalGivenSums[selectedSum].SumStateImage.color = new Color(0.87f, 0.89f, 0.93f, 1);
            }

            // An answer of 11 digits fits easily in Int64, whose range reaches 19 digits.
            userGivenAnswers[selectedSum] = Int64.Parse(stringBuilder.ToString());

            // A single digit resets the icon to light grey, for example the first digit typed into
            // an empty question.
            if (userGivenAnswers[selectedSum].ToString().Length == 1)
            {
                totalGivenSums[selectedSum].SumStateImage.color = new Color(0.87f, 0.89f, 0.93f, 1);
            }

            // Exactly 11 digits with no leading zero marks the question complete: teal icon and
            // one entry in completedQuestions.
            if (userGivenAnswers[selectedSum].ToString().Length == 11)
            {
                totalGivenSums[selectedSum].SumStateImage.color = new Color(0.29f, 0.73f, 0.75f, 1);

                if (!completedQuestions.Contains(selectedSum))
                {
                    completedQuestions.Add(selectedSum);
                }

            }
        }
        // Copies the raw joined text, leading zero included, onto the question button;
        // SetAnswerSumBoxOnClick later measures that text's length.
        totalGivenSums[selectedSum].ansFields.text = stringBuilder.ToString();

        // In right-to-left mode with groups, typing moves rightwards inside a group, and after the
        // last box of the group the cursor jumps to the first box of the group to its left. For
        // example, with a group size of 3 and starting at box 8, the groups are filled in the
        // order 8-10, 5-7, 2-4, then 0-1. The special offsets and boxesLeftInGroup values below handle the
        // shorter leftmost group for each group size.
        if (input != "")
        {
            // Left to right the cursor steps one box right; right to left with group size 1 it
            // steps one box left, for example from 10 to 9.
            if (isAnsLeftToRight)
            {
                currectSelectedAnsField++;
            }
            else
            {
                if (highlightedColumn == 1)
                {
                    currectSelectedAnsField--;
                }
                else
                {
                    // While the counter is above 1 the cursor moves right inside its group; at 1
                    // the group is finished, the counter refills and the cursor jumps to the start
                    // of the group to the left. At 0 the cursor does not move.
                    if (boxesLeftInGroup >= 0)
                    {
                        if (boxesLeftInGroup > 1)
                        {
                            currectSelectedAnsField++;
                            boxesLeftInGroup--;
                        }
                        else if (boxesLeftInGroup == 1)
                        {
                            boxesLeftInGroup = highlightedColumn;
                            // Size 2, starting at box 9: 9, 10, then 10 - 3 = 7, and on through 8,
                            // 5, 6, 3, 4, 1, 2; from box 2 the jump is 2 - 2 = 0 with the counter
                            // at 1, so box 0 is a group of one.
                            if (highlightedColumn == 2)
                            {
                                if (currectSelectedAnsField != 2)
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 3;
                                }
                                else
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 2;
                                    boxesLeftInGroup = 1;
                                }
                            }
                            else if (highlightedColumn == 3)
                            {
                                // Size 3: after box 10 the cursor goes to 10 - 5 = 5 and after 7
                                // to 2; from box 4 the jump is 4 - 4 = 0 with the counter at 2, so
                                // the leftmost group is boxes 0 and 1. From box 1 the jump goes
                                // below 0 and is clamped back to 0.
                                if (currectSelectedAnsField != 4 && currectSelectedAnsField != 1)
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 5;
                                }
                                else
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 4;
                                    boxesLeftInGroup = 2;
                                }
                            }
                            else if (highlightedColumn == 4)
                            {
                                // Size 4: from 10 the cursor goes to 10 - 7 = 3, and from 6 to 6 -
                                // 6 = 0 with the counter at 3, giving groups 7 to 10, 3 to 6 and 0
                                // to 2; from box 2 the jump goes below 0 and is clamped.
                                if (currectSelectedAnsField != 6 && currectSelectedAnsField != 2)
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 7;
                                }
                                else
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 6;
                                    boxesLeftInGroup = 3;
                                }
                            }
                            else if (highlightedColumn == 5)
                            {
                                // Size 5: from 10 the cursor goes to 10 - 9 = 1, and from 5 to 5 -
                                // 5 = 0 with the counter at 1, giving groups 6 to 10, 1 to 5 and
                                // box 0 alone; from box 0 the jump goes below 0 and is clamped.
                                if (currectSelectedAnsField != 5 && currectSelectedAnsField != 0)
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 9;
                                }
                                else
                                {
                                    currectSelectedAnsField = currectSelectedAnsField - 5;
                                    boxesLeftInGroup = 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Keeps the cursor inside the row after any move; both ends clamp rather than wrap.
        if (currectSelectedAnsField < 0)
        {
            currectSelectedAnsField = 0;
        }

        if (currectSelectedAnsField > answerTextField.Length - 1)
        {
            currectSelectedAnsField = answerTextField.Length - 1;
        }

        // Focus follows the cursor only when a digit was entered; clearing a box leaves the
        // selection where it is.
        if (input != "")
        {
            buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
        }

    }

    /// <summary>
    /// Selection handler for the answer boxes: finds the box the EventSystem has selected and moves
    /// the cursor and highlight there; if no box is selected nothing changes.
    /// </summary>
    public void _OnInputFieldSelect(string input)
    {
        for (int i = 0; i < answerTextField.Length; i++)
        {
            if (buttonManager.eventSystem.currentSelectedGameObject == answerTextField[i].gameObject)
            {
                currectSelectedAnsField = i;
                SwitchHighlightedColumn(highlightedColumn, currectSelectedAnsField);
                break;
            }
        }


    }
    /// <summary>
    /// Turns every highlight off, then lights the images of the group holding the cursor box. Left
    /// to right, groups start at box 0 (size 3: 0-2, 3-5, 6-8, 9-10); right to left they end at box
    /// 10, leaving the short group at the left (size 3: 0-1, 2-4, 5-7, 8-10). Size 1 lights only
    /// the cursor box; a size outside 1 to 5 or a box outside 0 to 10 leaves all off.
    /// </summary>
    void SwitchHighlightedColumn(int selectedHighlightedCount, int currentSelectedColomn)
    {
        for (int i = 0; i < highlighImageGroup.Length; i++)
        {
            highlighImageGroup[i].SetActive(false);
        }

        // Left-to-right layout for the other sizes: size 2 gives 0-1, 2-3, 4-5, 6-7, 8-9 and 10;
        // size 4 gives 0-3, 4-7 and 8-10; size 5 gives 0-4, 5-9 and 10.
        if (isAnsLeftToRight)
        {
            switch (currentSelectedColomn)
            {
                // Each case lists the images of that box's group for sizes 1 to 5; a new size or
                // box needs a case in every branch of both layouts.
                case 0:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[0].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                    }
                    break;

                case 1:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[1].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                    }
                    break;
                case 2:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                    }
                    break;
                case 3:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                    }
                    break;
                case 4:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                    }
                    break;
                case 5:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                    }
                    break;
                case 6:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                    }
                    break;
                case 7:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                    }
                    break;
                case 8:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                    }
                    break;
                case 9:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[9].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            break;
                    }
                    break;
                case 10:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[10].SetActive(true);
                            break;
                    }
                    break;
            }
        }
        else
        {
            // Right-to-left layout, matching the order in which _OnInputFieldChange visits the
            // boxes: size 2 gives 0, 1-2, 3-4, 5-6, 7-8 and 9-10; size 4 gives 0-2, 3-6 and 7-10;
            // size 5 gives 0, 1-5 and 6-10.
            switch (currentSelectedColomn)
            {
                case 0:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[0].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[0].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[0].SetActive(true);
                            break;
                    }
                    break;

                case 1:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[1].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                    }
                    break;
                case 2:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[0].SetActive(true);
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                    }
                    break;
                case 3:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[3].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                    }
                    break;
                case 4:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                    }
                    break;
                case 5:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[5].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[1].SetActive(true);
                            highlighImageGroup[2].SetActive(true);
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            break;
                    }
                    break;
                case 6:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[3].SetActive(true);
                            highlighImageGroup[4].SetActive(true);
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                    }
                    break;
                case 7:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[5].SetActive(true);
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                    }
                    break;
                case 8:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                    }
                    break;
                case 9:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[9].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                    }
                    break;
                case 10:
                    switch (selectedHighlightedCount)
                    {
                        case 1:
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 2:
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 3:
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 4:
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                        case 5:
                            highlighImageGroup[6].SetActive(true);
                            highlighImageGroup[7].SetActive(true);
                            highlighImageGroup[8].SetActive(true);
                            highlighImageGroup[9].SetActive(true);
                            highlighImageGroup[10].SetActive(true);
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs every frame: during gameplay it keeps focus on the cursor box and refreshes
    /// allAnsFilled, then handles Enter confirmation, arrow keys, question switching with Shift or
    /// the keypad, and Backspace or Delete. Within one frame these run in this order, so a single
    /// Enter press passes through both the confirmation branch and the navigation branch.
    /// </summary>
    void Update()
    {
        if (uIPanelManager.isInGameplay && !uIPanelManager.isInConfirmation)
        {
            // A cursor of -1 is treated as box 0 before it indexes the array.
            if (currectSelectedAnsField == -1)
            {
                currectSelectedAnsField = 0;
            }

            // Selecting and activating the box every frame keeps keyboard focus on the cursor box
            // whatever else was selected during the frame.
            buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
            answerTextField[currectSelectedAnsField].gameObject.GetComponent<TMP_InputField>().Select();

            // allAnsFilled becomes true only when every parsed answer has exactly 11 digits; the
            // first shorter one sets it false again.
            for (int i = 0; i < userGivenAnswers.Length; i++)
            {
                if (userGivenAnswers[i].ToString().Length != 11)
                {
                    allAnsFilled = false;
                    break;
                }
                else
                {
                    // Only the last index can set true, and only if no earlier entry broke out of
                    // the loop; with no questions the flag keeps its previous value.
                    if (i == userGivenAnswers.Length - 1)
                    {
                        allAnsFilled = true;
                    }
                }
            }
        }

        // Unlike the branches below, this one also runs outside gameplay, but acts only when every
        // answer is filled and no confirmation is showing. On the last question it calls
        // setConfirmationPanel; from any other question it moves selectedSum to the last index
        // without clicking that button, and the navigation branch below then handles the same key
        // press. When uIPanelManager.pressedTwice is set, the submit handler also runs.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (allAnsFilled && !uIPanelManager.isInConfirmation)
            {
                if (selectedSum == totalGivenSums.Length - 1)
                {
                    Debug.Log("This");
                    uIPanelManager.setConfirmationPanel(allAnsFilled);
                }

                // Example with 10 questions, all filled, on index 3: this sets index 9; below,
                // selectedSum is not less than 9, so Enter navigation invokes the first question
                // not in completedQuestions, or index 9 when every index is listed.
                if (selectedSum != totalGivenSums.Length - 1)
                {
                    selectedSum = totalGivenSums.Length - 1;
                }

                if (uIPanelManager.pressedTwice == true)
                {
                    Debug.Log("one");
                    buttonManager.OnSumbitBtnClicked();
                }
            }
        }


        if (!uIPanelManager.isInConfirmation && uIPanelManager.isInGameplay)
        {
            #region RightArrow

            // Right arrow moves the cursor one box right, clamped at the last box; the counter
            // counts down and refills at the group size, for example with size 3 it goes 2 to 1
            // and then 1 to 3.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                // boxesLeftInGroup is updated only while a move to the right is still possible, so the group
                // counter does not drift at the right edge.
                if (currectSelectedAnsField < 10)
                {
                    if (boxesLeftInGroup > 1)
                    {
                        boxesLeftInGroup--;
                    }
                    else
                    {
                        boxesLeftInGroup = highlightedColumn;
                    }
                }
                currectSelectedAnsField++;

                if (currectSelectedAnsField < 0)
                {
                    currectSelectedAnsField = 0;
                }

                if (currectSelectedAnsField > answerTextField.Length - 1)
                {
                    currectSelectedAnsField = answerTextField.Length - 1;
                }

                buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
            }

            #endregion

            #region LeftArrow
            // Left arrow moves one box left, clamped at box 0; the counter counts up to the group
            // size and then wraps back to 1.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Mirror of the right-arrow rule: boxesLeftInGroup is updated only when there is a box to the
                // left.
                if (currectSelectedAnsField > 0)
                {
                    if (boxesLeftInGroup < highlightedColumn)
                    {
                        boxesLeftInGroup++;
                    }
                    else
                    {
                        boxesLeftInGroup = 1;
                    }
                }
                currectSelectedAnsField--;

                if (currectSelectedAnsField < 0)
                {
                    currectSelectedAnsField = 0;
                }

                if (currectSelectedAnsField > answerTextField.Length - 1)
                {
                    currectSelectedAnsField = answerTextField.Length - 1;
                }

                buttonManager.SetSelectedButton(answerTextField[currectSelectedAnsField].gameObject);
            }
            #endregion

            #region ShiftNavigation
            // Shift with = or + goes to the next question and Shift with - or _ to the previous
            // one, each by invoking the target button's click event so the same handlers run as
            // for a mouse click. Both stop at the first or last question.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                #region ShiftEquals
                if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.Plus))
                {
                    if (selectedSum < totalGivenSums.Length - 1)
                    {
                        selectedSum++;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                    // SumCompleteCheck runs even when the index did not change, re-checking the
                    // question now selected.
                    SumCompleteCheck();
                }
                #endregion

                #region ShiftMinus
                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore))
                {
                    if (selectedSum > 0)
                    {
                        selectedSum--;

                        // Before going back, a cursor on box 0 is pushed one group to the right,
                        // for example to box 3 with group size 3.
                        if (currectSelectedAnsField == 0)
                        {
                            currectSelectedAnsField += highlightedColumn;
                        }

                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                    SumCompleteCheck();
                }
                #endregion
            }
            #endregion
            #region EnterAndKeypadNavigation

            // Enter navigation. maxLoc grows by one when Enter is pressed on the question it
            // names, after which selectedSum is below maxLoc, so the usual path is the else branch
            // that moves to the next question not in completedQuestions. The one-step move only
            // happens when the selected question is already past maxLoc, for example after
            // clicking ahead to index 5 while maxLoc is 1.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                if (selectedSum < totalGivenSums.Length - 1)
                {
                    if (selectedSum == maxLoc)
                    {
                        maxLoc++;
                    }

                    if (selectedSum >= maxLoc)
                    {
                        // The counter restarts so right-to-left typing on the new question begins
                        // with a full group.
                        boxesLeftInGroup = highlightedColumn;
                        selectedSum++;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }

                    else
                    {
                        boxesLeftInGroup = highlightedColumn;
                        int startSum = selectedSum;

                        // Forward search from the next question; if every later question is
                        // complete, selectedSum stays on startSum and its own button is clicked
                        // again, unless the wraparound below applies.
                        for (var i = startSum + 1; i < totalGivenSums.Length; i++)
                        {
                            if (!completedQuestions.Contains(i))
                            {
                                selectedSum = i;
                                break;
                            }
                        }
                        // Wraparound once maxLoc has reached the last question, that question is
                        // complete and some answer is still short: the forward search repeats, and
                        // when it reaches the last index with everything complete it restarts from
                        // 0. Example with 10 questions, all complete except index 2, on index 7: 8
                        // and 9 are complete, so index 2 is picked.
                        if (maxLoc == totalGivenSums.Length - 1)
                        {
                            if (completedQuestions.Contains(maxLoc) && !allAnsFilled)
                            {
                                for (int k = startSum + 1; k < totalGivenSums.Length; k++)
                                {
                                    if (!completedQuestions.Contains(k))
                                    {
                                        selectedSum = k;
                                        break;
                                    }

                                    else if (k == totalGivenSums.Length - 1)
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
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                }
                else
                {
                    // On the last question Enter goes to the first question not in
                    // completedQuestions, or stays on the last one when every index is listed.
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
                // Runs after every Enter navigation and re-checks whichever question is selected
                // at the end of the frame.
                SumCompleteCheck();
            }

            // KeypadPlus moves forward with its own marker: the first press of a round stores the
            // current question as questionsCompleted; a press on or past the marker steps one
            // question forward and moves the marker with it, and a press behind it jumps to the
            // marker. Example: first press on index 2 goes to 3, KeypadMinus back to 1, the next
            // KeypadPlus jumps to 3 and the one after goes to 4.
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                if (selectedSum < totalGivenSums.Length - 1)
                {
                    if (!firstEntered)
                    {
                        questionsCompleted = selectedSum;
                        firstEntered = true;
                    }

                    if (selectedSum >= questionsCompleted)
                    {
                        selectedSum++;
                        questionsCompleted++;
                    }
                    else
                    {
                        selectedSum = questionsCompleted;
                    }
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                SumCompleteCheck();
            }
            // KeypadMinus behaves like Shift with minus: previous question, with the same cursor
            // push off box 0.
            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                if (selectedSum > 0)
                {
                    selectedSum--;

                    if (currectSelectedAnsField == 0)
                    {
                        currectSelectedAnsField += highlightedColumn;
                    }

                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                SumCompleteCheck();
            }

            // Releasing Shift repeats the deselect-and-reselect step used in
            // SetAnswerSumBoxOnClick, returning focus to the cursor box after the Shift shortcuts.
            if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
            {
                buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                Invoke("InvokeSelectedButton", .01f);
            }
            #endregion

            #region BackspaceCheck
            // Backspace or Delete re-parses the answer from the visible boxes; an empty result
            // stores 0, which has one digit and so reads as unanswered. SumCompleteCheck also
            // re-checks completion at the end of the frame.
            if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
            {
                SumCompleteCheck();
                // StichInputFields is called anew for each check, so each call reads the box texts
                // as they are at that moment.
                if (Int64.TryParse(StichInputFields(), out long parsedInt))
                {
                    userGivenAnswers[selectedSum] = parsedInt;
                }

                if (string.IsNullOrEmpty(StichInputFields()) || string.IsNullOrWhiteSpace(StichInputFields()))
                {
                    userGivenAnswers[selectedSum] = 0;
                }
            }
            #endregion
        }
    }

    #endregion

    /// <summary>
    /// Starts the completion check as a coroutine, so it runs at the end of the current frame,
    /// after this frame's Update and click handlers.
    /// </summary>
    public void SumCompleteCheck()
    {
        StartCoroutine(CheckIfSumIsCompleted());
    }
    /// <summary>
    /// After the frame ends, refreshes the selected question's button; if the boxes, after one
    /// leading zero is dropped, do not hold 11 characters, the question leaves completedQuestions,
    /// turns light grey and gets the parsed digits as its answer. It reads selectedSum when it
    /// resumes, so it checks whichever question is selected then, and an 11-character result
    /// changes nothing.
    /// </summary>
    IEnumerator CheckIfSumIsCompleted()
    {
        yield return new WaitForEndOfFrame();
        totalGivenSums[selectedSum].onSumButtonClick();

        string stichedString = StichInputFields();

        if (!string.IsNullOrEmpty(stichedString))
        {
            // Only the first zero is removed, so "0" followed by 10 digits becomes 10 characters
            // and is not complete.
            if (stichedString[0] == '0')
            {
                stichedString = stichedString.Remove(0, 1);
            }
        }

        if (stichedString.Length != 11)
        {
            if (completedQuestions.Contains(selectedSum))
            {
                completedQuestions.Remove(selectedSum);
            }

            totalGivenSums[selectedSum].SumStateImage.color = new Color(0.87f, 0.89f, 0.93f, 1);

            // TryParse fails on an empty string, so clearing every box leaves userGivenAnswers
            // unchanged here; the Backspace branch in Update stores 0 in that case.
            if (Int64.TryParse(stichedString, out long integerParsed))
            {
                if(integerParsed != userGivenAnswers[selectedSum])
                {
                    userGivenAnswers[selectedSum] = integerParsed;
                }
            }
        }
    }

    /// <summary>
    /// Joins the text of all answer boxes in order, skipping empty ones, so gaps close up: boxes
    /// "4", "" and "7" give "47". With every box empty the result is the empty string.
    /// </summary>
    private string StichInputFields()
    {
        string textToReturn = "";

        for (int i = 0; i < answerTextField.Length; i++)
        {
            if (!string.IsNullOrEmpty(answerTextField[i].text))
            {
                textToReturn += answerTextField[i].text;
            }
        }

        return textToReturn;
    }
}
