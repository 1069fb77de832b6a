/*
 * Drives the app's screen flow: a timed splash fade, then the main menu, per-mode settings, a
 * concentration countdown, gameplay with a running clock, and the results and achievement screens.
 * Every screen switch goes through SetPanel, which hides all screens and their per-mode sub-panels
 * before it shows one. selectedGameModeNumber is set in SetGameSettingPanel and indexes the
 * per-mode arrays, so it must be set before the gameplay or result panels open.
 * EnableConcentrationPanel starts a countdown that opens gameplay when it ends. The clock started
 * by StartGameTimer leads to SetResultPanel and SetScoreOnResult, which read the mode components'
 * counters and the shared maxGameTime and VisualGameplayTimer. A confirmation panel waits out a
 * per-second cooldown, and a password prompt unlocks a calendar button.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelManager : MonoBehaviour
{
    [SerializeField]
    ButtonManager buttonManager;

    [SerializeField]
    public LanguageManager languageManager;

    [SerializeField]
    public VeryBackgroundManager veryBackgroundManager;

    [SerializeField]
    public GameSettingsManager gameSettingsManager;

    [BoxGroup("Splash Screen Preferences"), SerializeField]
    Image splashScreenBackground;

    [BoxGroup("Splash Screen Preferences"), SerializeField]
    Image splashScreenText;

    /// <summary>
    /// Used as the fade duration in seconds, not as a rate: FadeSplashScreen goes from full to zero
    /// alpha over this many seconds.
    /// </summary>
    [BoxGroup("Splash Screen Preferences"), SerializeField]
    float fadingSpeed;

    /// <summary>
    /// Seconds the splash stays fully shown before the main menu is built and the fade begins.
    /// </summary>
    [BoxGroup("Splash Screen Preferences"), SerializeField]
    float maxSplashScreenTime;

    #region MainMenu_Screen_Variables
    [BoxGroup("MainMenu References")]
    [SerializeField]
    GameObject superBGPanel;

    [BoxGroup("MainMenu References"), SerializeField]
    GameObject mainMenuPanel;
    #endregion

    #region Settings_Screen_Variables
    [BoxGroup("Settings References"), SerializeField]
    GameObject gameSettingsPanel;

    [BoxGroup("Settings References"), SerializeField]
    TextMeshProUGUI gameModeNameText;

    [BoxGroup("Settings References"), SerializeField, ReadOnly]
    string gameModeName;

    [BoxGroup("Settings References"), SerializeField]
    GameObject[] selectedGameSettingsPanel;

    /// <summary>
    /// Index of the mode chosen in settings. It selects the entry in selectedGameSettingsPanel,
    /// gameplayModePanels, resultModePanels, scoreText, totalTimeText, usedTimeText and
    /// selectedGameModeImage, so each of those arrays needs an element at every mode index used
    /// here (0 to 6).
    /// </summary>
    [BoxGroup("Settings References"), SerializeField, ReadOnly]
    int selectedGameModeNumber = 0;
    #endregion

    #region Concentration_Screen_Variables
    [BoxGroup("Concentration References")]
    [SerializeField]
    GameObject concentrationPanel;

    [BoxGroup("Concentration References"), SerializeField]
    private TextMeshProUGUI ConcentrationTimerText;

    [BoxGroup("Concentration References"), SerializeField]
    private Image ConcentrationTimerImage;
    #endregion

    #region Gameplay_Screen_Variables
    [BoxGroup("Gameplay References"), SerializeField]
    GameObject gameplayPanel;

    [BoxGroup("Gameplay References"), SerializeField]
    GameObject confirmationPanel;

    [BoxGroup("Gameplay References"), SerializeField]
    GameObject[] gameplayModePanels;

    [BoxGroup("Gameplay References"), SerializeField]
    TextMeshProUGUI selectedGameModeName;

    [BoxGroup("Gameplay References"), SerializeField]
    TextMeshProUGUI gameTimer;

    [BoxGroup("Gameplay References"), SerializeField]
    public Button invisibleButton;
    #endregion

    #region Results_Screen_Variables
    [BoxGroup("Result Rereferences"), SerializeField]
    GameObject resultPanel;

    [BoxGroup("Result Rereferences"), SerializeField]
    GameObject[] resultModePanels;

    [BoxGroup("Result Rereferences"), SerializeField]
    TextMeshProUGUI[] scoreText;

    [BoxGroup("Result Rereferences"), SerializeField]
    TextMeshProUGUI[] totalTimeText;

    [BoxGroup("Result Rereferences"), SerializeField]
    TextMeshProUGUI[] usedTimeText;

    [BoxGroup("Result Rereferences"), SerializeField, ReadOnly]
    float currentModeScore;
    #endregion

    #region Achievment_Screen_Variables
    [BoxGroup("Achievement Rereferences"), SerializeField]
    GameObject achievementPanel;

    [BoxGroup("Achievement Rereferences"), SerializeField]
    TextMeshProUGUI rightAnsText;

    [BoxGroup("Achievement Rereferences"), SerializeField]
    TextMeshProUGUI timeTakenText;

    [BoxGroup("Achievement Rereferences"), SerializeField]
    TextMeshProUGUI wrongAnsText;
    #endregion

    #region GameScreens_Variables

    [BoxGroup("Mode Rereferences"), SerializeField]
    public MentalAdditionLogic mentalAdditionLogic;

    [BoxGroup("Mode Rereferences"), SerializeField]
    public MentalMultiplicationLogic mentalMultiplicationLogic;

    [BoxGroup("Mode Rereferences"), SerializeField]
    public MentalDivisionLogic mentalDivisionLogic;

    [BoxGroup("Mode Rereferences"), SerializeField]
    public MentalCalendarLogic mentalCalendarLogic;

    [BoxGroup("Mode Rereferences"), SerializeField]
    public MentalSquareRootLogic mentalSquareRootLogic;

    [BoxGroup("Mode Rereferences"), SerializeField]
    public FlashAnzanLogic flashAnzanLogic;

    [BoxGroup("Mode Rereferences"), SerializeField]
    public GameObject[] selectedGameModeImage;


    #endregion

    #region Timer_Variables

    [BoxGroup("Time Variables"), SerializeField]
    RectTransform TimerObject, CalendarPos, NormalPos;

    /// <summary>
    /// maxGameTime is the limit given to StartGameTimer. VisualGameplayTimer is the clock value the
    /// timer coroutine writes each frame: seconds elapsed when counting up, seconds left when
    /// counting down.
    /// </summary>
    [BoxGroup("Time Variables"), SerializeField, ReadOnly]
    float maxGameTime, VisualGameplayTimer = 0;

    /// <summary>
    /// Value stored by SetConcentrationTime and read when the concentration panel opens;
    /// remainingConcentrationTime is the copy the running countdown uses.
    /// </summary>
    [BoxGroup("Time Variables"), SerializeField, ReadOnly]
    int savedConcentrationTime;

    [BoxGroup("Time Variables"), SerializeField, ReadOnly]
    int remainingConcentrationTime;

    #endregion

    #region Instruction_Variables
    [BoxGroup("Instruction Variables"), SerializeField]
    GameObject InstructionPanelGroupObj;

    [BoxGroup("Instruction Variables"), SerializeField]
    ScrollRect InstructionParent;

    [BoxGroup("Instruction Variables"), SerializeField]
    GameObject[] InstructionChildObjs;

    #endregion

    /// <summary>
    /// Kept so a restart can stop the previous run first; SetResultPanel also uses
    /// updateTimerCoroutine to halt the game clock.
    /// </summary>
    public Coroutine updateTimerCoroutine, updateConcentrationTimerCoroutine;
    Coroutine confirmationCountdownCoroutine;

    public bool isInGameplay, isInConfirmation;

    public Animator MainMenuCanvasAnim;

    /// <summary>
    /// Seconds of cooldown left. setConfirmationPanel opens the panel only once this has reached
    /// zero.
    /// </summary>
    [SerializeField, ReadOnly]
    float confirmationTimer;

    /// <summary>
    /// Seconds ConfirmationCountdown waits after each reset, taken one whole second per tick.
    /// </summary>
    public float confirmationTimerDelay;

    /// <summary>
    /// Only ever set to true by EndWaitingForDoublePress. While it is true, Update starts no new
    /// wait, and nothing here clears it.
    /// </summary>
    public bool pressedTwice;

    [SerializeField]
    ShowHeavyMultiplicationResult heavyMul;

    #region SPECIAL_ACCESS_VARIABLES
    [BoxGroup("Special Access Variables"), SerializeField]
    string SPECIAL_ACCESS_PASSKEY = "pass";

    [BoxGroup("Special Access Variables"), SerializeField]
    GameObject SpecialAccessCanvas;

    [BoxGroup("Special Access Variables"), SerializeField]
    Button SpecialMentalCalendarBtn, BlockButton, LoginBtn;

    [BoxGroup("Special Access Variables"), SerializeField]
    TMP_InputField PasswordField;

    #endregion

    /// <summary>
    /// Hides the main background first, so only the splash shows until ShowSplashScreen brings the
    /// menu in.
    /// </summary>
    private void Start()
    {
        superBGPanel.SetActive(false);

        StartCoroutine(ShowSplashScreen());
    }

    /// <summary>
    /// The menu is built and shown behind the splash before the fade starts, so it appears as the
    /// splash turns transparent.
    /// </summary>
    IEnumerator ShowSplashScreen()
    {
        yield return new WaitForSeconds(maxSplashScreenTime);
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, "", "");
        superBGPanel.SetActive(true);
        SetVariables();
        // Turning raycasts off lets clicks pass through the fading splash images to the menu
        // underneath.
        splashScreenBackground.raycastTarget = false;
        splashScreenText.raycastTarget = false;
        StartCoroutine(FadeSplashScreen());
        MainMenuCanvasAnim.SetTrigger("MoveTitle");
    }

    IEnumerator FadeSplashScreen()
    {
        // Both splash images take this one color, so the text also gets the background's RGB with
        // the shared alpha.
        Color color = splashScreenBackground.color;

        // The text's Animator is switched off before the color is driven here, so it does not
        // write over the fading color.
        splashScreenText.GetComponent<Animator>().enabled = false;

        var startTime = Time.time;
        while (Time.time < startTime + fadingSpeed)
        {      
            // Alpha falls linearly with time. For example, with fadingSpeed 0.5, after 0.25 s the
            // alpha is 0.5.
            color.a = Mathf.Lerp(1, 0, (Time.time - startTime) / fadingSpeed);

            splashScreenBackground.color = color;
            splashScreenText.color = color;
            
            yield return null; 
        }

        // The loop exits once the duration passes, possibly with a small alpha left, so zero is
        // set explicitly.
        color.a = 0; 

        splashScreenBackground.color = color;
        splashScreenText.color = color;
    }

    /// <summary>
    /// Entry point that puts the UI into its menu state: the main menu shown and the confirmation
    /// panel hidden, with its cooldown restarted.
    /// </summary>
    public void SetVariables()
    {
        SetMainMenu();
        ResetConfirmationPanel();
    }

    /// <summary>
    /// Each frame in which Enter or keypad Enter goes down, starts a short wait unless a second
    /// press was already recorded.
    /// </summary>
    void Update()
    {
        if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
        {
            if (pressedTwice == false)
            {
                pressedTwice = false;
                StartCoroutine(EndWaitingForDoublePress());
            }
        }
    }

    /// <summary>
    /// Opens the end-of-round confirmation only after the cooldown from the last reset has run out;
    /// calls made during the cooldown do nothing. When every sum is solved, the Yes button gets
    /// focus.
    /// </summary>
    public void setConfirmationPanel(bool isAllSumSolved)
    {
        if (confirmationTimer <= 0)
        {
            confirmationPanel.SetActive(true);

            if (isAllSumSolved)
            {
                buttonManager.SetSelectedButton(buttonManager.YesBtn.gameObject);
            }

            isInConfirmation = true;
            // The mode name index is shifted by one in big-calendar mode. For example,
            // SelectedGameMode 3 reads gameModeNames[4].
            veryBackgroundManager.SetTopbar(veryBackgroundManager.whiteLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], languageManager.dropDownLocalizations[languageManager.SelectedLanguage].competitionText);

        }
    }

    /// <summary>
    /// Hides the confirmation panel and restarts its cooldown. The blue top bar is restored only if
    /// the panel was actually open, so calling this outside a confirmation leaves the top bar
    /// alone.
    /// </summary>
    public void ResetConfirmationPanel()
    {
        confirmationPanel.SetActive(false);

        if (isInConfirmation)
        {
            veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], languageManager.dropDownLocalizations[languageManager.SelectedLanguage].competitionText);

        }

        isInConfirmation = false;

        // Any earlier countdown is stopped so only one is lowering confirmationTimer at a time.
        if (confirmationCountdownCoroutine != null)
        {
            StopCoroutine(confirmationCountdownCoroutine);
        }

        confirmationCountdownCoroutine = StartCoroutine(ConfirmationCountdown());
    }

    /// <summary>
    /// Sets the cooldown to the full delay and counts it down one per second. With a delay of 3, it
    /// reaches zero after about three seconds. The timer is set before the first yield, so it is
    /// already above zero when StartCoroutine returns.
    /// </summary>
    IEnumerator ConfirmationCountdown()
    {
        confirmationTimer = confirmationTimerDelay;

        while (confirmationTimer > 0)
        {
            int roundedValue = Mathf.RoundToInt(confirmationTimer);
            yield return new WaitForSeconds(1);
            confirmationTimer--;


        }

        StopCoroutine(ConfirmationCountdown());
    }

    /// <summary>
    /// Blank title and subtitle on the top bar, then the main menu panel alone.
    /// </summary>
    public void SetMainMenu()
    {
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, "", "");
        SetPanel(mainMenuPanel);
    }

    /// <summary>
    /// Turns every mode logic object off, then turns on the one for the given index. Index 4 and
    /// any other value have no case, so they leave all six off.
    /// </summary>
    public void SetSelectedGameMode(int SelectedGameMode)
    {
        mentalAdditionLogic.gameObject.SetActive(false);
        mentalMultiplicationLogic.gameObject.SetActive(false);
        mentalDivisionLogic.gameObject.SetActive(false);
        mentalCalendarLogic.gameObject.SetActive(false);
        mentalSquareRootLogic.gameObject.SetActive(false);
        flashAnzanLogic.gameObject.SetActive(false);

        switch (SelectedGameMode)
        {
            case 0:
                mentalAdditionLogic.gameObject.SetActive(true);
                break;
            case 1:
                mentalMultiplicationLogic.gameObject.SetActive(true);
                break;
            case 2:
                mentalDivisionLogic.gameObject.SetActive(true);
                break;
            case 3:
                mentalCalendarLogic.gameObject.SetActive(true);
                break;
            case 5:
                mentalSquareRootLogic.gameObject.SetActive(true);
                break;
            case 6:
                flashAnzanLogic.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Ends a round. It sets the scoreboard top bar, stops the game clock and clears isInGameplay,
    /// then runs the calendar and Flash Anzan end hooks and shows the result screen for the current
    /// mode.
    /// </summary>
    public void SetResultPanel()
    {
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], languageManager.dropDownLocalizations[languageManager.SelectedLanguage].scoreboardText);

        if (updateTimerCoroutine != null)
        {
            StopCoroutine(updateTimerCoroutine);
        }

        isInGameplay = false;

        if (selectedGameModeNumber == 3)
        {
            mentalCalendarLogic.GameEnded();
        }

        if (selectedGameModeNumber == 6)
        {
            flashAnzanLogic.ShowResultScreen();
        }

        SetPanel(resultPanel);
        // Must come after SetPanel, which has just turned every result mode panel off.
        resultModePanels[selectedGameModeNumber].SetActive(true);
        // Passes each mode's question total, correct count, points and wrong count. Heavy
        // multiplication uses typeOfQuestion as its total. The calendar passes its attempted count
        // as both points and wrong count; SetScoreOnResult later subtracts the correct count from
        // it.
        switch (selectedGameModeNumber)
        {
            case 0:
                SetScoreOnResult(mentalAdditionLogic.totalGivenSums.Length, mentalAdditionLogic.totalCorrectAddAns, 0, mentalAdditionLogic.totalWrongAddAns);
                break;
            case 1:
                if (mentalMultiplicationLogic.isHeavyGame)
                    SetScoreOnResult(mentalMultiplicationLogic.typeOfQuestion, mentalMultiplicationLogic.totalCorrectMulAns, 0, mentalMultiplicationLogic.totalWrongMulAns);
                else
                    SetScoreOnResult(mentalMultiplicationLogic.totalGivenSums.Length, mentalMultiplicationLogic.totalCorrectMulAns, 0, mentalMultiplicationLogic.totalWrongMulAns);
                break;
            case 2:
                SetScoreOnResult(mentalDivisionLogic.totalGivenSums.Length, mentalDivisionLogic.totalCorrectDivAns, 0, mentalDivisionLogic.totalWrongDivAns);
                break;
            case 3:
                SetScoreOnResult(mentalCalendarLogic.maxSumCount, mentalCalendarLogic.totalCorrectCalendarAns, mentalCalendarLogic.totalSumsAttemptedCalendar, mentalCalendarLogic.totalSumsAttemptedCalendar);
                break;
            case 5:
                SetScoreOnResult(mentalSquareRootLogic.totalGivenSums.Length, mentalSquareRootLogic.totalCorrectSqrtAns, mentalSquareRootLogic.totalPoints, mentalSquareRootLogic.totalWrongSqrtAns);
                break;
            case 6:
                SetScoreOnResult(78, flashAnzanLogic.totalCorrectFlashAAns, 0, flashAnzanLogic.totalWrongFlashAAns);
                break;
        }
    }

    /// <summary>
    /// Works out the score, the time texts and the right and wrong counts for the current mode's
    /// result panel and the achievement panel. It reads maxGameTime and VisualGameplayTimer as the
    /// clock left them, so it must run after the game timer stops.
    /// </summary>
    public void SetScoreOnResult(int totalGivenSums, int totalCorrectAns, int availablePoints, int totalWrongAns)
    {
        #region Calculations
        // The clock is rounded to two decimals before it is used in the score or the time texts.
        VisualGameplayTimer = (float)Math.Round(VisualGameplayTimer, 2);

        // With no time limit (zero), the elapsed time stands in as the limit. The ratio below is
        // then 1, so the score equals the correct count.
        maxGameTime = maxGameTime == 0 ? VisualGameplayTimer : maxGameTime;

        float givenTime = maxGameTime;

        float usedTimer = VisualGameplayTimer;

        // A fully solved round is scaled by how fast it was done. For example, a 60 s limit, 30 s
        // used and 10 correct gives 60 * 10 / 30 = 20. Otherwise the score is the raw correct
        // count. Square root uses its points instead of the count in both branches.
        if (totalCorrectAns == totalGivenSums)
        {
            if (selectedGameModeNumber == 5)
            {
                currentModeScore = givenTime * availablePoints / usedTimer;
            }
            else
            {
                currentModeScore = givenTime * totalCorrectAns / usedTimer;
            }
        }
        else
        {
            if (selectedGameModeNumber == 5)
            {
                currentModeScore = availablePoints;
            }
            else
            {
                currentModeScore = totalCorrectAns;
            }
        }

        #endregion

        float newScore = currentModeScore;
        string newScoreFormatted;

        // Whole numbers print with no decimals and others with three. For example, 20 prints "20"
        // and 13.3333 prints "13.333".
        if (selectedGameModeNumber == 1)
        {
            newScoreFormatted = (newScore % 1 == 0) ? newScore.ToString() : newScore.ToString("F3");
        }
        else
        {
            newScoreFormatted = (newScore % 1 == 0) ? newScore.ToString() : newScore.ToString("F3");
        }

        if (newScore == 10)
        {
            newScore = (int)newScore;
        } 

        // A value that rounds to zero at three decimals, such as 0.0001 printed as "0.000", is
        // replaced by a plain "0".
        if (float.TryParse(newScoreFormatted, out float result) && Mathf.Abs(result) < Mathf.Epsilon)
        {
            newScoreFormatted = "0";
        }

        //NEW SCORE

        print(newScoreFormatted);

        // The score text holds rich-text color and size tags. The text width is then measured with
        // them, and its background is resized.
        scoreText[selectedGameModeNumber].text = "<color=#E88318><size=34>" +
                                                languageManager.dropDownLocalizations[languageManager.SelectedLanguage].totalScoreText +
                                    "</size></color><color=#4ABABE><size=58>" + newScoreFormatted + "</size></color>";
        ResizeImageToTextContent(scoreText[selectedGameModeNumber]);

        #region Time_Taken
        float timerToShow=0;

        if(mentalMultiplicationLogic.isHeavyGame &&  selectedGameModeNumber == 1) //FOR HEAVY MULTIPLICATION
        {
            // Heavy multiplication counts down, so the time used is the limit minus the time left.
            // For example, a 120 s limit with 45 s left shows 75.00, and a run-out countdown the limit.
            timerToShow = (VisualGameplayTimer <= 0) ? maxGameTime : maxGameTime - VisualGameplayTimer;
        }
        else
        {
            // Counting-up modes show the elapsed time capped at the limit. For example, 65.4 s
            // with a 60 s limit shows 60.00.
            timerToShow = (VisualGameplayTimer > maxGameTime) ? maxGameTime : VisualGameplayTimer;
        }
        #endregion

        totalTimeText[selectedGameModeNumber].text = "<color=#E88318>" +
                                                     languageManager.dropDownLocalizations[languageManager.SelectedLanguage].totalTimeText +
                                        "</color><color=#4ABABE>" + maxGameTime.ToString("F2") + "</color>";
        ResizeImageToTextContent(totalTimeText[selectedGameModeNumber]);

        // The label goes on this text. The number goes on its first child, set below.
        usedTimeText[selectedGameModeNumber].text = "<color=#E88318>" +
                                                    languageManager.dropDownLocalizations[languageManager.SelectedLanguage].usedTimeText +
                                                    "</color>";
        RectTransform usedParent = usedTimeText[selectedGameModeNumber].transform.parent.GetComponent<RectTransform>();

        // Except in multiplication, the used-time row copies the widths of the total-time row,
        // which has just been resized to its text, so the two rows line up.
        if(selectedGameModeNumber != 1)
        {
            usedParent.sizeDelta = new Vector2(totalTimeText[selectedGameModeNumber].transform.parent.GetComponent<RectTransform>().sizeDelta.x, usedParent.sizeDelta.y);

            usedTimeText[selectedGameModeNumber].gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(
            totalTimeText[selectedGameModeNumber].gameObject.GetComponent<RectTransform>().sizeDelta.x,
            usedTimeText[selectedGameModeNumber].gameObject.GetComponent<RectTransform>().sizeDelta.y
            );
        } 
       

        usedTimeText[selectedGameModeNumber].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "<color=#4ABABE>" + timerToShow.ToString("F2") + "</color>";

        // Heavy multiplication is a single question, so the counts are 1 and 0 depending on
        // whether it was answered correctly.
        if (mentalMultiplicationLogic.isHeavyGame && selectedGameModeNumber == 1)
        {
            if(heavyMul.CorrectAns())
            {
                rightAnsText.text = "1";
                wrongAnsText.text = "0";
            } 
            else
            {
                rightAnsText.text = "0";
                wrongAnsText.text = "1";
            }
        }
        else
        {
            rightAnsText.text = totalCorrectAns.ToString();
            if (selectedGameModeNumber == 3)
            {
                // For the calendar, the count passed in is the number attempted, so wrong is
                // attempted minus correct. For example, 12 attempted and 9 correct shows 3.
                wrongAnsText.text = (totalWrongAns - totalCorrectAns).ToString();
            }
            else
            {
                wrongAnsText.text = totalWrongAns.ToString();
            }
        }

        // The shown time is cut to whole seconds and printed as mm:ss. For example, 75.9 s shows
        // "01:15".
        TimeSpan ts = TimeSpan.FromSeconds((int)(timerToShow));
        timeTakenText.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Sets the text's width to its measured preferred width, rich-text tags included, and sets the
    /// parent background to that width plus 70 units of padding. For example, text measured at 180
    /// gives a 250-wide background. Heights are left unchanged.
    /// </summary>
    private void ResizeImageToTextContent(TextMeshProUGUI childText)
    {
        // Get the text content
        string childTextContent = childText.text;

        // Calculate preferred width and height of the text
        float preferredWidth = childText.GetPreferredValues(childTextContent).x;

        // Resize the parent image to fit the child text's preferred size
        RectTransform childtextRectTransform = childText.GetComponent<RectTransform>();
        Vector2 childSize = childtextRectTransform.sizeDelta;
        childSize.x = preferredWidth;
        childtextRectTransform.sizeDelta = childSize;

        RectTransform parentBackgroundObject = childtextRectTransform.parent.GetComponent<RectTransform>();
        Vector2 parentSize = parentBackgroundObject.sizeDelta;
        parentSize.x = preferredWidth + 70f;
        parentBackgroundObject.sizeDelta = parentSize;
    }

    /// <summary>
    /// Opens the instruction overlay showing only the given mode's instructions.
    /// </summary>
    public void SetInstructionPanel(int gamemodeNum)
    {
        InstructionPanelGroupObj.SetActive(true);
        SetScrollerAndObjectInstructions(InstructionParent, gamemodeNum);
    }

    /// <summary>
    /// The scroll view's content is pointed at the chosen mode's child, so scrolling moves that
    /// page. The scrollbar is set to 1, which is the top for a bottom-to-top vertical scrollbar.
    /// The index must be within InstructionChildObjs.
    /// </summary>
    void SetScrollerAndObjectInstructions(ScrollRect scrollObj, int gamemodeNumm)
    {
        for (int i=0;i < InstructionChildObjs.Length;  i++)
        {
            InstructionChildObjs[i].SetActive(false);
        }
        InstructionChildObjs[gamemodeNumm].SetActive(true);
        scrollObj.content = InstructionChildObjs[gamemodeNumm].GetComponent<RectTransform>();
        scrollObj.verticalScrollbar.value = 1;
    }

    /// <summary>
    /// The achievement screen uses the white logo with the mode name and no subtitle.
    /// </summary>
    public void SetAcheivementPanel()
    {
        veryBackgroundManager.SetTopbar(veryBackgroundManager.whiteLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], "");
        SetPanel(achievementPanel);
    }


    /// <summary>
    /// Every screen change runs through here. It turns off all top-level screens and every per-mode
    /// settings, gameplay and result sub-panel, then turns on only the requested panel. Callers
    /// that need a mode sub-panel turn it on afterwards.
    /// </summary>
    void SetPanel(GameObject panel)
    {
        mainMenuPanel.SetActive(false);

        gameSettingsPanel.SetActive(false);
        for (int i = 0; i < selectedGameSettingsPanel.Length; i++)
        {
            selectedGameSettingsPanel[i].SetActive(false);
        }

        concentrationPanel.SetActive(false);

        gameplayPanel.SetActive(false);
        for (int i = 0; i < gameplayModePanels.Length; i++)
        {
            gameplayModePanels[i].SetActive(false);
        }

        resultPanel.SetActive(false);
        achievementPanel.SetActive(false);

        for (int i = 0; i < gameplayModePanels.Length; i++)
        {
            resultModePanels[i].SetActive(false);
        }



        panel.SetActive(true);
    }


    /// <summary>
    /// Gives the object focus through the button manager, so keyboard navigation starts from it on
    /// the settings screen.
    /// </summary>
    public void SetSelectedButtonForModeSettings(GameObject selectedObject)
    {
        buttonManager.SetSelectedButton(selectedObject);
    }

    /// <summary>
    /// Shows only the icon at selectedGameModeNumber, so it must run after that field is updated.
    /// </summary>
    void SetGameModeIconOnSettings()
    {
        for (int i = 0; i < selectedGameModeImage.Length; i++)
        {
            selectedGameModeImage[i].SetActive(false);
        }

        selectedGameModeImage[selectedGameModeNumber].SetActive(true);
    }


    /// <summary>
    /// Opens settings for a mode. It closes any instruction overlay, focuses the mode's first
    /// dropdown and records the mode index that later screens use. The top bar reads
    /// buttonManager.SelectedGameMode, while everything after it uses the parameter.
    /// </summary>
    public void SetGameSettingPanel(int selectedGameMode)
    {
        InstructionPanelGroupObj.SetActive(false);

        veryBackgroundManager.SetTopbar(veryBackgroundManager.whiteLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], languageManager.dropDownLocalizations[languageManager.SelectedLanguage].settingsText);

        SetPanel(gameSettingsPanel);
        switch (selectedGameMode)
        {
            case 0:
                SetSelectedButtonForModeSettings(mentalAdditionLogic._answerTypeDD.GetComponentInChildren<TMP_Dropdown>().gameObject);
                break;
            case 1:
                SetSelectedButtonForModeSettings(mentalMultiplicationLogic._answerTypeDD.GetComponentInChildren<TMP_Dropdown>().gameObject);
                break;
            case 2:
                SetSelectedButtonForModeSettings(mentalDivisionLogic._answerTypeDD.GetComponentInChildren<TMP_Dropdown>().gameObject);
                break;
            case 3:
                SetSelectedButtonForModeSettings(mentalCalendarLogic._abbreviationDaysDD.GetComponentInChildren<TMP_Dropdown>().gameObject);
                break;
            case 5:
                SetSelectedButtonForModeSettings(mentalSquareRootLogic._answerTypeDD.GetComponentInChildren<TMP_Dropdown>().gameObject);
                break;
            case 6:
                SetSelectedButtonForModeSettings(flashAnzanLogic._beepAudioSettingsDD.GetComponentInChildren<TMP_Dropdown>().gameObject);
                break;
        }

        // Set here before the icon, name and settings sub-panel lookups below, all of which index
        // by it.
        selectedGameModeNumber = selectedGameMode;
        SetGameModeIconOnSettings();
        // Only the calendar shifts to the next name index in big-calendar mode. For example, 3
        // becomes 4; other modes keep their own index.
        gameModeName = languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[selectedGameModeNumber == 3 && mentalCalendarLogic.buttonManager.isBigCalendarMode ? selectedGameModeNumber + 1 : selectedGameModeNumber];
        gameModeNameText.text = gameModeName;
        selectedGameSettingsPanel[selectedGameModeNumber].SetActive(true);
    }

    /// <summary>
    /// Runs when the concentration countdown finishes. It marks gameplay as started and shows the
    /// mode's gameplay sub-panel with the name saved from settings. It also positions the
    /// stopwatch, which sits elsewhere for the calendar, and runs the calendar or Flash Anzan
    /// screen setup.
    /// </summary>
    void SetGameplayPanel()
    {
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], languageManager.dropDownLocalizations[languageManager.SelectedLanguage].competitionText);

        isInGameplay = true;
        // Resetting here starts the confirmation cooldown, so setConfirmationPanel cannot open the
        // panel during the first confirmationTimerDelay seconds of play.
        ResetConfirmationPanel();
        SetPanel(gameplayPanel);
        gameplayModePanels[selectedGameModeNumber].SetActive(true);
        selectedGameModeName.text = gameModeName;

        //Adjusting Stopwatch between modes
        if (selectedGameModeNumber == 3)
        {
            TimerObject.anchoredPosition = CalendarPos.anchoredPosition;
            mentalCalendarLogic.SetupGameScreen();
        }
        else
        {
            TimerObject.anchoredPosition = NormalPos.anchoredPosition;
        }

        if (selectedGameModeNumber == 6)
        {
            flashAnzanLogic.SetupGameScreen();
        }
    }

    /// <summary>
    /// Stores the countdown length that EnableConcentrationPanel uses next time it is called.
    /// </summary>
    public void SetConcentrationTime(int time)
    {
        savedConcentrationTime = time;
    }

    /// <summary>
    /// Shows the concentration screen and starts its countdown. When the countdown finishes, the
    /// gameplay panel opens.
    /// </summary>
    public void EnableConcentrationPanel()
    {
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].gameModeNames[buttonManager.isBigCalendarMode ? buttonManager.SelectedGameMode + 1 : buttonManager.SelectedGameMode], languageManager.dropDownLocalizations[languageManager.SelectedLanguage].concentrationText);

        SetPanel(concentrationPanel);
        StartConcentrationTimer(savedConcentrationTime);
    }

    /// <summary>
    /// Stops any running countdown before starting a new one, so only one coroutine drives the
    /// timer text and image.
    /// </summary>
    public void StartConcentrationTimer(int seconds)
    {
        remainingConcentrationTime = seconds;


        if (updateConcentrationTimerCoroutine != null)
        {
            StopCoroutine(updateConcentrationTimerCoroutine);
        }

        updateConcentrationTimerCoroutine = StartCoroutine(UpdateTimer());
    }

    /// <summary>
    /// Counts frame time over remainingConcentrationTime + 1 seconds, emptying the fill image
    /// linearly. With 3, it runs about 4 s and shows 4, 3, 2 and 1, then 0 in the final second.
    /// Because it uses Time.deltaTime, it follows Time.timeScale.
    /// </summary>
    IEnumerator UpdateTimer()
    {
        ConcentrationTimerImage.fillAmount = 1f;

        int roundUpValueForRemainTime = (remainingConcentrationTime + 1);

        float totalSeconds = roundUpValueForRemainTime;

        float elapsedTime = 0;

        while (elapsedTime < roundUpValueForRemainTime)
        {
            float fillAmount = (1 - elapsedTime / roundUpValueForRemainTime);

            int displayTime = (int)(totalSeconds - elapsedTime);

            // The displayed value is truncated to whole seconds and never shown below zero.
            ConcentrationTimerText.text = displayTime > 0 ? displayTime.ToString() : "0";

            ConcentrationTimerImage.fillAmount = fillAmount;

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        ConcentrationTimerText.text = "0";
        ConcentrationTimerImage.fillAmount = 0f;

        OnConcentrationTimerEnd();
    }

    void OnConcentrationTimerEnd()
    {
        SetGameplayPanel();
    }

    /// <summary>
    /// Sets up the game clock. Counting up starts at zero and counting down starts at maxTime. The
    /// clock's parent object is shown only when timerEnable is true, and any earlier clock
    /// coroutine is stopped first.
    /// </summary>
    public void StartGameTimer(int maxTime, bool timerEnable, bool isHavingTimeLimit, bool isInAssending)
    {
        maxGameTime = maxTime;

        VisualGameplayTimer = isInAssending ? 0 : maxTime;

        gameTimer.gameObject.transform.parent.gameObject.SetActive(timerEnable);

        if (updateTimerCoroutine != null)
        {
            StopCoroutine(updateTimerCoroutine);
        }

        updateTimerCoroutine = StartCoroutine(UpdateTimer(isHavingTimeLimit, isInAssending));
    }

    /// <summary>
    /// Measures wall-clock time with DateTime.Now, so Time.timeScale does not affect it. With a
    /// limit, it runs until the count-up reaches maxGameTime or the count-down reaches zero.
    /// Without one, it runs while isInGameplay holds, then calls the result path.
    /// </summary>
    IEnumerator UpdateTimer(bool isHavingTimeLimit, bool isInAssending)
    {
        DateTime startTime = DateTime.Now;

        while (isHavingTimeLimit ? isInAssending ? VisualGameplayTimer < maxGameTime : (VisualGameplayTimer > 0) : isInGameplay)
        {

            double elapsedSeconds = (DateTime.Now - startTime).TotalSeconds;

            if (isInAssending)
            {
                // Elapsed seconds are shown as mm:ss with truncation. For example, 75.8 s shows
                // "01:15".
                VisualGameplayTimer = (float)elapsedSeconds;

                int minutesAsc = (int)(elapsedSeconds / 60);
                int secondsAsc = (int)(elapsedSeconds % 60);

                gameTimer.text = $"{minutesAsc:00}:{secondsAsc:00}";

            }
            else
            {
                // Seconds left are the limit minus the elapsed time. For example, 120 s with 45.3
                // elapsed leaves 74.7, shown as "01:14".
                VisualGameplayTimer = maxGameTime - (float)elapsedSeconds;

                double remainingSeconds = maxGameTime - elapsedSeconds;

                int minutesDes = (int)(remainingSeconds / 60);
                int secondsDes = (int)(remainingSeconds % 60);

                gameTimer.text = $"{minutesDes:00}:{secondsDes:00}";
            }

            yield return null;
        }

        OnGameTimerEnd();
    }

    /// <summary>
    /// Reached only when the clock loop ends by itself. SetResultPanel stops this coroutine when a
    /// round ends another way, so this call does not run then.
    /// </summary>
    void OnGameTimerEnd()
    {
        SetResultPanel();
    }

    #region SPECIAL_ACCESS_FUNCTIONS
    /// <summary>
    /// Opens the password prompt and gives the input field focus.
    /// </summary>
    public void OnDateBtn()
    {
        SpecialAccessCanvas.SetActive(true);
        buttonManager.SetSelectedButton(PasswordField.gameObject);
    }

    /// <summary>
    /// The typed text must match the serialized passkey exactly. A mismatch does nothing and leaves
    /// the prompt open.
    /// </summary>
    public void OnLoginForSpecialAccess()
    {
        if (PasswordField.text == SPECIAL_ACCESS_PASSKEY)
        {
            LoginNow();
        }
    }

    /// <summary>
    /// Unlocks the calendar button, hides the button blocking it, and closes the prompt.
    /// </summary>
    void LoginNow()
    {
        print("Successful Login");

        SpecialMentalCalendarBtn.interactable = true;

        BlockButton.gameObject.SetActive(false);

        OnCloseSpecialAccessLogin();
    }

    void OnCloseSpecialAccessLogin()
    {
        SpecialAccessCanvas.SetActive(false);
    }
    #endregion

    #region DOUBLE_PRESS_EXPLOIT_PATCH

    /// <summary>
    /// Input.GetKeyDown is true only in the frame the key went down. After 0.15 s, this therefore
    /// records a second press only if Enter goes down again in the frame the wait ends.
    /// </summary>
    IEnumerator EndWaitingForDoublePress()
    {
        yield return new WaitForSeconds(0.15f);

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            pressedTwice = true;
        }
    }
    #endregion
}
