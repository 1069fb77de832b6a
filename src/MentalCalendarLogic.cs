/*
 * Runs a day-of-the-week quiz: it shows random dates and the player names each date's weekday with
 * on-screen buttons or number keys, then a results screen marks each answer. OnEnable builds the
 * settings dropdowns from PlayerPrefs, and SetModeSettings copies the saved choices into cached
 * fields that the game code reads. SetupGameScreen must be called before play: it sizes the
 * parallel per-question arrays, fills them with dates and expected answers, binds the question
 * tiles and answer buttons, and selects tile 0. While UIPanelManager reports gameplay, Update
 * polls the keyboard and moves through tiles. SumIncriment and SumReduction share
 * currentSelectedSum, maxLoc and a two-flag throttle. GameEnded scores from the same arrays before
 * clearing them.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using System;

/// <summary>
/// The fields under "Confirmed Settings" are derived from PlayerPrefs in SetModeSettings and are
/// shown read-only in the Inspector; editing them there has no lasting effect.
/// </summary>
public class MentalCalendarLogic : MonoBehaviour
{
    #region Setting Declarations
    [SerializeField] private UIPanelManager uIPanelManager;
    [SerializeField] public ButtonManager buttonManager;
    /// <summary>
    /// Supplies dropDownLocalizations, indexed by SelectedLanguage; each entry's LeftmostKey array
    /// holds the day names used for labels and answers.
    /// </summary>
    [SerializeField] private LanguageManager languageManager;

    /// <summary>
    /// Each of these parents must contain a TMP_Dropdown and a TextMeshProUGUI somewhere below it.
    /// SetOptionsView takes the first TextMeshProUGUI found as the header, so the header must come
    /// before the dropdown's own caption in the hierarchy.
    /// </summary>
    [BoxGroup("GameSetting Objects"),SerializeField] public GameObject _abbreviationDaysDD;
    [BoxGroup("GameSetting Objects"),SerializeField] private GameObject _leftmostKeyDD ;
    [BoxGroup("GameSetting Objects"),SerializeField] private GameObject _zerothKeyDD;
    [BoxGroup("GameSetting Objects"),SerializeField] private GameObject _questionHighligteDD ;
    [BoxGroup("GameSetting Objects"),SerializeField] private GameObject _questionFormatDD ;
    [BoxGroup("GameSetting Objects"),SerializeField] private GameObject _timerDD;
    [BoxGroup("GameSetting Objects"),SerializeField] private GameObject _concentrationDD;

    [Space(10),BoxGroup("Options Texts"),SerializeField] private string AbbreviationDaysString;
    [Space(10),BoxGroup("Options Texts"),SerializeField] private string LeftmostKeyString;
    [Space(10),BoxGroup("Options Texts"),SerializeField] private string ZerothKeyString;
    [Space(10),BoxGroup("Options Texts"),SerializeField] private string QuestionHighlightString;
    [Space(10),BoxGroup("Options Texts"),SerializeField] private string QuestionFormatString;
    [Space(10),BoxGroup("Options Texts"),SerializeField] private string TimerEnableString;
    [Space(10),BoxGroup("Options Texts"),SerializeField] private string ConsentrationTimeString;
    /// <summary>
    /// Used both as the concentration dropdown's option labels and, through int.Parse, as the value
    /// sent to UIPanelManager, so every entry must be an integer string.
    /// </summary>
    [BoxGroup("Options Texts"),SerializeField] private string[] ConsentrationTime;

    /// <summary>
    /// Passed to UIPanelManager.StartGameTimer at the start of each game.
    /// </summary>
    [BoxGroup("Confirmed Settings"),SerializeField] public int maxTimerTime;
    /// <summary>
    /// True when the saved option is 0, which selects three-letter day names; any other option
    /// selects two letters.
    /// </summary>
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] private bool isAbbInLongFormat;
    /// <summary>
    /// Index into LeftmostKey of the day shown on the first answer button; the other buttons follow
    /// in order, wrapping around the week.
    /// </summary>
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] private int selectedLeftmostKey;
    /// <summary>
    /// Index of the day bound to number key 0. Key i then maps to (selectedZerothKey + i) % 7.
    /// </summary>
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] private int selectedZerothKey;
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] private bool isQuestionHighlighted;
    /// <summary>
    /// Selects one of the eight date formats in GenerateRandomDate. Any other value leaves the date
    /// strings empty.
    /// </summary>
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] private int selectedQuestionFormat;
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] public bool isTimerEnable;
    [BoxGroup("Confirmed Settings"),ReadOnly,SerializeField] private int selectedConcentrationTime;
    #endregion

    #region Questions References
    /// <summary>
    /// Scratch value overwritten on each loop pass in GenerateRandomDate; afterwards it holds only
    /// the last date generated.
    /// </summary>
    private DateTime randomGeneratedDate;
    /// <summary>
    /// Overwritten in SetupGameScreen with 200 or 130. Every per-question array and both tile pools
    /// are indexed from 0 to maxSumCount - 1.
    /// </summary>
    [BoxGroup("Question Reference"),SerializeField] public int maxSumCount;
    [BoxGroup("Question Reference"),SerializeField] private GameObject sumPrefab;
    [BoxGroup("Question Reference"),SerializeField] private ScrollRect contentHolderScrollRect;
    [BoxGroup("Question Reference"),SerializeField] private GameObject smallContentGameobject;
    [BoxGroup("Question Reference"),SerializeField] private GameObject largeContentGameobject;
    [BoxGroup("Question Reference"),SerializeField] private Scrollbar scrollBar;
    /// <summary>
    /// Minimum seconds between moves while a navigation key is held, measured by
    /// timeSinceLastSwitch.
    /// </summary>
    [BoxGroup("Question Reference"),SerializeField] private float sumSwitchDelayTime;
    [BoxGroup("Question Reference"),SerializeField] private Sprite unsolvedColourOne;
    [BoxGroup("Question Reference"),SerializeField] private Sprite unsolvedColourTwo;
    [BoxGroup("Question Reference"),SerializeField] private Sprite highlightedColour;
    [BoxGroup("Question Reference"),SerializeField] private Sprite highlightedColourNonOrange;
    [BoxGroup("Question Reference"),SerializeField] private Sprite highlightedColourBigMode;
    [BoxGroup("Question Reference"),SerializeField] private Sprite highlightedColourBigModeNonGreen;
    [BoxGroup("Question Reference"),SerializeField] private Sprite solvedColour;
    [BoxGroup("Question Reference"),SerializeField] private Sprite solvedColourBigMode;
    [BoxGroup("Question Reference"),SerializeField] private Sprite wrongAnsColour;
    [BoxGroup("Question Reference"),SerializeField] private Sprite correctAnsColour;
    /// <summary>
    /// Index of the tile being answered. Click listeners, key answers and the question board all
    /// read and write through it.
    /// </summary>
    [BoxGroup("Question Reference"),ReadOnly,SerializeField] private int currentSelectedSum;
    /// <summary>
    /// storedDate, storedDatesDays, userGivenAnswers and storedSumPrefabs are parallel arrays: one
    /// index is one question.
    /// </summary>
    [BoxGroup("Question Reference"),ReadOnly,SerializeField] private string[] storedDate;
    [BoxGroup("Question Reference"),ReadOnly,SerializeField] private string[] storedDatesDays;
    [BoxGroup("Question Reference"),ReadOnly,SerializeField] private GameObject[] storedSumPrefabs;
    /// <summary>
    /// Counter that gives each tile's click listener its own index in SetAllInPrefab. It is reset
    /// to 0 per game, so it equals the loop index there.
    /// </summary>
    private int SumNumber;
    #endregion

    #region Answer Refernces
    [BoxGroup("Answer Reference"),SerializeField] private TextMeshProUGUI questionDisplayText;
    [BoxGroup("Answer Reference"),SerializeField] private Button[] daysButtons;
    [BoxGroup("Answer Reference"),SerializeField] private Button skipButton;
    /// <summary>
    /// An empty string means unanswered. Update and SumIncriment test for it to decide whether
    /// every question has an answer.
    /// </summary>
    [BoxGroup("Answer Reference"),ReadOnly,SerializeField] private string[] userGivenAnswers;
    /// <summary>
    /// Answer string for each button position, filled by SetAnswerButtons and read by the click
    /// listeners when a button is pressed.
    /// </summary>
    [SerializeField] private string[] sequencedDaysStrings = new string[7];

    #endregion

    #region Result Refernces
    [BoxGroup("Result Reference"),SerializeField] private GameObject resultSumPrefab;
    [BoxGroup("Result Reference"),SerializeField] private GameObject smallResultContentGameobject;
    [BoxGroup("Result Reference"),SerializeField] private GameObject LargeResultContentGameobject;
    /// <summary>
    /// These totals are reset in SetupGameScreen and increased only in ShowResultScreen.
    /// </summary>
    [BoxGroup("Result Reference"),ReadOnly,SerializeField] public int totalCorrectCalendarAns;
    [BoxGroup("Result Reference"),ReadOnly,SerializeField] public int totalWrongCalendarAns;
    [BoxGroup("Result Reference"),ReadOnly,SerializeField] public int totalSumsAttemptedCalendar;
    #endregion

    #region  Default Variable
    /// <summary>
    /// Seconds since the last key-driven move; reset only by the held-key branches in Update.
    /// </summary>
    private float timeSinceLastSwitch;
    /// <summary>
    /// Throttle for SumIncriment and SumReduction. The first move of a press sets updateOnce, which
    /// blocks further moves until QuickUpdate sets quickUpdate at the end of the frame. After that,
    /// each call passes, and only the key-up check in Update clears both.
    /// </summary>
    private bool updateOnce, quickUpdate;
    /// <summary>
    /// Used only by SumIncrement2 as the count of questions passed through in order.
    /// </summary>
    int completedQuestions;
    private bool typedAnswer;
    /// <summary>
    /// Pre-placed tile pools for the two layouts; the active one must hold at least maxSumCount
    /// tiles.
    /// </summary>
    public GameObject[] smallModeSums;
    public GameObject[] largeModeSums;
    /// <summary>
    /// Once set, nothing in this class clears it except SetupGameScreen, because SumIncriment ORs
    /// into it and Update only ever sets it to true.
    /// </summary>
    public bool allAnsFilled;
    /// <summary>
    /// Furthest tile reached by moving forward. SumIncriment goes past it only one tile at a time,
    /// and from any earlier tile jumps straight back to it.
    /// </summary>
    [SerializeField] int maxLoc;
    /// <summary>
    /// Result tiles for each layout, filled by ShowResultScreen with the same indexing as the
    /// question tiles.
    /// </summary>
    public GameObject[] smallModeResult;
    public GameObject[] largeModeResult;
    #endregion

    /// <summary>
    /// Rebuilds the settings dropdowns every time the object is enabled, so they show the saved
    /// values and the current language.
    /// </summary>
    private void OnEnable()
    {
        SetVariables();
    }

    #region Initial Setup And Options Logic
    /// <summary>
    /// Option labels come from the selected language. The zeroth-key dropdown reuses the
    /// LeftmostKey day list, and the question-highlight dropdown reuses the TimerEnable list, so
    /// option indices line up with day indices and with the boolean rules in SetModeSettings.
    /// </summary>
    private void SetVariables()
    {
        SetOptionsView(AbbreviationDaysString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].AbbreviationDays, _abbreviationDaysDD, "3_AbbreviationDays");
        SetOptionsView(LeftmostKeyString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].LeftmostKey, _leftmostKeyDD, "3_LeftmostKey");
        SetOptionsView(ZerothKeyString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].LeftmostKey, _zerothKeyDD, "3_ZerothKey");
        SetOptionsView(QuestionHighlightString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable, _questionHighligteDD, "3_QuestionHighlight");
        SetOptionsView(QuestionFormatString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].QuestionFormat, _questionFormatDD, "3_QuestionFormat");
        SetOptionsView(TimerEnableString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable, _timerDD, "3_TimerEnabled");
        SetOptionsView(ConsentrationTimeString, ConsentrationTime, _concentrationDD, "3_ConcentrationTime");
    }

    /// <summary>
    /// Replaces the dropdown's options with dropdownOptions and sets the header text. It then
    /// selects the saved index for prefName, which is 0 when nothing has been saved because
    /// PlayerPrefs.GetInt defaults to 0.
    /// </summary>
    private void SetOptionsView(string textHeader, string[] dropdownOptions, GameObject parentObject, string prefName)
    {
        var dropDownComponent = parentObject.GetComponentInChildren<TMP_Dropdown>();
        var textHeaderComponent = parentObject.GetComponentInChildren<TextMeshProUGUI>();

        dropDownComponent.options.Clear();
        textHeaderComponent.text = textHeader;

        for (int i = 0; i < dropdownOptions.Length; i++)
        {
            TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(dropdownOptions[i]);
            dropDownComponent.options.Add(option);
        }

        // Its only lasting effect is refreshing the cached settings through SetModeSettings.
        GetPlayerPrefs(prefName, dropDownComponent);
        // The saved value is read before the dropdown is touched, so a change listener fired by
        // the temporary value below cannot be the value that survives.
        var savedValue = PlayerPrefs.GetInt(prefName);
        // TMP_Dropdown ignores an assignment equal to its current value, so it is first moved to a
        // different index (0 if the saved index is non-zero, otherwise 1). This forces the final
        // assignment to refresh the caption.
        dropDownComponent.value = (PlayerPrefs.GetInt(prefName) != 0) ? 0 : 1;
        // Writes the saved value back and re-derives the settings before the dropdown is set to
        // its final index.
        SetPlayerPrefs(prefName, savedValue);
        dropDownComponent.value = PlayerPrefs.GetInt(prefName);
    }

    /// <summary>
    /// Every write re-derives all cached settings and resends the concentration time, so any single
    /// change leaves every field consistent with PlayerPrefs.
    /// </summary>
    private void SetPlayerPrefs(string prefName, int value)
    {
        PlayerPrefs.SetInt(prefName, value);
        SetModeSettings();
    }

    private void GetPlayerPrefs(string prefName, TMP_Dropdown dropdown)
    {
        PlayerPrefs.GetInt(prefName, dropdown.value);
        SetModeSettings();
    }

    /// <summary>
    /// The three booleans are true for option 0. Example: with ConsentrationTime {"3","5","10"} and
    /// 3_ConcentrationTime saved as 2, selectedConcentrationTime becomes 10. An index outside the
    /// array or a non-numeric entry throws here.
    /// </summary>
    private void SetModeSettings()
    {
        isAbbInLongFormat = (PlayerPrefs.GetInt("3_AbbreviationDays") != 0) ? false : true;
        selectedLeftmostKey = PlayerPrefs.GetInt("3_LeftmostKey");
        selectedZerothKey = PlayerPrefs.GetInt("3_ZerothKey");
        isQuestionHighlighted = (PlayerPrefs.GetInt("3_QuestionHighlight") != 0) ? false : true;
        selectedQuestionFormat = PlayerPrefs.GetInt("3_QuestionFormat");
        isTimerEnable = (PlayerPrefs.GetInt("3_TimerEnabled") != 0) ? false : true;
        selectedConcentrationTime = int.Parse(ConsentrationTime[PlayerPrefs.GetInt("3_ConcentrationTime")]);
        uIPanelManager.SetConcentrationTime(selectedConcentrationTime);
    }

    /// <summary>
    /// Each _On...Changed handler stores the chosen option index under its key. Nothing restarts a
    /// running game, so settings read only in SetupGameScreen take effect in the next game.
    /// </summary>
    public void _OnAbbDaysChanged(int optionIndex)
    {
        SetPlayerPrefs("3_AbbreviationDays", optionIndex);
    }

    public void _OnLeftmostKeyChanged(int optionIndex)
    {
        SetPlayerPrefs("3_LeftmostKey", optionIndex);
    }

    public void _OnZerothKeyChanged(int optionIndex)
    {
        SetPlayerPrefs("3_ZerothKey", optionIndex);
    }

    public void _OnQuestionHighlightChanged(int optionIndex)
    {
        SetPlayerPrefs("3_QuestionHighlight", optionIndex);
    }

    public void _OnQuestionFormatChanged(int optionIndex)
    {
        SetPlayerPrefs("3_QuestionFormat", optionIndex);
    }

    public void _OnTimerSettingChanged(int optionIndex)
    {
        SetPlayerPrefs("3_TimerEnabled", optionIndex);
    }

    public void _OnConcentrationTimerChanged(int optionIndex)
    {
        SetPlayerPrefs("3_ConcentrationTime", optionIndex);
    }
    #endregion

    #region GameScreen Setup Logic

    #region GameLogicSetup

    /// <summary>
    /// Labels the answer buttons starting at selectedLeftmostKey and wrapping around the day list.
    /// Example: with seven days and selectedLeftmostKey 3, the buttons get days 3, 4, 5, 6, 0, 1,
    /// 2. The loop runs once per entry in the selected language's list, so daysButtons and
    /// sequencedDaysStrings need that many slots.
    /// </summary>
    private void SetAnswerButtons()
    {
        {
            int dayButtonIndex = 0;
            int i = selectedLeftmostKey;

            do
            {
                if (isAbbInLongFormat)
                {
                    // Labels always come from localization 0, whatever language is selected, so
                    // they can be compared directly with the expected day names, taken from the
                    // same table, in the results screen. They are cut to 3 or 2 characters to
                    // match storedDatesDays.
                    daysButtons[dayButtonIndex].transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = languageManager.dropDownLocalizations[0].LeftmostKey[i].Substring(0, 3);
                    sequencedDaysStrings[dayButtonIndex] = languageManager.dropDownLocalizations[0].LeftmostKey[i].Substring(0, 3);
                }
                else
                {
                    daysButtons[dayButtonIndex].transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = languageManager.dropDownLocalizations[0].LeftmostKey[i].Substring(0, 2);
                    sequencedDaysStrings[dayButtonIndex] = languageManager.dropDownLocalizations[0].LeftmostKey[i].Substring(0, 2);
                }
                i++;
                dayButtonIndex++;

                // Wraps to the first day so the walk ends when it returns to the starting day.
                if (i == languageManager.dropDownLocalizations[languageManager.SelectedLanguage].LeftmostKey.Length)
                {
                    i = 0;
                }
            } while (i != selectedLeftmostKey);
        }
    }

    /// <summary>
    /// Shows the current question's date without the mspace tag the tiles use. Update calls it
    /// every frame.
    /// </summary>
    private void SetQuestionBoard()
    {
       questionDisplayText.text = storedDate[currentSelectedSum];
    }

    /// <summary>
    /// Each answer button writes its day string into the current tile's answer label and
    /// userGivenAnswers, marks the tile solved, and advances with SumIncriment.
    /// </summary>
    private void SetDayButtonClickEvents()
    {
        for (int i = 0; i < daysButtons.Length; i++)
        {
            // A for-loop variable is one shared variable, so without this copy every listener
            // would read i after the loop ends, equal to daysButtons.Length, and index past the
            // array.
            int dayIndex = i; // Capture the loop variable

            // Clearing first stops listeners from stacking when SetupGameScreen runs again.
            daysButtons[i].onClick.RemoveAllListeners();

            daysButtons[i].onClick.AddListener(() =>
            {
                string buttonText = sequencedDaysStrings[dayIndex];
                storedSumPrefabs[currentSelectedSum].transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = buttonText;
                userGivenAnswers[currentSelectedSum] = buttonText;

                if (buttonManager.isBigCalendarMode)
                {
                    storedSumPrefabs[currentSelectedSum].GetComponent<Image>().sprite = solvedColourBigMode;
                }
                else
                {
                    storedSumPrefabs[currentSelectedSum].GetComponent<Image>().sprite = solvedColour;
                }
                SumIncriment();
            });
        }

        // Skip advances without writing an answer. Its listeners are removed only by
        // RemoveAllButtonListners at game end.
        skipButton.onClick.AddListener(() => SumIncriment());
    }

    /// <summary>
    /// Opens the confirmation panel once completedQuestions reaches maxSumCount - 1. Otherwise it
    /// bumps completedQuestions only if the selection is at or past it, then jumps the selection
    /// there.
    /// </summary>
    private void SumIncrement2()
    {
        if (completedQuestions >= maxSumCount - 1)
        {
            if (!uIPanelManager.isInConfirmation)
            {
                uIPanelManager.setConfirmationPanel(allAnsFilled);
            }
            return;
        }

        if (currentSelectedSum >= completedQuestions)
        {
            completedQuestions++;
        }

        currentSelectedSum = completedQuestions;
        print(completedQuestions);
        SetScrollBar(maxSumCount, currentSelectedSum);
        buttonManager.SetSelectedButton(storedSumPrefabs[currentSelectedSum]);
        SetQuestionBoard();
    }

    /// <summary>
    /// Called from GameEnded so answer and skip buttons stop changing the arrays after they are
    /// cleared.
    /// </summary>
    private void RemoveAllButtonListners()
    {
        for (int i = 0; i < daysButtons.Length; i++)
        {
            daysButtons[i].onClick.RemoveAllListeners();
        }
        skipButton.onClick.RemoveAllListeners();
    }
    #endregion

    #region SetupLogic
    /// <summary>
    /// The order matters: the arrays must exist before GenerateRandomDate fills them, and
    /// SetAllInPrefab reads storedDate and fills storedSumPrefabs, which the scroll, selection and
    /// answer code index into.
    /// </summary>
    public void SetupGameScreen()
    {
        uIPanelManager.StartGameTimer(maxTimerTime, isTimerEnable, true, true);

        allAnsFilled = false;
        maxLoc = 0;
        totalCorrectCalendarAns = 0;
        totalWrongCalendarAns = 0;
        totalSumsAttemptedCalendar = 0;

        currentSelectedSum = 0;
        SumNumber = 0;
        // The question count depends on the layout: 200 tiles in big mode, 130 otherwise.
        maxSumCount = buttonManager.isBigCalendarMode ? 200 : 130;
        contentHolderScrollRect.content = buttonManager.isBigCalendarMode ? largeContentGameobject.transform as RectTransform : smallContentGameobject.transform as RectTransform;

        // Only the content and result containers of the active layout are shown.
        smallContentGameobject.SetActive(buttonManager.isBigCalendarMode ? false : true);
        smallResultContentGameobject.SetActive(buttonManager.isBigCalendarMode ? false : true);
        largeContentGameobject.SetActive(buttonManager.isBigCalendarMode ? true : false);
        LargeResultContentGameobject.SetActive(buttonManager.isBigCalendarMode ? true : false);

        storedDate = new string[maxSumCount];
        storedDatesDays = new string[maxSumCount];
        userGivenAnswers = new string[maxSumCount];
        storedSumPrefabs = new GameObject[maxSumCount];
        // Empty strings mark every question unanswered, which the completion checks rely on.
        for (int i = 0; i < maxSumCount; i++)
        {
            storedDate[i] = string.Empty;
            storedDatesDays[i] = string.Empty;
            userGivenAnswers[i] = string.Empty;
        }

        GenerateRandomDate();
        SetAllInPrefab();
        SetAnswerPart();
        SetDayButtonClickEvents();
    }
    /// <summary>
    /// Picks a day offset with random.Next(daysInRange), which returns 0 to daysInRange - 1, so
    /// dates run from 1600-01-01 to 2100-12-30. The System.Random is created once, before the loop,
    /// and reused for every date.
    /// </summary>
    private void GenerateRandomDate()
    {
        System.Random random = new System.Random();
        for (int i = 0; i < storedDate.Length; i++)
        {
            DateTime startDate = new DateTime(1600, 1, 1);
            DateTime endDate = new DateTime(2100, 12, 31);

            TimeSpan timeSpan = endDate - startDate;
            int daysInRange = (int)timeSpan.TotalDays;
            int randomNumberOfDays = random.Next(daysInRange);
            randomGeneratedDate = startDate.AddDays(randomNumberOfDays);

            // Format strings without a culture use the current culture, so the MMM forms show that
            // culture's month abbreviation. Example: 7 March 2000 with format 1 gives "07 - Mar -
            // 2000" under an English culture.
            switch (selectedQuestionFormat)
            {
                case 0:
                    storedDate[i] = randomGeneratedDate.ToString("dd - MM - yyyy");
                    break;
                case 1:
                    storedDate[i] = randomGeneratedDate.ToString("dd - MMM - yyyy");

                    break;
                case 2:
                    storedDate[i] = randomGeneratedDate.ToString("MM - dd - yyyy");

                    break;
                case 3:
                    storedDate[i] = randomGeneratedDate.ToString("MMM - dd - yyyy");

                    break;
                case 4:
                    storedDate[i] = randomGeneratedDate.ToString("yyyy - MM - dd");

                    break;
                case 5:
                    storedDate[i] = randomGeneratedDate.ToString("yyyy - MMM - dd");

                    break;
                case 6:
                    storedDate[i] = randomGeneratedDate.ToString("yyyy - dd - MM");

                    break;
                case 7:
                    storedDate[i] = randomGeneratedDate.ToString("yyyy - dd - MMM");
                    break;
            }

            if(isAbbInLongFormat)
            {
                // The expected answer is the date's day name from localization 0 (Sunday first, as
                // DayOfWeek counts), cut as the button labels are, whatever the device's culture.
                storedDatesDays[i] = languageManager.dropDownLocalizations[0].LeftmostKey[(int)randomGeneratedDate.DayOfWeek].Substring(0, 3);
            }
            else
            {
                // The short form is the first two letters, as Substring(0, 2) on the button labels.
                storedDatesDays[i] = languageManager.dropDownLocalizations[0].LeftmostKey[(int)randomGeneratedDate.DayOfWeek].Substring(0, 2);
            }

        }
    }

    /// <summary>
    /// Binds each tile in the active pool to one question: its selected-state sprite, click
    /// listener, base sprite, number, date and an empty answer label.
    /// </summary>
    private void SetAllInPrefab()
    {
        for (int i = 0; i < maxSumCount; i++)
        {
            GameObject tempSumGameObject = buttonManager.isBigCalendarMode ? largeModeSums[i] : smallModeSums[i];
            Button button = tempSumGameObject.GetComponent<Button>();
            // The sprite state is read and then replaced by a new one, so only selectedSprite ends
            // up set. isQuestionHighlighted chooses between the two highlight sprites of the
            // current layout.
            SpriteState spriteState = button.spriteState;

            //Setting The Highlight Sprite
            spriteState = new SpriteState
            {
                selectedSprite = buttonManager.isBigCalendarMode ? 
                    ((isQuestionHighlighted) ? highlightedColourBigMode : highlightedColourBigModeNonGreen) : ((isQuestionHighlighted)? highlightedColour : highlightedColourNonOrange)
            };

            button.spriteState = spriteState;
            storedSumPrefabs[i] = tempSumGameObject;

            Button button1 = storedSumPrefabs[i].gameObject.GetComponent<Button>();
            // Copied into a local so each listener keeps its own tile index rather than the final
            // SumNumber.
            int currentSumNumber = SumNumber;
            button1.onClick.AddListener(() =>
            { AddNumberToSum(currentSumNumber); });
            if (buttonManager.isBigCalendarMode)
            {
                tempSumGameObject.GetComponent<Image>().sprite = unsolvedColourTwo;
            }
            else
            {
                tempSumGameObject.GetComponent<Image>().sprite = unsolvedColourOne;
            }
            storedSumPrefabs[i].gameObject.transform.GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = (i + 1).ToString();
            // Child 1 holds the date, with TextMeshPro's mspace tag for fixed-width characters;
            // child 2 holds the answer and is read and written by the answer code.
            storedSumPrefabs[i].gameObject.transform.GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "<mspace=0.1em>" + storedDate[i];
            storedSumPrefabs[i].gameObject.transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "";
            SumNumber++;
        }
        // Starts the game with the first tile selected and the scroll bar at the top.
        buttonManager.SetSelectedButton(storedSumPrefabs[currentSelectedSum]);
        SetScrollBar(maxSumCount,currentSelectedSum);
    }

    /// <summary>
    /// Moves the scroll bar to a fixed position chosen by which band of indices the selected tile
    /// falls in. Example: in small mode, index 50 gives 0 and index 90 gives 0.4852187; in big
    /// mode, index 130 gives 0.5972686.
    /// </summary>
    private void SetScrollBar(int totalSum, int SelectedSumm)
    {
        float scrollBarPercetage = 0;
        if(!buttonManager.isBigCalendarMode)
        {
            if (SelectedSumm == 0)
            {
                scrollBarPercetage = 0;
            }
            else if (SelectedSumm < 78)
            {
                scrollBarPercetage = 0;
            }
            else if (SelectedSumm < 104)
            {
                scrollBarPercetage = 0.4852187f;
            }
            else
            {
                scrollBarPercetage = 0.9798587f;
            }
        }
        else
        {
            if(SelectedSumm == 0)
            {
                scrollBarPercetage = 0;
            }
            else if (SelectedSumm < 75)
            {
                scrollBarPercetage = 0;
            }
            else if (SelectedSumm < 100)
            {
                scrollBarPercetage = 0.1990895f;
            }
            else if (SelectedSumm < 125)
            {
                scrollBarPercetage = 0.3981791f;
            }
            else if (SelectedSumm < 150)
            {
                scrollBarPercetage = 0.5972686f;
            }
            else if (SelectedSumm < 175)
            {
                scrollBarPercetage = 0.7932953f;
            }
            else
            {
                scrollBarPercetage = 0.9923851f;
            }
        }

        scrollBar.value = scrollBarPercetage;
    }

    /// <summary>
    /// Tile click handler: selects the tile directly without changing maxLoc, so the next
    /// SumIncriment from here jumps back to maxLoc unless the two are equal.
    /// </summary>
    public void AddNumberToSum(int value)
    {
        currentSelectedSum = value;
        buttonManager.SetSelectedButton(storedSumPrefabs[currentSelectedSum]);

        SetQuestionBoard();
        SetScrollBar(maxSumCount, currentSelectedSum);
    }
    #endregion

    #region Answer Part Logic
    /// <summary>
    /// Labels the answer buttons and shows the first question; it runs after GenerateRandomDate has
    /// filled storedDate.
    /// </summary>
    private void SetAnswerPart()
    {
        SetAnswerButtons();
        SetQuestionBoard();
    }
    #endregion

    #endregion

    #region Incorrect/Correct Input Handler Logic
    /// <summary>
    /// Each frame during play it refreshes the question and rescans the answers. The scan breaks at
    /// the first empty answer and sets allAnsFilled only when it reaches the last index with none
    /// empty. Example: with 130 questions and answer 5 still empty, it stops at 5.
    /// </summary>
    private void Update()
    {
        if (uIPanelManager.isInGameplay && !uIPanelManager.isInConfirmation)
        {
            SetQuestionBoard();
            for (int i = 0; i < userGivenAnswers.Length; i++)
            {
                if (userGivenAnswers[i] == "")
                {
                    break;
                }
                else if (i == userGivenAnswers.Length - 1)
                {
                    allAnsFilled = true;
                }
            }
        }

        if (uIPanelManager.isInGameplay)
        {
            // The clock runs during gameplay even while the confirmation panel is open.
            timeSinceLastSwitch += Time.deltaTime;
        }

        if (!uIPanelManager.isInConfirmation && uIPanelManager.isInGameplay)
        {
            // GetKey is true every frame the key is held, so holding a key repeats the move once
            // per sumSwitchDelayTime once the throttle flags allow it.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.DownArrow))
            {
                if (timeSinceLastSwitch >= sumSwitchDelayTime)
                {
                    SumIncriment();
                    timeSinceLastSwitch = 0;
                }
            }

            if (Input.GetKey(KeyCode.UpArrow))
            {
                if (timeSinceLastSwitch >= sumSwitchDelayTime)
                {
                    SumReduction();
                    timeSinceLastSwitch = 0;
                }
            }

            // Releasing a navigation key clears the throttle flags, so the next press moves at
            // once.
            if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                quickUpdate = false;
                updateOnce = false;
            }

            // Keys 0 to 7 answer with a day counted from selectedZerothKey, and 7 wraps back to
            // the same day as 0. Example: with selectedZerothKey 2, keys 0, 3, 6 and 7 give days
            // 2, 5, 1 and 2.
            for (int i = 0; i <= 7; i++)
            {
                if (Input.GetKeyDown(KeyCode.Alpha0 + i))
                {
                    int dayIndex;
                    if (i <= 6)
                    {
                        // Key answers also read from localization 0, so they match click answers
                        // and the expected day names in the results screen.
                        dayIndex = (selectedZerothKey + i) % 7;
                    }
                    else
                    {
                        dayIndex = selectedZerothKey % 7;
                    }
                    // Day names come from localization 0 and are cut to 3 or 2 letters, matching
                    // button answers and the expected days.
                    storedSumPrefabs[currentSelectedSum].transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = languageManager.dropDownLocalizations[0].LeftmostKey[dayIndex].Substring(0, (isAbbInLongFormat) ? 3 : 2);
                    userGivenAnswers[currentSelectedSum] = languageManager.dropDownLocalizations[0].LeftmostKey[dayIndex].Substring(0, (isAbbInLongFormat) ? 3 : 2);


                    if (buttonManager.isBigCalendarMode)
                    {
                        storedSumPrefabs[currentSelectedSum].GetComponent<Image>().sprite = solvedColourBigMode;
                    }
                    else
                    {
                        storedSumPrefabs[currentSelectedSum].GetComponent<Image>().sprite = solvedColour;
                    }

                    // Finds the on-screen button whose label matches the answer just given and
                    // flashes it.
                    for (int j = 0; j < daysButtons.Length; j++)
                    {
                        if (daysButtons[j].transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text ==
                            storedSumPrefabs[currentSelectedSum].transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text)
                        {
                            StartCoroutine(ChangeButtonColor(j));                         
                        }
                    }

                    SumIncriment();
                }
                else if (Input.GetKeyDown(KeyCode.Keypad1 + i - 1))
                {
                    int dayIndex = (selectedZerothKey + i) % 7;
                    storedSumPrefabs[currentSelectedSum].transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = languageManager.dropDownLocalizations[0].LeftmostKey[dayIndex].Substring(0, (isAbbInLongFormat) ? 3 : 2);
                    userGivenAnswers[currentSelectedSum] = languageManager.dropDownLocalizations[0].LeftmostKey[dayIndex].Substring(0, (isAbbInLongFormat) ? 3 : 2);


                    if (buttonManager.isBigCalendarMode)
                    {
                        storedSumPrefabs[currentSelectedSum].GetComponent<Image>().sprite = solvedColourBigMode;
                    }
                    else
                    {
                        storedSumPrefabs[currentSelectedSum].GetComponent<Image>().sprite = solvedColour;
                    }

                    for (int j = 0; j < daysButtons.Length; j++)
                    {
                        if (daysButtons[j].transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text ==
                            storedSumPrefabs[currentSelectedSum].transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text)
                        {
                            StartCoroutine(ChangeButtonColor(j));
                        }
                    }

                    SumIncriment();
                }
            }
        }
    }

    /// <summary>
    /// Tints the button gray for 0.1 seconds and then sets it to white, whatever its color was
    /// before.
    /// </summary>
    IEnumerator ChangeButtonColor(int buttonIndex)
    {
        daysButtons[buttonIndex].GetComponent<Image>().color = Color.gray;
        yield return new WaitForSeconds(0.1f);
        daysButtons[buttonIndex].GetComponent<Image>().color = Color.white;

    }

    /// <summary>
    /// Waiting for the end of the frame keeps a second move from happening in the frame of the
    /// first.
    /// </summary>
    IEnumerator QuickUpdate()
    {
        yield return new WaitForEndOfFrame();
        quickUpdate = true;
    }

    /// <summary>
    /// At the frontier and not on the last tile, it advances both the selection and maxLoc;
    /// otherwise it jumps back to maxLoc. Example: maxLoc 10 and tile 4 clicked and answered gives
    /// tile 10, not 5. On the last tile, maxLoc already equals it, so the selection stays there.
    /// </summary>
    private void SumIncriment()
    {
        if (!updateOnce || quickUpdate)
        {
            if (currentSelectedSum < maxSumCount - 1 && currentSelectedSum == maxLoc)
            {
                currentSelectedSum++;
                maxLoc++;
                SetScrollBar(maxSumCount, currentSelectedSum);
            }
            else
            {
                currentSelectedSum = maxLoc;
                SetScrollBar(maxSumCount, currentSelectedSum);
            }

            buttonManager.SetSelectedButton(storedSumPrefabs[currentSelectedSum]);

            SetQuestionBoard();
            // The confirmation panel opens only when the last tile is selected and every answer is
            // filled. The answer given just before this move counts too, though Update has not yet
            // seen it.
            allAnsFilled = allAnsFilled || Array.IndexOf(userGivenAnswers, string.Empty) < 0;
            if (allAnsFilled && ((currentSelectedSum == maxSumCount - 1) && !uIPanelManager.isInConfirmation))
            {
                uIPanelManager.setConfirmationPanel(allAnsFilled);
            }

            // Once quickUpdate is true the method returns here, because updateOnce is already set
            // and the coroutine need not restart.
            if (quickUpdate)
            {
                return;
            }
            else
            {
                StartCoroutine(QuickUpdate());
            }
            updateOnce = true;
        }

    }

    /// <summary>
    /// Moves back one tile and stops at 0. It leaves maxLoc unchanged, so moving forward again
    /// returns step by step until the selection reaches maxLoc.
    /// </summary>
    private void SumReduction()
    {
        if (!updateOnce || quickUpdate)
        {
            if (currentSelectedSum > 0)
            {
                currentSelectedSum--;
                SetScrollBar(maxSumCount, currentSelectedSum);
            }

            buttonManager.SetSelectedButton(storedSumPrefabs[currentSelectedSum]);

            SetQuestionBoard();

            if (quickUpdate)
            {
                return;
            }
            else
            {
                StartCoroutine(QuickUpdate());
            }

            updateOnce = true;
        }

    }
    #endregion

    #region Result Screen Logic
    /// <summary>
    /// ShowResultScreen must run before the arrays are cleared, because it scores from them. The
    /// parent of the large result container is shown only in big mode.
    /// </summary>
    public void GameEnded()
    {
        LargeResultContentGameobject.transform.parent.gameObject.SetActive(buttonManager.isBigCalendarMode ? true : false);
        ShowResultScreen();
        RemoveAllButtonListners();

        for (int i = 0; i < maxSumCount; i++)
        {
            storedDate[i] = string.Empty;
            storedDatesDays[i] = string.Empty;
            userGivenAnswers[i] = string.Empty;
        }
    }
    /// <summary>
    /// Every question counts as either correct or wrong, so after one call the two totals sum to
    /// maxSumCount; attempted counts only non-empty answers. The totals are added to, not reset,
    /// here.
    /// </summary>
    private void ShowResultScreen()
    {
        for (int i = 0; i < maxSumCount; i++)
        {
            // Uses the result pool that matches the layout chosen at setup; that pool needs
            // maxSumCount tiles.
            GameObject tempSumGameObject = buttonManager.isBigCalendarMode ? largeModeResult[i] : smallModeResult[i];
            tempSumGameObject.transform.GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = (i + 1).ToString();
            tempSumGameObject.transform.GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "<mspace=0.1em>" + storedDate[i];

            string givenAnswer = userGivenAnswers[i];
            if (givenAnswer == "")
            {
                givenAnswer = "-";
            }

            string expectedDay = storedDatesDays[i];
            tempSumGameObject.transform.GetChild(2).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = givenAnswer;
            tempSumGameObject.transform.GetChild(3).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = expectedDay;

            // An unanswered slot becomes "-", which never equals a day name, so it counts as wrong
            // without being attempted.
            if (givenAnswer == expectedDay)
            {
                tempSumGameObject.GetComponent<Image>().sprite = correctAnsColour;
                totalCorrectCalendarAns++;
            }
            else
            {
                tempSumGameObject.GetComponent<Image>().sprite = wrongAnsColour;
                totalWrongCalendarAns++;
            }

            if (userGivenAnswers[i] != "")
            {
                totalSumsAttemptedCalendar ++;
            }
        }
    }


    #endregion

}
