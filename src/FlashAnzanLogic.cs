/*
 * Runs a timed mental-arithmetic drill of 78 questions. Each question shows its details panel
 * while a slider drains, then flashes a sequence of numbers one at a time, then waits for a typed
 * sum. SetupGameScreen clears the per-question arrays and starts question 0. From there each
 * coroutine starts the next stage, and either the end of DepleteAnswerSlider or an Enter press in
 * Update stores the answer and moves curSum to the next entry of gameModeSettings. Option
 * dropdowns read and write PlayerPrefs, and SetModeSettings turns the stored indices into the
 * beep, timer and concentration-time settings. After the last question the panel manager shows
 * results, and ShowResultScreen compares userGivenAns with correctAns for each question to fill
 * the result rows.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using NaughtyAttributes;

public class FlashAnzanLogic : MonoBehaviour
{
    [SerializeField] UIPanelManager uIPanelManager;
    [SerializeField] public ButtonManager buttonManager;
    [SerializeField] LanguageManager languageManager;
    /// <summary>
    /// One entry per question, played in array order. 10*7+8 gives 78, the count that
    /// SetupGameScreen, DepleteAnswerSlider, Update and ShowResultScreen use as a literal, so
    /// changing the size here alone does not change how many questions run.
    /// </summary>
    [BoxGroup("Mode Settings"), SerializeField] GameModeSettings[] gameModeSettings = new GameModeSettings[10*7+8];
    [BoxGroup("GameSetting Objects"),SerializeField] AudioSource _BeepAudioSource;
    [BoxGroup("GameSetting Objects"), SerializeField] public GameObject _beepAudioSettingsDD;
    [BoxGroup("GameSetting Objects"),SerializeField] GameObject _timerDD;
    [BoxGroup("GameSetting Objects"), SerializeField] GameObject _concentrationDD;
    [BoxGroup("Options Texts"), Space(10), SerializeField] private string beepAudioSettingsString = null;
    [BoxGroup("Options Texts"), Space(10), SerializeField] private string TimerEnableString = null;
    [BoxGroup("Options Texts"), Space(10), SerializeField] private string ConsentrationTimeString = null;
    /// <summary>
    /// Option labels for the concentration dropdown. SetModeSettings parses the selected label with
    /// int.Parse, so each entry must be a plain integer string.
    /// </summary>
    [BoxGroup("Options Texts"), SerializeField] private string[] ConsentrationTime;
    /// <summary>
    /// Filled only by SetModeSettings from PlayerPrefs, where option index 0 means enabled.
    /// </summary>
    [BoxGroup("Confirmed Settings"),ReadOnly, SerializeField] public bool isBeepEnable;
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] public bool isTimerEnable;
    [BoxGroup("Confirmed Settings"), ReadOnly, SerializeField] int selectedConcentrationTime;
    [BoxGroup("UI References"), SerializeField] GameObject questionDetailsPanel;
    [BoxGroup("UI References"), SerializeField] GameObject numbersPanel;
    [BoxGroup("UI References"), SerializeField] GameObject answerPanel;
    [BoxGroup("Q UI References"), SerializeField] private TextMeshProUGUI roundNumberText;
    [BoxGroup("Q UI References"), SerializeField] private TextMeshProUGUI questionNumberText;
    [BoxGroup("Q UI References"), SerializeField] private TextMeshProUGUI questionDigits;
    [BoxGroup("Q UI References"), SerializeField] private TextMeshProUGUI questionProblemNumber;
    [BoxGroup("Q UI References"), SerializeField] private TextMeshProUGUI questionDuration;
    [BoxGroup("Q UI References"), SerializeField] private Image questionSlider;
    [BoxGroup("Q UI References"), SerializeField] float questionSliderRate;
    [BoxGroup("Q UI References"), SerializeField] float questionSliderDuration;
    [BoxGroup("N UI References"), SerializeField] private TextMeshProUGUI numberText;
    [BoxGroup("A UI References"), SerializeField] private TextMeshProUGUI AroundNumberText;
    [BoxGroup("A UI References"), SerializeField] private TextMeshProUGUI AquestionNumberText;
    [BoxGroup("A UI References"), SerializeField] TMP_InputField answerBoxInputField;
    [BoxGroup("A UI References"), SerializeField] Image answerSlider;
    [BoxGroup("Result Variables"), SerializeField] GameObject resultGroupPrefab;
    [BoxGroup("Result Variables"), SerializeField] GameObject[] resultContentParent;
    [BoxGroup("Result Variables"), SerializeField] Sprite correctAnsImage;
    [BoxGroup("Result Variables"), SerializeField] Sprite wrongAnsImage;
    /// <summary>
    /// Expected sum per question index. ShowSwitchingNumbers writes it once the last number has
    /// been flashed, and SetupGameScreen zeroes it.
    /// </summary>
    [BoxGroup("Result Variables"), SerializeField] int[] correctAns = new int[10*7+8];
    [BoxGroup("Result Variables"), ReadOnly, SerializeField] public int totalCorrectFlashAAns;
    [BoxGroup("Result Variables"), ReadOnly, SerializeField] public int totalWrongFlashAAns;
    /// <summary>
    /// The player's answer per question index. 0 stands for both an empty box and unparsable text,
    /// and ShowResultScreen scores a 0 as neither correct nor wrong.
    /// </summary>
    [BoxGroup("Result Variables"), SerializeField] int[] userGivenAns = new int[10*7+8];

    /// <summary>
    /// Sequences built in full before flashing starts, for game modes 1 and 2 respectively. Mode 0
    /// draws its numbers while flashing and stores none here.
    /// </summary>
    [SerializeField] [ReadOnly] List<int> modeOneNumbers = new List<int>();
    [SerializeField] [ReadOnly] List<int> modeTwoNumbers = new List<int>();

    /// <summary>
    /// Index of the question in play. It indexes gameModeSettings and userGivenAns and is advanced
    /// by whichever answer path ends the question.
    /// </summary>
    int curSum;
    /// <summary>
    /// True only while the answer panel is up, so Enter in Update is ignored during the question
    /// and number stages.
    /// </summary>
    bool enterAnswer;
    /// <summary>
    /// True during the answer countdown; Update uses it to keep the input field selected.
    /// </summary>
    bool isOnAnsSlide;
    /// <summary>
    /// Result rows indexed by question. ShowResultScreen reads the first 78 and reparents them by
    /// round.
    /// </summary>
    public GameObject[] ResultObjsFlash;

    /// <summary>
    /// Runs each time the component becomes active: it rebuilds the option dropdowns from
    /// PlayerPrefs and rewinds to the first question index.
    /// </summary>
    private void OnEnable()
    {
        SetVariables();
        curSum = 0;
    }

    private void SetVariables()
    {
        // Stops any question, number or answer coroutine left from a previous run before the
        // settings are rebuilt.
        StopAllCoroutines();

        // The beep and timer dropdowns both take their labels from the TimerEnable list of the
        // selected language, so both offer the same choices in the same order.
        SetOptionsView(beepAudioSettingsString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable, _beepAudioSettingsDD, "6_BeepAudioEnable");
        SetOptionsView(TimerEnableString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable, _timerDD, "6_TimerEnabled");
        SetOptionsView(ConsentrationTimeString, ConsentrationTime, _concentrationDD, "6_ConcentrationTime");
    }

    /// <summary>
    /// Fills one dropdown with the given labels, sets its header and restores the stored index. The
    /// header is the first TextMeshProUGUI found under parentObject, so the hierarchy order decides
    /// which text gets it. Each PlayerPrefs helper here ends in SetModeSettings, so the confirmed
    /// settings are refreshed several times during setup.
    /// </summary>
    private void SetOptionsView(string textHeader, string[] dropdownOptions, GameObject parentObject, string prefName)
    {
        TMP_Dropdown dropdown = parentObject.GetComponentInChildren<TMP_Dropdown>();
        TextMeshProUGUI headerText = parentObject.GetComponentInChildren<TextMeshProUGUI>();
        // Clearing first keeps the option list from growing each time OnEnable runs again.
        dropdown.options.Clear();
        headerText.text = textHeader;

        for (int i = 0; i < dropdownOptions.Length; i++)
        {
            TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData(dropdownOptions[i]);
            dropdown.options.Add(optionData);
        }
        GetPlayerPrefs(prefName, dropdown);

        // PlayerPrefs.GetInt returns 0 for a key never saved, so on first run every dropdown
        // starts on its first option.
        int value = PlayerPrefs.GetInt(prefName);
        // Sets the dropdown to a different index (0 becomes 1, anything else becomes 0). The last line
        // of this method then sets the real index, so the assignment there is always a change. This relies on the
        // list having at least two options.
        dropdown.value = (PlayerPrefs.GetInt(prefName) == 0) ? 1 : 0;
        // Setting dropdown.value invokes the dropdown's onValueChanged event. Writing the value
        // read earlier back to PlayerPrefs here keeps the stored index as it was before that
        // change, whatever listeners ran.
        SetPlayerPrefs(prefName, value);

        dropdown.value = PlayerPrefs.GetInt(prefName);
    }

    /// <summary>
    /// Saves an option index and at once recomputes the confirmed settings from all three keys.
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
    /// Turns stored indices into settings: index 0 of the beep and timer options means on, and any
    /// other index means off. The concentration index picks a label from ConsentrationTime; for
    /// example, labels {"3","5","10"} with stored index 1 give 5, which is passed to the panel
    /// manager. An index at or past the array length makes the lookup throw.
    /// </summary>
    private void SetModeSettings()
    {
        isBeepEnable = (PlayerPrefs.GetInt("6_BeepAudioEnable") == 0) ? true : false;
        isTimerEnable = (PlayerPrefs.GetInt("6_TimerEnabled") == 0) ? true : false;
        selectedConcentrationTime = int.Parse(ConsentrationTime[PlayerPrefs.GetInt("6_ConcentrationTime")]);

        uIPanelManager.SetConcentrationTime(selectedConcentrationTime);
    }

    /// <summary>
    /// Handlers for the three option dropdowns. Each stores the chosen index under its key,
    /// matching the keys read in SetModeSettings.
    /// </summary>
    public void _OnBeepAudioSettingChanged(int optionIndex)
    {
        SetPlayerPrefs("6_BeepAudioEnable", optionIndex);
    }

    public void _OnTimerSettingChanged(int optionIndex)
    {
        SetPlayerPrefs("6_TimerEnabled", optionIndex);
    }

    public void _OnConcentrationTimerChanged(int optionIndex)
    {
        SetPlayerPrefs("6_ConcentrationTime", optionIndex);
    }

    /// <summary>
    /// Starts a fresh run. It resets the panel manager's timer with the confirmed timer setting,
    /// clears the tallies and the per-question arrays, turns the beep source on or off, and begins
    /// question 0.
    /// </summary>
    public void SetupGameScreen()
    {
        StopAllCoroutines();
        uIPanelManager.StartGameTimer(0, isTimerEnable, false, true);

        totalCorrectFlashAAns = 0;
        totalWrongFlashAAns = 0;

        // Walks every question to zero its expected and given answers, so values from an earlier
        // run cannot carry over into scoring.
        for (int i = 0; i < 78; i++)
        {
            int roundNumber = gameModeSettings[i]._RoundNumber;
            switch (roundNumber)
            {
                case 1:                    
                    for (int j = 0; j < resultContentParent[0].transform.childCount; j++)
                    {

                    }
                    break;
                case 2:
                    for (int j = 0; j < resultContentParent[1].transform.childCount; j++)
                    {
                        
                    }
                    break;
                case 3:
                    for (int j = 0; j < resultContentParent[2].transform.childCount; j++)
                    {
                        
                    }
                    break;
                case 4:
                    for (int j = 0; j < resultContentParent[3].transform.childCount; j++)
                    {
                        
                    }
                    break;
                case 5:
                    for (int j = 0; j < resultContentParent[4].transform.childCount; j++)
                    {
                        
                    }
                    break;
            }
            correctAns[i] = 0;
            userGivenAns[i] = 0;
        }

        // Deactivating the AudioSource object silences it as well, on top of the isBeepEnable
        // check made before each Play call.
        if (isBeepEnable)
            _BeepAudioSource.gameObject.SetActive(true);
        else
            _BeepAudioSource.gameObject.SetActive(false);


        curSum = 0;
        // Question 0 is started directly; later questions are started from DepleteAnswerSlider or
        // Update.
        StartTheGame(0);
    }

    void StartTheGame(int currentSum)
    {
        SetInGamePanel(questionDetailsPanel);
        SetQuestionPanel(currentSum,
            gameModeSettings[currentSum]._RoundNumber,
            gameModeSettings[currentSum]._QuestionNumber,
            gameModeSettings[currentSum]._NumberOfDigits,
            gameModeSettings[currentSum]._NumberOfProblems,
            gameModeSettings[currentSum]._Duration,
            gameModeSettings[currentSum]._GameModeNumber);
    }

    /// <summary>
    /// Hides all three stage panels and then shows the given one, so exactly one stage is visible.
    /// </summary>
    void SetInGamePanel(GameObject panel)
    {
        questionDetailsPanel.SetActive(false);
        numbersPanel.SetActive(false);
        answerPanel.SetActive(false);

        panel.SetActive(true);
    }

    /// <summary>
    /// Writes round, question, digit count, number count and flash duration to both the question
    /// and answer panels in the selected language. It then starts the question countdown, which
    /// drives the rest of the question.
    /// </summary>
    void SetQuestionPanel(int currentSum, int RNum, int QNum, int QDigit, int QProblemCount, float QDuration, int GameMode)
    {
        roundNumberText.text = languageManager.dropDownLocalizations[languageManager.SelectedLanguage].roundNumberText + RNum.ToString();
        questionNumberText.text = languageManager.dropDownLocalizations[languageManager.SelectedLanguage].questionNumberText + QNum.ToString();

        AroundNumberText.text = languageManager.dropDownLocalizations[languageManager.SelectedLanguage].roundNumberText + RNum.ToString();
        AquestionNumberText.text = languageManager.dropDownLocalizations[languageManager.SelectedLanguage].questionNumberText + QNum.ToString();

        int TextFontSize = 27;
        int NumberFontSize = TextFontSize + 2;

        string textColor = "<color=#EA8B27>";
        string numberColor = "<color=#4BBABE>";

        // Rich text builds a label-then-value line. For example, a label "Digits" and QDigit 2
        // give the label at size 27 in orange, then two spaces and a bold 2 at size 29 in teal.
        questionDigits.text = "<size=" + TextFontSize + ">" + textColor + languageManager.dropDownLocalizations[languageManager.SelectedLanguage].questionDigits + "</color>" + "</size>" +
                             "<size=" + NumberFontSize + "><b>" + numberColor + "  " + QDigit + "</color>" + "</b></size>";

        questionProblemNumber.text = "<size=" + TextFontSize + ">" + textColor + languageManager.dropDownLocalizations[languageManager.SelectedLanguage].questionProblemNumber + "</color>" + "</size>" +
                                     "<size=" + NumberFontSize + "><b>" + numberColor + "  " + QProblemCount + "</color>" + "</b></size>";

        questionDuration.text = "<size=" + TextFontSize + ">" + textColor + languageManager.dropDownLocalizations[languageManager.SelectedLanguage].questionDuration + "</color>" + "</size>" +
                                "<size=" + NumberFontSize + "><b>" + numberColor + "  " + QDuration + "</color>" + "</b></size>";

        // The chain for one question runs DepleteQuestionSlider, then ShowSwitchingNumbers, then
        // DepleteAnswerSlider. Each is started by the one before it and carries the same
        // parameters.
        StartCoroutine(DepleteQuestionSlider(currentSum, QDigit, QProblemCount, QDuration, GameMode));
    }

    /// <summary>
    /// Drains the question slider linearly from 1 to 0 over questionSliderDuration seconds, then
    /// switches to the numbers panel and starts flashing. With a duration of 4 s at 60 frames a
    /// second, each frame takes off about 0.0042 of the fill. A duration of 0 or less skips the
    /// loop at once.
    /// </summary>
    IEnumerator DepleteQuestionSlider(int currentSum, int QDigit, int QProblemCount, float QDuration, int GameMode)
    {
        float elapsedTime = 0f;
        float sliderFillAmount = 1f;

        questionSlider.fillAmount = sliderFillAmount;
        while (elapsedTime < questionSliderDuration)
        {
            sliderFillAmount -= Time.deltaTime / questionSliderDuration;
            questionSlider.fillAmount = sliderFillAmount;
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        SetInGamePanel(numbersPanel);
        StartCoroutine(ShowSwitchingNumbers(currentSum, QDigit, QProblemCount, QDuration, GameMode));
    }

    /// <summary>
    /// Produces the numbers to flash and their sum in ans. Modes 1 and 2 build their whole list
    /// first, while mode 0 draws each number just before showing it. Each number stays on screen
    /// for QDuration seconds, with a beep when beeps are enabled and the panel manager reports
    /// gameplay. After the last number the sum is stored as the correct answer and the answer stage
    /// begins.
    /// </summary>
    IEnumerator ShowSwitchingNumbers(int currentSum, int QDigit, int QProblemCount, float QDuration, int GameMode)
    {
        int currentSwitches = 0;

        int randomNumber = 0;
        int ans = 0;
        int previousRandomNumber = 0;

        modeOneNumbers = new List<int>();
        modeTwoNumbers = new List<int>();

        // Mode 1 uses numbers of QDigit digits. Each number after the first has a 30% chance to be
        // negated, and any number that would bring the running total to 0 or below is redrawn. For
        // example, with a total of 40 a draw of -57 is rejected, i is stepped back and the slot is
        // drawn again.
        if (GameMode == 1)
        {
            int unableCount = 0;
            for (int i = 0; i < QProblemCount; i++)
            {                
                switch (QDigit)
                {
                    // Each do-while redraws until the value differs from the previous draw, so the
                    // same magnitude never comes twice in a row. The int form of Random.Range
                    // excludes its upper bound, so this case gives 1 to 8.
                    case 1:
                        do
                        {
                            randomNumber = Random.Range(1, 9);
                        } while (randomNumber == previousRandomNumber);
                        previousRandomNumber = randomNumber;
                        break;
                    case 2:
                        do
                        {
                            randomNumber = Random.Range(10, 99);
                        } while (randomNumber == previousRandomNumber);
                        previousRandomNumber = randomNumber;
                        break;
                    case 3:
                        do
                        {
                            randomNumber = Random.Range(100, 999);
                        } while (randomNumber == previousRandomNumber);
                        previousRandomNumber = randomNumber;
                        break;
                    case 4:
                        do
                        {
                            randomNumber = Random.Range(1000, 9999);
                        } while (randomNumber == previousRandomNumber);
                        previousRandomNumber = randomNumber;
                        break;
                }

                // The first number is never negated, so the total starts positive.
                if (modeOneNumbers.Count > 0)
                {
                    if (Random.Range(0, 100) < 30)
                    {
                        randomNumber *= -1;
                    }
                }

                if ((ans + randomNumber) > 0)
                {
                    modeOneNumbers.Add(randomNumber);
                    ans = ans + randomNumber;
                }
                else
                {
                    // Counts rejected draws across the whole list; past 500 rejections the
                    // building loop ends.
                    unableCount++;
                    if (unableCount > 500)
                        break;
                    
                    i--;
                }
            }
        }

        // Mode 2 uses one large positive starting number followed by negative numbers of QDigit
        // digits. The whole list is redrawn until its total is 0 or more.
        if (GameMode == 2)
        {
            while (true)
            {
                ans = 0;
                modeTwoNumbers.Clear();
                for (int i = 0; i < QProblemCount; i++)
                {
                    if (modeTwoNumbers.Count == 0)
                    {
                        // The start has QDigit plus 1 to 3 digits, as Random.Range(1, 4) gives 1,
                        // 2 or 3. For example, QDigit 2 with an offset of 2 picks case 4, a number
                        // from 1000 to 9998. A sum outside 2 to 7 leaves randomNumber as it was.
                        switch (QDigit + Random.Range(1, 4))
                        {
                            case 2:
                                randomNumber = Random.Range(10, 99);
                                break;
                            case 3:
                                randomNumber = Random.Range(100, 999);
                                break;
                            case 4:
                                randomNumber = Random.Range(1000, 9999);
                                break;
                            case 5:
                                randomNumber = Random.Range(10000, 99999);
                                break;
                            case 6:
                                randomNumber = Random.Range(100000, 999999);
                                break;
                            case 7:
                                randomNumber = Random.Range(1000000, 9999999);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // The numbers subtracted after the start: QDigit 2, for example, gives -99
                        // to -11, since the upper bound is excluded, and never the same value as
                        // the one before.
                        switch (QDigit)
                        {
                            case 1:
                                do
                                {
                                    randomNumber = Random.Range(-9, -1);
                                } while (randomNumber == previousRandomNumber);
                                previousRandomNumber = randomNumber;
                                break;
                            case 2:
                                do
                                {
                                    randomNumber = Random.Range(-99, -10);
                                } while (randomNumber == previousRandomNumber);
                                previousRandomNumber = randomNumber;
                                break;
                            case 3:
                                do
                                {
                                    randomNumber = Random.Range(-999, -100);
                                } while (randomNumber == previousRandomNumber);
                                previousRandomNumber = randomNumber;
                                break;
                            case 4:
                                do
                                {
                                    randomNumber = Random.Range(-9999, -1000);
                                } while (randomNumber == previousRandomNumber);
                                previousRandomNumber = randomNumber;
                                break;
                            default:
                                break;
                        }
                    }
                    ans += randomNumber;
                    modeTwoNumbers.Add(randomNumber);
                }
                // A negative total throws the whole attempt away, and the while loop builds a new
                // list from scratch.
                if(ans >= 0)
                    break;
            }
        }

        // Flashes one number per pass, so QProblemCount numbers are shown in all. Modes 1 and 2
        // index their prebuilt lists with currentSwitches.
        while (currentSwitches < QProblemCount)
        {            
            // Mode 0 adds only positive numbers of QDigit digits, drawn here with the same
            // no-repeat rule, so its sum grows with each flash.
            if (GameMode == 0)
            {
                switch (QDigit)
                {
                    case 1:
                        do
                        {
                            randomNumber = Random.Range(1, 9);
                        } while (randomNumber == previousRandomNumber);
                        previousRandomNumber = randomNumber;
                        break;
                    case 2:
                        do
                        {
                            randomNumber = Random.Range(10, 99);
                        } while (randomNumber == previousRandomNumber);
                        previousRandomNumber = randomNumber;
                        break;
                    case 3:
                        do
                        {
                            randomNumber = Random.Range(100, 999);
                        } while (randomNumber == previousRandomNumber); ;
                        previousRandomNumber = randomNumber;
                        break;
                    case 4:
                        do
                        {
                            randomNumber = Random.Range(1000, 9999);
                        } while (randomNumber == previousRandomNumber); ;
                        previousRandomNumber = randomNumber;
                        break;
                }

                ans += randomNumber;
                numberText.text = randomNumber.ToString();

                currentSwitches++;
            }

            if (GameMode == 1)
            {
                numberText.text = modeOneNumbers[currentSwitches].ToString();

                currentSwitches++;
            }

            if(GameMode == 2)
            {
                numberText.text = modeTwoNumbers[currentSwitches].ToString();

                currentSwitches++;
            }

            if (isBeepEnable && uIPanelManager.isInGameplay)
                _BeepAudioSource.Play();

            // The wait after each number, including the last, sets the pace; the answer stage
            // starts only after the final wait.
            yield return new WaitForSeconds(QDuration);
        }

        // currentSum is the index passed down from SetQuestionPanel, which equals curSum for the
        // question in play.
        correctAns[currentSum] = ans;
        Debug.Log("Flash Anzan Correct Ans : " + correctAns[currentSum]);

        // Set before the answer panel shows, so that Enter is accepted from its first frame.
        enterAnswer = true;
        SetInGamePanel(answerPanel);
        StartCoroutine(DepleteAnswerSlider(currentSum, QDigit, GameMode));
    }

    /// <summary>
    /// Gives the player a fixed time to type the answer, then stores it and moves on, unless Enter
    /// in Update stops this coroutine first.
    /// </summary>
    IEnumerator DepleteAnswerSlider(int currentSum, int QDigit, int GameMode) 
    {
        isOnAnsSlide = true;
        buttonManager.SetSelectedButton(answerBoxInputField.gameObject);

        float elapsedTime = 0f;
        float answerSliderDuration = 0f;

        answerBoxInputField.text = string.Empty;

        // Time by digit count is 5 s for 1 digit, 6 s for 2, 8 s for 3 and 10 s for 4; modes 1 and
        // 2 then replace it with 8 s whatever the digits. Any other mode 0 digit count leaves 0,
        // and the loop below ends at once.
        switch (QDigit)
        {
            case 1:
                answerSliderDuration = 5;
                break;
            case 2:
                answerSliderDuration = 6;
                break;
            case 3:
                answerSliderDuration = 8;
                break;
            case 4:
                answerSliderDuration = 10;
                break;
        }

        switch (GameMode)
        {
            case 1:
                answerSliderDuration = 8;
                break;
            case 2:
                answerSliderDuration = 8;
                break;
        }

        answerSlider.fillAmount = 1f;
        while (elapsedTime < answerSliderDuration)
        {
            // Fill is computed from elapsed time; for example, 3 s into an 8 s answer gives 1 -
            // 3/8 = 0.625.
            float sliderFillAmount = 1f - (elapsedTime / answerSliderDuration);
            answerSlider.fillAmount = sliderFillAmount;
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        isOnAnsSlide = false;
        // Focus moves to the submit button once the time is up.
        buttonManager.SetSelectedButton(buttonManager.FlashASubmitBtn.gameObject);
        buttonManager.FlashASubmitBtn.Select();

        // The answer is stored under curSum, the same index that Update uses, so both paths fill
        // the same slot. Text that is no whole number, such as a lone '-', is stored as 0, the
        // value of an empty answer.
        if (string.IsNullOrEmpty(answerBoxInputField.text))
            userGivenAns[curSum] = 0;
        else
            int.TryParse(answerBoxInputField.text, out userGivenAns[curSum]);
        
        Debug.Log("Flash Anzan User Ans : " + userGivenAns[curSum]);

        // currentSum is local and unused after this point; curSum is what picks the next question.
        currentSum++;
        curSum++;

        enterAnswer = false;

        // While questions remain, the next one starts at its details panel. After index 77 the
        // panel manager is asked for the result panel.
        if (curSum < 78)
        {
            SetInGamePanel(questionDetailsPanel);
            SetQuestionPanel(curSum,
                gameModeSettings[curSum]._RoundNumber,
                gameModeSettings[curSum]._QuestionNumber,
                gameModeSettings[curSum]._NumberOfDigits,
                gameModeSettings[curSum]._NumberOfProblems,
                gameModeSettings[curSum]._Duration,
                gameModeSettings[curSum]._GameModeNumber);
        }
        else
        {
            uIPanelManager.SetResultPanel();
        }
    }

    /// <summary>
    /// Places one result row per question under the container for its round and scores it. A row is
    /// correct only when both answers are non-zero and equal, and a mismatch between non-zero
    /// values counts as wrong. A 0 on either side shows the wrong sprite and 0 points but is added
    /// to neither tally.
    /// </summary>
    public void ShowResultScreen()
    {
        StopAllCoroutines();
        for(int i = 0; i < 78; i++)
        {
            GameObject resultRow = ResultObjsFlash[i];
            // Rounds 1 to 5 map to resultContentParent 0 to 4; any other round leaves the row
            // where it is.
            switch (gameModeSettings[i]._RoundNumber)
            {
                case 1:
                    resultRow.transform.SetParent(resultContentParent[0].transform);
                    break;
                case 2:
                    resultRow.transform.SetParent(resultContentParent[1].transform);
                    break;
                case 3:
                    resultRow.transform.SetParent(resultContentParent[2].transform);
                    break;
                case 4:
                    resultRow.transform.SetParent(resultContentParent[3].transform);
                    break;
                case 5:
                    resultRow.transform.SetParent(resultContentParent[4].transform);
                    break;
            }
            // The row layout is fixed by child index: the first child of child 0 holds the
            // question label, and its second child holds the points text.
            resultRow.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "Q " + gameModeSettings[i]._QuestionNumber;

            if(userGivenAns[i] != 0 && correctAns[i] != 0)
            {
                if (userGivenAns[i] == correctAns[i])
                {
                    resultRow.GetComponent<Image>().sprite = correctAnsImage;
                    // A correct row shows the question's _Points in green.
                    resultRow.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = gameModeSettings[i]._Points.ToString();
                    resultRow.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().color = new Color(0.337f, 0.765f, 0.549f, 1);
                    totalCorrectFlashAAns++;
                }
                else
                {
                    resultRow.GetComponent<Image>().sprite = wrongAnsImage;
                    resultRow.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "0";
                    resultRow.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().color = new Color(0.164f, 0.164f, 0.164f, 1);
                    totalWrongFlashAAns++;
                }
            } else
            {
                resultRow.GetComponent<Image>().sprite = wrongAnsImage;
                resultRow.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "0";
                resultRow.transform.GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().color = new Color(0.164f, 0.164f, 0.164f, 1);
            }
        }
        
    }

    /// <summary>
    /// Every frame this keeps the answer box focused and, during the answer stage, lets Enter
    /// submit early.
    /// </summary>
    void Update()
    {
        answerBoxInputField.ActivateInputField();

        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (enterAnswer)
            {
                print(curSum);
                // Stopping all coroutines ends DepleteAnswerSlider before it can store the answer
                // and advance curSum, so the question is not advanced twice.
                StopAllCoroutines();

                // Same parsing as in DepleteAnswerSlider: empty or non-numeric text is stored as
                // 0.
                if (string.IsNullOrEmpty(answerBoxInputField.text))
                    userGivenAns[curSum] = 0;
                else
                    int.TryParse(answerBoxInputField.text, out userGivenAns[curSum]);

                curSum++;

                if (curSum < 78)
                {
                    SetInGamePanel(questionDetailsPanel);
                    SetQuestionPanel(curSum,
                        gameModeSettings[curSum]._RoundNumber,
                        gameModeSettings[curSum]._QuestionNumber,
                        gameModeSettings[curSum]._NumberOfDigits,
                        gameModeSettings[curSum]._NumberOfProblems,
                        gameModeSettings[curSum]._Duration,
                        gameModeSettings[curSum]._GameModeNumber);
                }
                else
                {
                    uIPanelManager.SetResultPanel();
                }
                // Cleared after the next question has started, so another Enter is ignored until
                // the next answer panel.
                enterAnswer = false;
            }
        }

        // Reapplied every frame while the answer countdown runs, so that no other control keeps
        // the selection.
        if (isOnAnsSlide)
        {
            buttonManager.SetSelectedButton(answerBoxInputField.gameObject);
        }
            
    }

    /// <summary>
    /// Per-question settings edited in the inspector. _RoundNumber picks the result container and
    /// _NumberOfDigits the size of the flashed numbers. _Duration is the seconds each number stays
    /// on screen, _NumberOfProblems how many are flashed, and _Points the score shown when correct.
    /// _GameModeNumber selects the generation rule, 0, 1 or 2, as handled in ShowSwitchingNumbers.
    /// </summary>
    [System.Serializable]
    public class GameModeSettings
    {
        [BoxGroup("Varables")]
        public int _RoundNumber;

        [BoxGroup("Varables")]
        public int _QuestionNumber;

        [BoxGroup("Varables")]
        public int _NumberOfDigits;

        [BoxGroup("Varables")]
        public float _Duration;

        [BoxGroup("Varables")]
        public int _NumberOfProblems;
        
        [BoxGroup("Varables")]
        public float _Points;

        [BoxGroup("Varables")]
        public int _GameModeNumber;
    }
}
