// Scene 1, the app, built in code as a designer would lay it out in the editor: the managers, the
// top bar, the splash, the main menu and the shared screens. Each drill's own screens are laid out
// by its part of this class (AppScene.Addition.cs and the others).
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using static Designer;

public partial class AppScene
{
    /// <summary>
    /// Index order matters. Index i is the number passed to OnLangButtonCick, the locale position
    /// set in Register and the file prefix read in BuildLanguage, so entry 1 loads "1-French.json".
    /// </summary>
    public static readonly string[] Languages = { "English", "French", "German", "Spanish", "Italian", "Chinese" };
    public static readonly string[] MenuModes = { "Addition", "Multiplication", "Division", "Calendar", "BigCalendar", "SquareRoot", "FlashAnzan" };
    /// <summary>
    /// Sizes every per-mode array and bounds every per-mode loop. MenuModes and Instructions must
    /// each hold at least this many entries, or the loops that index them by it throw
    /// IndexOutOfRangeException.
    /// </summary>
    public const int ModeCount = 7;

    UIPanelManager ui;
    ButtonManager buttons;
    LanguageManager language;
    GameObject settingsScreen, gameplayScreen, resultScreen;
    Button finishButton;
    /// <summary>
    /// Filled by Mode for modes 0 to 3, 5 and 6. BuildModeObjects fills slot 4 with the same object
    /// as slot 3, so every slot is non-null before BuildSettings reads them.
    /// </summary>
    readonly GameObject[] settingsRows = new GameObject[ModeCount];
    readonly GameObject[] settingsPanels = new GameObject[ModeCount];
    readonly GameObject[] gameplayPanels = new GameObject[ModeCount];
    readonly GameObject[] resultPanels = new GameObject[ModeCount];

    MentalAdditionLogic addition;
    MentalMultiplicationLogic multiplication;
    MentalDivisionLogic division;
    MentalCalendarLogic calendar;
    MentalSquareRootLogic squareRoot;
    FlashAnzanLogic flashAnzan;

    /// <summary>
    /// Indexed by mode number, like MenuModes. Entry 4 gets its own page even though BigCalendar
    /// shares the calendar's logic and rows.
    /// </summary>
    static readonly string[] Instructions =
    {
        "Add the ten numbers of each question and type the sum, digit by digit. Enter moves to the next question.",
        "Multiply the two numbers of each question and type the product. Use the check boxes and radio buttons to keep your place.",
        "Divide the first number by the second and type the quotient to five decimal places, or the whole quotient in direct division.",
        "Find the day of the week of each date and answer with a day button or its number key.",
        "Find the day of the week of each of the 200 dates and answer with a day button or its number key.",
        "Type the square root of each six-digit number to five decimal places.",
        "Watch the numbers flash one by one, then type their sum and press Enter."
    };

    /// <summary>
    /// Stores builders rather than built scenes. Each time the entry for scene 1 is run, a new
    /// AppScene is constructed and built, so fields such as ui and the panel arrays never carry
    /// over from an earlier build.
    /// </summary>
    public static void Register(string server)
    {
        LocalizationSettings.AvailableLocales.Locales = Languages.Select(l => new Locale(l)).ToList();
        UnityEngine.SceneManagement.SceneManager.scenes[0] = () => SignInScene.Build(server);
        UnityEngine.SceneManagement.SceneManager.scenes[1] = () => new AppScene().Build(server);
    }

    void Build(string server)
    {
        // Both collections outlive one build. buttonLabels gathers labels through the whole build
        // and is read only at the end by BuildLanguage. Host.covered is static, so entries from an
        // earlier build would otherwise stay.
        buttonLabels.Clear();
        Host.covered.Clear();
        var gameSettings = Make<GameSettingsManager>("GameSettingsManager");
        language = Make<LanguageManager>("LanguageManager");
        var topBar = BuildTopBar();
        var eventSystem = Make<EventSystem>("EventSystem");
        // The ButtonManager lives on the EventSystem's object. It is created before ui, so the two
        // are wired to each other only once both exist.
        buttons = eventSystem.gameObject.AddComponent<ButtonManager>();
        Set(buttons, "eventSystem", eventSystem);
        ui = Make<UIPanelManager>("UIPanelManager");
        Set(buttons, "uIPanelManager", ui);
        Set(ui, "buttonManager", buttons);
        ui.languageManager = language;
        ui.veryBackgroundManager = topBar;
        ui.gameSettingsManager = gameSettings;
        // The splash writes into ui, so it must come after UIPanelManager is made.
        BuildSplash();

        // Root of every shared screen and drill object. Each Build step below parents its screen
        // here.
        var background = Obj("Background");
        Set(ui, "superBGPanel", background);
        ui.MainMenuCanvasAnim = background.AddComponent<Animator>();
        // Must run before BuildSettings, which reads settingsRows, and before the drill parts,
        // which use the logic fields it sets.
        BuildModeObjects(background);
        BuildMainMenu(background, server);
        BuildSettings(background);
        BuildConcentration(background);
        BuildGameplay(background);
        BuildResults(background);
        BuildAchievement(background);
        BuildSpecialAccess(background);

        // The drill parts run after the shared screens because they fill the per-mode panels
        // (settings, gameplay, result) made above.
        BuildAddition();
        BuildMultiplication();
        BuildDivision();
        BuildCalendar();
        BuildSquareRoot();
        BuildFlashAnzan();
        // Runs last because it hands over buttonLabels and finds the settings heading. Labels
        // created after this call would not follow the language.
        BuildLanguage();
    }

    /// <summary>
    /// C# removes a partial void method that no part implements, together with every call to it. So
    /// Build runs whichever drill parts are present and skips the rest.
    /// </summary>
    partial void BuildAddition();
    partial void BuildMultiplication();
    partial void BuildDivision();
    partial void BuildCalendar();
    partial void BuildSquareRoot();
    partial void BuildFlashAnzan();

    VeryBackgroundManager BuildTopBar()
    {
        // The logo, title and subtitle become the bar's children 0, 1 and 2 in that order.
        // BuildLanguage reads the title and subtitle back by those indexes.
        var bar = Make<VeryBackgroundManager>("TopBar");
        bar.BlueLogo = Art("BlueLogo");
        bar.whiteLogo = Art("WhiteLogo");
        Set(bar, "topbarLogo", Image("TopBarLogo", bar.gameObject));
        Set(bar, "topbarTitle", Text("TopBarTitle", bar.gameObject));
        Set(bar, "topbarSubtitle", Text("TopBarSubtitle", bar.gameObject));
        return bar;
    }

    void BuildSplash()
    {
        var splash = Obj("Splash");
        Set(ui, "splashScreenBackground", Image("SplashBackground", splash, "SplashBackground"));
        var logo = Image("SplashText", splash, "SplashTitle");
        logo.gameObject.AddComponent<Animator>();
        Set(ui, "splashScreenText", logo);
        Set(ui, "fadingSpeed", 1f);
        Set(ui, "maxSplashScreenTime", 2f);
    }

    /// <summary>The six drills; each keeps its settings rows, which only the settings screen shows.</summary>
    void BuildModeObjects(GameObject background)
    {
        // The second argument is the mode number, the same index as in MenuModes. It picks the
        // settingsRows slot.
        addition = Mode<MentalAdditionLogic>(background, 0);
        multiplication = Mode<MentalMultiplicationLogic>(background, 1);
        division = Mode<MentalDivisionLogic>(background, 2);
        calendar = Mode<MentalCalendarLogic>(background, 3);
        // BigCalendar, mode 4, has no logic object of its own. It reuses the calendar's rows, so
        // its settings screen shows the calendar's controls.
        settingsRows[4] = settingsRows[3];
        squareRoot = Mode<MentalSquareRootLogic>(background, 5);
        flashAnzan = Mode<FlashAnzanLogic>(background, 6);
        ui.mentalAdditionLogic = addition;
        ui.mentalMultiplicationLogic = multiplication;
        ui.mentalDivisionLogic = division;
        ui.mentalCalendarLogic = calendar;
        ui.mentalSquareRootLogic = squareRoot;
        ui.flashAnzanLogic = flashAnzan;
    }

    /// <summary>
    /// Makes the drill's logic object under the background, named after its type, and gives it the
    /// three shared managers. For that reason ui, buttons and language must already be set.
    /// </summary>
    T Mode<T>(GameObject background, int mode) where T : MonoBehaviour
    {
        var logic = Make<T>(typeof(T).Name, background, false);
        Set(logic, "uIPanelManager", ui);
        Set(logic, "buttonManager", buttons);
        Set(logic, "languageManager", language);
        // The rows hang under the logic object rather than under the settings screen. That is why
        // BuildSettings registers them in Host.covered, tying their visibility to that screen.
        settingsRows[mode] = Obj("SettingsRows", logic.gameObject);
        return logic;
    }

    void BuildMainMenu(GameObject background, string server)
    {
        var menu = Obj("MainMenu", background);
        Set(ui, "mainMenuPanel", menu);
        for (int i = 0; i < ModeCount; i++)
        {
            // A copy per pass is needed because the lambda captures the variable. Capturing i of a
            // for loop directly would leave every button calling with 7, its final value.
            int mode = i;
            Button(MenuModes[i], menu, () => buttons.OnGameModeBtnClicked(mode), MenuModes[i]);
        }
        // Relies on the seven mode buttons being the menu's first children, in MenuModes order, so
        // child 4 is BigCalendar. Any child added to the menu before that loop would shift the
        // index. That button starts locked.
        var special = menu.transform.GetChild(4).GetComponent<Button>();
        special.interactable = false;
        Set(ui, "SpecialMentalCalendarBtn", special);
        Set(ui, "BlockButton", Button("BlockButton", menu));
        Button("DateButton", menu, ui.OnDateBtn, "Date");
        for (int i = 0; i < Languages.Length; i++)
        {
            // Same per-pass copy as above. Index i is the Languages position the language manager
            // receives.
            int index = i;
            Button(Languages[i], menu, () => language.OnLangButtonCick(index), Languages[i]);
        }

        // The sign-out block gets its own LoginScript with its own fields and the same server
        // address the sign-in scene uses. Its Logout button calls that script.
        var signOut = Obj("SignOut", menu);
        var login = signOut.AddComponent<LoginScript>();
        var fields = Obj("SignOutFields", signOut, false);
        Set(login, "userName", Input("SignOutUserName", fields));
        Set(login, "password", Input("SignOutPassword", fields));
        Set(login, "errorPanel", Obj("SignOutError", signOut, false));
        Set(login, "errorText", Text("SignOutErrorText", signOut));
        Set(login, "LoginSuccessPanel", Obj("SignOutSuccess", signOut, false));
        Set(login, "LoginFailedPanel", Obj("SignOutFailed", signOut, false));
        SignInScene.SetServer(login, server);
        Button("Logout", signOut, login.LogoutButton, "Logout");
    }

    void BuildSettings(GameObject background)
    {
        settingsScreen = Obj("Settings", background);
        Set(ui, "gameSettingsPanel", settingsScreen);
        // The heading is the first text made under the settings screen. That makes it the one
        // BuildLanguage finds with GetComponentInChildren, so it must stay first.
        var heading = Text("GameModeName", settingsScreen);
        Set(ui, "gameModeNameText", heading);
        // Seven icon objects, indexed by mode number, one per mode.
        ui.selectedGameModeImage = Enumerable.Range(0, ModeCount).Select(i => Image("ModeIcon" + i, settingsScreen, "ModeIcon" + i).gameObject).ToArray();
        for (int i = 0; i < ModeCount; i++)
        {
            int mode = i;
            settingsPanels[i] = Obj("Settings" + i, settingsScreen);
            Button("Instructions", settingsPanels[i], () => ui.SetInstructionPanel(mode), "Instructions");
            // For mode 4 this writes the same key as mode 3, with the same screen, so the
            // dictionary ends with six entries.
            Host.covered[settingsRows[i]] = settingsScreen;
        }
        Set(ui, "selectedGameSettingsPanel", settingsPanels);
        Button("Start", settingsScreen, ui.EnableConcentrationPanel, "Start");
        Button("Back", settingsScreen, ui.SetMainMenu, "Back");

        // Instruction pages sit inside a scroll view, one per mode in mode order. Their array is
        // handed to ui as InstructionChildObjs.
        var group = Obj("InstructionGroup", settingsScreen, false);
        Set(ui, "InstructionPanelGroupObj", group);
        var scroll = Make<ScrollRect>("InstructionScroll", group);
        scroll.verticalScrollbar = Make<Scrollbar>("InstructionScrollbar", group);
        Set(ui, "InstructionParent", scroll);
        var pages = new GameObject[ModeCount];
        for (int i = 0; i < ModeCount; i++)
        {
            int mode = i;
            pages[i] = Obj("Instruction" + i, scroll.gameObject);
            Text("InstructionText", pages[i], Instructions[i]);
            // Back from a page returns to that mode's settings panel. Page 4, BigCalendar, returns
            // to panel 3, since mode 4 has no rows of its own.
            Button("InstructionBack", pages[i], () => ui.SetGameSettingPanel(mode == 4 ? 3 : mode), "Back");
        }
        Set(ui, "InstructionChildObjs", pages);
    }

    void BuildConcentration(GameObject background)
    {
        var panel = Obj("Concentration", background, false);
        Set(ui, "concentrationPanel", panel);
        Set(ui, "ConcentrationTimerText", Text("ConcentrationTimer", panel));
        Set(ui, "ConcentrationTimerImage", Image("ConcentrationFill", panel, "ConcentrationFill"));
    }

    void BuildGameplay(GameObject background)
    {
        gameplayScreen = Obj("Gameplay", background, false);
        Set(ui, "gameplayPanel", gameplayScreen);
        Set(ui, "selectedGameModeName", Text("ModeName", gameplayScreen));
        var timerBox = Obj("TimerBox", gameplayScreen);
        Set(ui, "gameTimer", Text("GameTimer", timerBox));
        Set(ui, "TimerObject", (RectTransform)timerBox.transform);
        // Two markers only hold positions for the timer. The calendar one sits 760 right of centre
        // and the normal one at centre, both 470 up.
        var calendarPosition = (RectTransform)Obj("CalendarTimerPosition", gameplayScreen, false).transform;
        calendarPosition.anchoredPosition = new Vector2(760, 470);
        var normalPosition = (RectTransform)Obj("NormalTimerPosition", gameplayScreen, false).transform;
        normalPosition.anchoredPosition = new Vector2(0, 470);
        Set(ui, "CalendarPos", calendarPosition);
        Set(ui, "NormalPos", normalPosition);
        // One gameplay panel per mode, indexed by mode number. The drill parts fill them.
        for (int i = 0; i < ModeCount; i++) gameplayPanels[i] = Obj("Gameplay" + i, gameplayScreen, false);
        Set(ui, "gameplayModePanels", gameplayPanels);
        ui.invisibleButton = Button("InvisibleButton", gameplayScreen);
        // Finish does not submit. It opens the confirmation with false, and only its Yes button
        // calls OnSumbitBtnClicked.
        finishButton = Button("Finish", gameplayScreen, () => ui.setConfirmationPanel(false), "Finish");

        var confirmation = Obj("Confirmation", gameplayScreen, false);
        Set(ui, "confirmationPanel", confirmation);
        Text("ConfirmationText", confirmation, "Submit your answers?");
        buttons.YesBtn = Button("Yes", confirmation, buttons.OnSumbitBtnClicked, "Yes");
        Button("No", confirmation, ui.ResetConfirmationPanel, "No");
        ui.confirmationTimerDelay = 2f;
    }

    void BuildResults(GameObject background)
    {
        resultScreen = Obj("Results", background, false);
        Set(ui, "resultPanel", resultScreen);
        // Three parallel arrays indexed by mode. Entry i holds the texts inside result panel i.
        var score = new TextMeshProUGUI[ModeCount];
        var total = new TextMeshProUGUI[ModeCount];
        var used = new TextMeshProUGUI[ModeCount];
        for (int i = 0; i < ModeCount; i++)
        {
            resultPanels[i] = Obj("Result" + i, resultScreen, false);
            score[i] = Text("Score", Obj("ScoreBox", resultPanels[i]));
            total[i] = Text("TotalTime", Obj("TotalTimeBox", resultPanels[i]));
            used[i] = Text("UsedTime", Obj("UsedTimeBox", resultPanels[i]));
            // The value text is a child of the used-time text object, not a sibling.
            Text("UsedTimeValue", used[i].gameObject);
            Button("Achievements", resultPanels[i], ui.SetAcheivementPanel, "Achievements");
        }
        Set(ui, "resultModePanels", resultPanels);
        Set(ui, "scoreText", score);
        Set(ui, "totalTimeText", total);
        Set(ui, "usedTimeText", used);
    }

    void BuildAchievement(GameObject background)
    {
        var panel = Obj("Achievement", background, false);
        Set(ui, "achievementPanel", panel);
        Set(ui, "rightAnsText", Text("RightAnswers", panel));
        Set(ui, "timeTakenText", Text("TimeTaken", panel));
        Set(ui, "wrongAnsText", Text("WrongAnswers", panel));
        Button("Home", panel, ui.SetMainMenu, "Home");
    }

    void BuildSpecialAccess(GameObject background)
    {
        var canvas = Obj("SpecialAccess", background, false);
        Set(ui, "SpecialAccessCanvas", canvas);
        Text("SpecialAccessTitle", canvas, "Passkey");
        Set(ui, "PasswordField", Input("Passkey", canvas));
        Set(ui, "LoginBtn", Button("Unlock", canvas, ui.OnLoginForSpecialAccess, "Unlock"));
    }

    /// <summary>The language assets (data in src/Languages) and the texts whose fonts follow the language.</summary>
    void BuildLanguage()
    {
        Set(language, "veryBackgroundManager", ui.veryBackgroundManager);
        // Files are read from a Languages folder beside the running program, named index-language,
        // for example "0-English.json". A missing file makes File.ReadAllText throw, and the build
        // stops there.
        var folder = Path.Combine(System.AppContext.BaseDirectory, "Languages");
        language.dropDownLocalizations = Languages.Select((l, i) =>
        {
            var asset = ScriptableObject.CreateInstance<DropDownLocalization>();
            asset.name = l;
            // FromJsonOverwrite fills the asset's fields whose names match JSON keys. Fields with
            // no key keep their defaults.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(folder, $"{i}-{l}.json")), asset);
            return asset;
        }).ToArray();
        var bar = ui.veryBackgroundManager.transform;
        // Child 1 of the top bar is TopBarTitle and child 2 is TopBarSubtitle, per BuildTopBar's
        // order. The second heading is the settings screen's first text, GameModeName.
        Set(language, "headingsText", new[] { bar.GetChild(1).GetComponent<TextMeshProUGUI>(), settingsScreen.GetComponentInChildren<TextMeshProUGUI>(true) });
        Set(language, "subHeadingText", new[] { bar.GetChild(2).GetComponent<TextMeshProUGUI>() });
        // A snapshot of the labels gathered so far. This is why BuildLanguage must follow every
        // Button call, including those in the drill parts.
        Set(language, "buttonText", buttonLabels.ToArray());
        Set(language, "poppingRegular", new TMP_FontAsset("PoppinsRegular"));
        Set(language, "poppingMedium", new TMP_FontAsset("PoppinsMedium"));
        Set(language, "poppingBold", new TMP_FontAsset("PoppinsBold"));
        Set(language, "ChieneseFont", new TMP_FontAsset("ChineseFont"));
    }
}
