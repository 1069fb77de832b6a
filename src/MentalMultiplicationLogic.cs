/*
 * Runs a multiplication practice game in Unity, in two modes. The normal mode has a set of problem
 * buttons, one answer box per digit and a tick for each finished problem; the heavy mode has a
 * single very large problem. Settings come from PlayerPrefs through dropdowns, and every change
 * re-derives the mode fields in SetModeSettings. A round starts with StartGameTimer or
 * StartHeavyGameTimer, and SetAllNumbersOnManager copies in the factors and answers. Picking a
 * problem goes through SetAnswerSumBoxOnClick, and each keystroke goes through
 * _OnInputFieldChange, which records digits into totalAns and userGivenAnswers. Update drives
 * keyboard navigation, and the CheckForAnswerChange coroutine keeps completedQuestions and the
 * problem sprites in step.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// One component holds both modes; isHeavyGame, derived from the question size, decides which UI
/// groups are visible and which input arrays the keyboard code targets.
/// </summary>
public class MentalMultiplicationLogic : MonoBehaviour
{
    [SerializeField]
    private UIPanelManager uIPanelManager;
    [SerializeField]
    private ButtonManager buttonManager;
    [SerializeField]
    private LanguageManager languageManager;
    
    /// <summary>
    /// Each of these settings objects must hold a TMP_Dropdown and a TextMeshProUGUI header among
    /// its children, because SetOptionsView and SetCheckBoxViews look both up with
    /// GetComponentInChildren.
    /// </summary>
    [BoxGroup("GameSetting Objects")]
    [SerializeField]
    public GameObject _answerTypeDD;
    [BoxGroup("GameSetting Objects")]
    [SerializeField]
    private GameObject _questionTypeDD;
    [BoxGroup("GameSetting Objects")]
    [SerializeField]
    private GameObject _questionFormatDD;    
    [BoxGroup("GameSetting Objects")]
    [SerializeField]
    private GameObject _timerDD;
    [BoxGroup("GameSetting Objects")]
    [SerializeField]
    private GameObject _concentrationDD;
    [BoxGroup("Game Mode Settings")]
    [Space(10)]
    [SerializeField]
    private string AnswerTypesString;
    [BoxGroup("Game Mode Settings")]
    [Space(10)]
    [SerializeField]
    private string QuestionTypeString;
    /// <summary>
    /// Option labels for the question size. SetModeSettings parses each label's leading digits as
    /// the size: one character for indexes 0 to 6, two for index 7 and up. Labels must be ordered
    /// so this prefix is a whole number, or int.Parse throws.
    /// </summary>
    [BoxGroup("Game Mode Settings")]
    [SerializeField]
    private string[] QuestionTypes;
    [BoxGroup("Game Mode Settings")]
    [Space(10)]
    [SerializeField]
    private string QuestionFormatString;
    [BoxGroup("Game Mode Settings")]
    [Space(10)]
    [SerializeField]
    private string TimerEnableString;
    [BoxGroup("Game Mode Settings")]
    [Space(10)]
    [SerializeField]
    private string ConsentrationTimeString;
    /// <summary>
    /// Each entry must parse as an int, because the selected one is turned into
    /// selectedConcentrationTime with int.Parse.
    /// </summary>
    [BoxGroup("Game Mode Settings")]
    [SerializeField]
    private string[] ConsentrationTime;

    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField]
    public int maxTimerTime;
    [BoxGroup("Confirmed Settings")]
    [SerializeField]
    public int[] TimerSetForSmallSum;
    [BoxGroup("Confirmed Settings")]
    [SerializeField]
    public int[] TimerSetForLargeSum;
    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField]
    private bool isAnsLeftToRight;
    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField]
    public int typeOfQuestion;
    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField]
    public int formatOfQuestion;
    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField]
    public bool isTimerEnable;
    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField]
    private int selectedConcentrationTime;


    [BoxGroup("CheckBox Reference")]
    [SerializeField]
    private GameObject horizontalAnsBox;
    [BoxGroup("CheckBox Reference")]
    [SerializeField]
    private GameObject verticalAnsBox;
    [BoxGroup("CheckBox Reference")]
    [SerializeField]
    private Toggle H_questionTypeBox;
    [BoxGroup("CheckBox Reference")]
    [SerializeField]
    private Toggle V_questionTypeBox;
    
    [BoxGroup("Game Reference")]
    [SerializeField]
    private GameObject VSumBoxImageObj;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private float[] VSumBoxImageWidthPreset;
    [BoxGroup("Game Reference")]
    [ReadOnly]
    [SerializeField]
    private int currectSelectedCheckBox = -1;

    
    [BoxGroup("Game Reference")]
    [SerializeField]
    private TextMeshProUGUI[] H_NumberPlacesText;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private TextMeshProUGUI[] V_NumberPlacesText;

    [Space(10)]
    [BoxGroup("Game Reference")]
    [SerializeField]
    private GameObject EqualSignObj;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private GameObject HBlueBoxObj;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private GameObject HAnsBoxObj;
    
    [BoxGroup("Game Reference")]
    [SerializeField]
    private Toggle[] H_CheckBoxes;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private GameObject[] H_HighLightBoxes;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private Vector3[] H_Values;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private Toggle[] V_CheckBoxes;

    [BoxGroup("Game Reference")]
    [SerializeField]
    private TMP_InputField[] H_AnswerTextField;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private TMP_InputField[] V_AnswerTextField;

    [BoxGroup("Game Reference")]
    [SerializeField]
    public MultiplicationSumButtonLogic[] totalGivenSums;
    
    [BoxGroup("Game Reference")]
    [SerializeField]
    public GameObject[] Right_RadioToggle;
    [BoxGroup("Game Reference")]
    [SerializeField]
    public GameObject[] Left_RadioToggle;
    /// <summary>
    /// SwitchRadioButton cycles through these values and uses each one as an index into
    /// Right_RadioToggle, so every value must be a valid index there.
    /// </summary>
    public List<int> RightRadioNumbers;
    public List<int> LeftRadioNumbers;
    
    
    [BoxGroup("Game Reference")]
    [SerializeField]
    private float radioButtonSwitchDelayTime;
    private float timeSinceLastSwitchofRadio;

    [BoxGroup("Game Reference")]
    [ReadOnly]
    [SerializeField]
    private int currectSelectedAnsField;
    [BoxGroup("Game Reference")]
    [SerializeField]
    private float checkBoxSwitchDelayTime;
    private float timeSinceLastSwitch;

    [BoxGroup("Game Reference")]
    [ReadOnly]
    [SerializeField]
    public int totalCorrectMulAns;
    [BoxGroup("Game Reference")]
    [ReadOnly]
    [SerializeField]
    public int totalWrongMulAns;
    [BoxGroup("Game Reference")]
    [SerializeField]
    public TextMeshProUGUI HselectedSumText;
    [BoxGroup("Game Reference")]
    [SerializeField]
    public TextMeshProUGUI VselectedSumText;

    [BoxGroup("Confirmed Variables")]
    [ReadOnly]
    [SerializeField]
    public int selectedSum;
    [BoxGroup("Confirmed Variables")]
    [ReadOnly]
    [SerializeField]
    public BigInteger[] correctAnswers;
    [BoxGroup("Confirmed Variables")]
    [ReadOnly]
    [SerializeField]
    public BigInteger[] userGivenAnswers;
    
    [SerializeField]
    private List<int> completedQuestions = new List<int>();



    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private GameObject smallSumGroup;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private GameObject hugeSumGroup;

    [Space(10)]
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private GameObject smallResultGroup;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private GameObject hugeResultGroup;

    [Space(20)]
    [BoxGroup("HeavySum Reference")]
    [ReadOnly]
    [SerializeField]
    public bool isHeavyGame;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    public GameObject HeavyBlueSumBoxObj;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    public Vector2[] HeavyBlueSumBoxValues;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private MultiplicationHeavySumButtonLogic givenHeavySum;

    [BoxGroup("Confirmed Variables")]
    [SerializeField]
    public AnsDigitsMul totalHeavyAns;


    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private TextMeshProUGUI[] Heavy_NumberPlacesText;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private Toggle[] Heavy_CheckBoxes;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    private TMP_InputField[] Heavy_AnswerTextField;
    [BoxGroup("HeavySum Reference")]
    [ReadOnly]
    [SerializeField]
    public BigInteger userGivenHeavyAns;
    [BoxGroup("HeavySum Reference")]
    [ReadOnly]
    [SerializeField]
    public BigInteger correctHeavyAns;
    
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    public int correctAnsDigitScore;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    public GameObject correctAnsImage;
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    public GameObject wrongAnsImage;
    [BoxGroup("Confirmed Variables")]
    [ReadOnly]
    [SerializeField]
    public SingleSumMul[] allSumNumbers = new SingleSumMul[10];
    [BoxGroup("HeavySum Reference")]
    [SerializeField]
    public string[] allSumHeavyNumbers = new string[2];
    [BoxGroup("Confirmed Variables")]
    [ReadOnly]
    [SerializeField]
    public AnsDigitsMul[] totalAns = new AnsDigitsMul[10];




    [BoxGroup("Groups")]
    [SerializeField]
    public GridLayoutGroup gridLayoutOfSums;
    [BoxGroup("Groups")]
    [SerializeField]
    public Vector2[] gridLayoutSizesPreset;
    [BoxGroup("Groups")]
    [SerializeField]
    public Transform HorizontalQuestionNumberTransfrom;
    [BoxGroup("Groups")]
    [SerializeField]
    public Vector2[] QuestionNumberPosPreset;
    /// <summary>
    /// How far Enter has pushed forward through the problems. Once it reaches the problem count
    /// minus one, Update sets reachedEnd and Enter switches to skipping completed problems.
    /// </summary>
    private int questionsCompleted;



    private bool firstEntered;
    /// <summary>
    /// Becomes true the first frame gameplay runs, or on any input to a problem other than the
    /// first. Until then, input to problem 0 does not mark it attempted, and revisiting a full
    /// problem does not re-add it to completedQuestions.
    /// </summary>
    private bool once;
    /// <summary>
    /// Key-repeat state for checkbox switching. pressedButton allows one toggle; holding blocks
    /// further toggles until PressAgain re-arms pressedButton after 0.3 s.
    /// </summary>
    private bool pressedButton;
    private bool holding;
    public int RequiredAnsLength;
    /// <summary>
    /// Recomputed every gameplay frame; Enter opens the confirmation panel only while it is true.
    /// </summary>
    public bool allAnsFilled;
    private bool pressedOnce;
    private bool reachedEnd;
    
    /// <summary>
    /// Position in RightRadioNumbers. It is reset to Count, so the next SwitchRadioButton step
    /// lands on the last entry.
    /// </summary>
    public int AutoSelectedRadioButton;


    [SerializeField]
    private TMP_Text usedTime;
    [SerializeField]
    private TMP_Text maxTime;
    /// <summary>
    /// Runs each time the object is enabled, so the dropdown labels pick up the currently selected
    /// language and the answer arrays are resized to the current problem count.
    /// </summary>
    void OnEnable()
    {
        SetVariables();
    }
    /// <summary>
    /// The answer type and timer options come from the language table, while the size and
    /// concentration options come from inspector arrays. The question format is set last, because
    /// by then the earlier calls have loaded formatOfQuestion from prefs. Reallocating the two
    /// answer arrays discards any earlier values.
    /// </summary>
    void SetVariables()
    {
        int tempLangaugeSelected = languageManager.SelectedLanguage;
        
        SetOptionsView(AnswerTypesString, languageManager.dropDownLocalizations[tempLangaugeSelected].AnswerTypes, _answerTypeDD, "1_AnswerType");
        SetOptionsView(QuestionTypeString, QuestionTypes, _questionTypeDD, "1_QuestionType");
        SetOptionsView(TimerEnableString, languageManager.dropDownLocalizations[tempLangaugeSelected].TimerEnable, _timerDD, "1_TimerEnabled");
        SetOptionsView(ConsentrationTimeString, ConsentrationTime, _concentrationDD, "1_ConcentrationTime");
        SetCheckBoxViews(QuestionFormatString, _questionFormatDD, "1_QuestionFormat");
        correctAnswers = new BigInteger[totalGivenSums.Length];
        userGivenAnswers = new BigInteger[totalGivenSums.Length];
    }
    /// <summary>
    /// Rebuilds the dropdown options, then writes the saved index back into the dropdown.
    /// TMP_Dropdown only refreshes and fires its change event when the value actually changes, so
    /// the value is first set to a different index (1 when the saved one is 0, otherwise 0) and
    /// then to the saved one. The saved value is captured in tempPref first and written back in
    /// between, so a listener that stores the temporary index cannot overwrite it.
    /// </summary>
    void SetOptionsView(string textHeader, string[] dropdownOptions, GameObject parentObject, string prefName)
    {
        TMP_Dropdown dropdownObject = parentObject.GetComponentInChildren<TMP_Dropdown>();
        TextMeshProUGUI dropdownHeader = parentObject.GetComponentInChildren<TextMeshProUGUI>();


        dropdownObject.options.Clear();

        dropdownHeader.text = textHeader;
        for (int i = 0; i < dropdownOptions.Length; i++)
        {
            TMP_Dropdown.OptionData dropDownOption = new TMP_Dropdown.OptionData(dropdownOptions[i]);
            dropdownObject.options.Add(dropDownOption);
        }

        // Only re-derives the mode fields from the prefs as they stand; it writes nothing.
        GetPlayerPrefs(prefName, dropdownObject);
        int tempPref = PlayerPrefs.GetInt(prefName);
        dropdownObject.value = (PlayerPrefs.GetInt(prefName) == 0) ? 1 : 0;
        SetPlayerPrefs(prefName, tempPref);
        dropdownObject.value = PlayerPrefs.GetInt(prefName);
    }
    /// <summary>
    /// Shows the checkbox pair for formatOfQuestion as already loaded from prefs; the saved value
    /// read here is not applied.
    /// </summary>
    void SetCheckBoxViews(string textHeader, GameObject parentObject, string prefName)
    {
        TextMeshProUGUI dropdownHeader = parentObject.GetComponentInChildren<TextMeshProUGUI>();
        dropdownHeader.text = textHeader;

        int savedCheckbox = PlayerPrefs.GetInt(prefName, formatOfQuestion);
        ToggleCheckbox(formatOfQuestion);
    }
    /// <summary>
    /// 0 shows the vertical answer box and ticks the vertical toggle; 1 does the same for
    /// horizontal. Any other value leaves both as they are.
    /// </summary>
    void ToggleCheckbox(int selectedState)
    {
        switch (selectedState)
        {
            case 0:
                verticalAnsBox.gameObject.SetActive(true);
                horizontalAnsBox.gameObject.SetActive(false);
                V_questionTypeBox.isOn = true;
                H_questionTypeBox.isOn = false;
                break;
            case 1:
                verticalAnsBox.gameObject.SetActive(false);
                horizontalAnsBox.gameObject.SetActive(true);
                V_questionTypeBox.isOn = false;
                H_questionTypeBox.isOn = true;
                break;
            default:
                break;
        }

    }
    void GetPlayerPrefs(string prefName, TMP_Dropdown dropdown)
    {
        int tempValue = PlayerPrefs.GetInt(prefName, dropdown.value);
        SetModeSettings();
    }
    /// <summary>
    /// Every write re-runs SetModeSettings, so the fields always reflect the prefs immediately
    /// after a setting changes.
    /// </summary>
    void SetPlayerPrefs(string prefName, int value)
    {
        PlayerPrefs.SetInt(prefName, value);
        SetModeSettings();
    }
    /// <summary>
    /// A pref that was never saved reads as 0, which gives left-to-right answers, timer on and the
    /// first entry of each list. Example: a label at index 8 beginning with "15" takes two
    /// characters, so typeOfQuestion is 15 and heavy mode turns on; a label at index 2 beginning
    /// with "4" takes one character and gives 4.
    /// </summary>
    void SetModeSettings()
    {
        isAnsLeftToRight = (PlayerPrefs.GetInt("1_AnswerType") == 0) ? true : false;
        string questionSizeText;
        if (PlayerPrefs.GetInt("1_QuestionType") < 7)
        {
            questionSizeText = QuestionTypes[PlayerPrefs.GetInt("1_QuestionType")].Substring(0, 1);
        }
        else
        {
            questionSizeText = QuestionTypes[PlayerPrefs.GetInt("1_QuestionType")].Substring(0, 2);
        }
        
        // Throws if the prefix taken above is not a number, for example a one-digit label placed
        // at index 7 or later.
        typeOfQuestion = int.Parse(questionSizeText);

        if( typeOfQuestion > 14)
        {
            isHeavyGame = true;
        }
        else
        {
            isHeavyGame = false;
        }

        if(!isHeavyGame)
        {
            smallSumGroup.SetActive(true);
            hugeSumGroup.SetActive(false);

            smallResultGroup.SetActive(true);
            hugeResultGroup.SetActive(false);
        }
        else
        {
            smallSumGroup.SetActive(false);
            hugeSumGroup.SetActive(true);

            smallResultGroup.SetActive(false);
            hugeResultGroup.SetActive(true);
        }
        
        formatOfQuestion = PlayerPrefs.GetInt("1_QuestionFormat");
        isTimerEnable = (PlayerPrefs.GetInt("1_TimerEnabled") == 0) ? true : false;
        selectedConcentrationTime = int.Parse(ConsentrationTime[PlayerPrefs.GetInt("1_ConcentrationTime")]);
        uIPanelManager.SetConcentrationTime(selectedConcentrationTime);
    }

    //Following are called by Checkbox
    public void _OnAnswerTypeChanged(int optionIndex)
    {
        SetPlayerPrefs("1_AnswerType", optionIndex);
    }
    /// <summary>
    /// SetPlayerPrefs has already refreshed isHeavyGame, so the branch sees the new size. Heavy
    /// sizes offer only the vertical format: the horizontal toggle is hidden and the vertical one
    /// is forced on.
    /// </summary>
    public void _OnQuestionTypeChanged(int optionIndex)
    {
        SetPlayerPrefs("1_QuestionType", optionIndex);
        if (isHeavyGame)
        {
            H_questionTypeBox.gameObject.SetActive(false);
            V_questionTypeBox.gameObject.SetActive(true);
            V_questionTypeBox.isOn = true;
        }
        else
        {
            H_questionTypeBox.gameObject.SetActive(true);
            V_questionTypeBox.gameObject.SetActive(true);
        }
        
    }
    public void _OnTimerSettingChanged(int optionIndex)
    {
        SetPlayerPrefs("1_TimerEnabled", optionIndex);
    }
    public void _OnConcentrationTimerChanged(int optionIndex)
    {
        SetPlayerPrefs("1_ConcentrationTime", optionIndex);
    }
    /// <summary>
    /// SetCheckBoxViews runs before the pref is written, so it still shows the previous format.
    /// Then the pref is saved (0 when the vertical toggle is on) and the horizontal toggle is set
    /// to the opposite state.
    /// </summary>
    public void _OnVerticalQuestionFormatChanged(bool state)
    {
        SetCheckBoxViews(QuestionFormatString, _questionFormatDD, "1_QuestionFormat");
        SetPlayerPrefs("1_QuestionFormat", (state) ? 0 : 1);
        H_questionTypeBox.isOn = !state;
    }
    /// <summary>
    /// Only mirrors onto the vertical toggle; the format pref is written only through
    /// _OnVerticalQuestionFormatChanged.
    /// </summary>
    public void _OnHorizontalQuestionFormatChanged(bool state)
    {
        V_questionTypeBox.isOn = !state;
    }

    /// <summary>
    /// Resets all per-round state for normal mode. ResetVariables waits for the end of the frame,
    /// so its clearing of the fields and completedQuestions happens after everything below. Sizes
    /// missing from the switch (9, 11 or any other) leave RequiredAnsLength and the box sizes from
    /// the previous round.
    /// </summary>
    public void StartGameTimer()
    {
        StartCoroutine(ResetVariables());
        reachedEnd = false;
        // Vertical layout: the answer needs twice the size in digits, and the box width comes from
        // a preset. Example: size 5 gives RequiredAnsLength 10 and width
        // VSumBoxImageWidthPreset[3].
        if(formatOfQuestion == 0)
        {
            switch (typeOfQuestion)
            {
                case 2:
                    RequiredAnsLength = 4;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[0], 300);
                    break;
                case 3:
                    RequiredAnsLength = 6;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[1], 300);
                    break;
                case 4:
                    RequiredAnsLength = 8;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[2], 300);
                    break;
                case 5:
                    RequiredAnsLength = 10;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[3], 300);
                    break;
                case 6:
                    RequiredAnsLength = 12;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[4], 300);
                    break;
                case 7:
                    RequiredAnsLength = 14;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[5], 300);
                    break;
                case 8:
                    RequiredAnsLength = 16;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[6], 300);
                    break;
                case 10:
                    RequiredAnsLength = 20;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[7], 300);
                    break;
                case 12:
                    RequiredAnsLength = 24;
                    VSumBoxImageObj.GetComponent<RectTransform>().sizeDelta = new Vector2(VSumBoxImageWidthPreset[8], 300);
            break;
                default:
                    break;
            }
        }
        else
        {
            // Horizontal layout: the H_Values entry for the size sets the blue box width (x), the
            // equals sign position (y) and the answer box width (z), using the same index mapping
            // as the vertical presets.
            switch (typeOfQuestion)
            {
                case 2:
                    RequiredAnsLength = 4;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[0].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[0].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[0].z, 53.4859f);
                    break;
                case 3:
                    RequiredAnsLength = 6;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[1].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[1].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[1].z, 53.4859f);
                    break;
                case 4:
                    RequiredAnsLength = 8;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[2].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[2].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[2].z, 53.4859f);
                    break;
                case 5:
                    RequiredAnsLength = 10;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[3].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[3].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[3].z, 53.4859f);
                    break;
                case 6:
                    RequiredAnsLength = 12;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[4].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[4].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[4].z, 53.4859f);
                    break;
                case 7:
                    RequiredAnsLength = 14;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[5].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[5].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[5].z, 53.4859f);
                    break;
                case 8:
                    RequiredAnsLength = 16;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[6].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[6].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[6].z, 53.4859f);
                    break;
                case 10:
                    RequiredAnsLength = 20;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[7].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[7].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[7].z, 53.4859f);
                    break;
                case 12:
                    RequiredAnsLength = 24;
                    HBlueBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[8].x, 175);
                    EqualSignObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(H_Values[8].y, -7.5f);
                    HAnsBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(H_Values[8].z, 53.4859f);
                    break;
                default:
                    break;
            }
        }

        if(typeOfQuestion <= 7)
        {
            gridLayoutOfSums.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65);
            gridLayoutOfSums.cellSize = gridLayoutSizesPreset[0];
        }
        else if (typeOfQuestion >= 8)
        {
            gridLayoutOfSums.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65);
            gridLayoutOfSums.cellSize = gridLayoutSizesPreset[1];
        }


        if (formatOfQuestion == 1) // Horizontal
        {
            if(typeOfQuestion == 12)
            {
                HorizontalQuestionNumberTransfrom.GetComponent<RectTransform>().anchoredPosition = QuestionNumberPosPreset[1];
            }
            else
            {
                HorizontalQuestionNumberTransfrom.GetComponent<RectTransform>().anchoredPosition = QuestionNumberPosPreset[0];
            }
        }


        uIPanelManager.StartGameTimer(maxTimerTime, isTimerEnable, true, true);
        currectSelectedCheckBox = -1;
        // Starting at Count makes the first radio switch select the last entry of
        // RightRadioNumbers.
        AutoSelectedRadioButton = RightRadioNumbers.Count;
        allAnsFilled = false;
        for (int i = 0; i < userGivenAnswers.Length; i++)
        {
            userGivenAnswers[i] = 0;
        }
        for (int i = 0; i < allSumNumbers.Length; i++)
        {
            // Every row uses the first row's length as its bound, which holds because all rows are
            // created with two entries.
            for(int j = 0; j < allSumNumbers[0].singleMultiplicationSumNumbers.Length; j++)
            {
                allSumNumbers[i].singleMultiplicationSumNumbers[j] = 0;
            }
        }
        for (int i = 0; i < totalAns.Length; i++)
        {
            for (int j = 0; j < totalAns[0].singleDigitFromAnsMul.Length; j++)
            {
                totalAns[i].singleDigitFromAnsMul[j] = string.Empty;
            }
        }

        for(int i = 0; i < Right_RadioToggle.Length; i++)
        {
            Right_RadioToggle[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 0; i < Left_RadioToggle.Length; i++)
        {
            Left_RadioToggle[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        

        completedQuestions.Clear();
        questionsCompleted = 0;
        SetCheckboxesAndAnsField(typeOfQuestion, true);
        for (int i = 0; i < ((formatOfQuestion == 1) ? H_AnswerTextField.Length : V_AnswerTextField.Length); i++)
        {
            if (formatOfQuestion == 1)
            {
                H_AnswerTextField[i].text = string.Empty;
            }
            else
            {
                V_AnswerTextField[i].text = string.Empty;
            }
        }
        // Left-to-right puts the cursor on box 0; otherwise it goes on the last active box.
        // Example: size 4 gives 2 * 4 - 1 = 7.
        currectSelectedAnsField = ((isAnsLeftToRight) ? 0 : typeOfQuestion + typeOfQuestion - 1);
    }
    /// <summary>
    /// Hides every checkbox and answer box in the current format, then shows the first count
    /// checkboxes (set to off) and the first count + count answer boxes. The arrays must hold at
    /// least that many entries. Assigning isOn raises the toggles' change events, unlike
    /// SetIsOnWithoutNotify used elsewhere.
    /// </summary>
    public void SetCheckboxesAndAnsField(int count, bool state)
    {
        for (int i = 0; i < ((formatOfQuestion == 1) ? H_CheckBoxes.Length : V_CheckBoxes.Length); i++)
        {
            if (formatOfQuestion == 1)
            {
                H_CheckBoxes[i].gameObject.SetActive(false);
            }
            else
            {
                V_CheckBoxes[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < ((formatOfQuestion == 1) ? H_AnswerTextField.Length : V_AnswerTextField.Length); i++)
        {
            if (formatOfQuestion == 1)
            {
                H_AnswerTextField[i].gameObject.SetActive(false);
            }
            else
            {
                V_AnswerTextField[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < count; i++)
        {

            if (formatOfQuestion == 1)
            {
                H_CheckBoxes[i].gameObject.SetActive(state);
                H_CheckBoxes[i].isOn = false;
            }
            else
            {
                V_CheckBoxes[i].gameObject.SetActive(state);
                V_CheckBoxes[i].isOn = false;
            }
        }
        for (int i = 0; i < count + count; i++)
        {
            if (formatOfQuestion == 1)
            {
                H_AnswerTextField[i].gameObject.SetActive(state);
            }
            else
            {
                V_AnswerTextField[i].gameObject.SetActive(state);
            }
        }
    }

    /// <summary>
    /// The answer is converted through ToString before parsing, so whatever type the button stores
    /// must print as plain decimal digits. The factor loop is bounded by the number-place texts, so
    /// that count must not exceed the two entries per row or the button's generated numbers.
    /// </summary>
    public void SetAllNumbersOnManager()
    {
        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            correctAnswers[i] = BigInteger.Parse(totalGivenSums[i].answer.ToString());
        }
        for (int i = 0; i < allSumNumbers.Length; i++)
        {
            for(int j = 0; j < ((formatOfQuestion == 1) ? H_NumberPlacesText.Length : V_NumberPlacesText.Length); j++)
            {
                allSumNumbers[i].singleMultiplicationSumNumbers[j] = totalGivenSums[i].randomGeneratedNumbers[j];
            }
            
        }
    }
    /// <summary>
    /// Shows one problem: its factors, cleared highlights and checkboxes, its completion state, its
    /// label and its stored digits, with the cursor on the first empty box in typing direction.
    /// sumNumber is one-based, so button 1 maps to selectedSum 0.
    /// </summary>
    public void SetAnswerSumBoxOnClick(ulong[] storedNumbers, int sumNumber, TextMeshProUGUI ansField)
    {
        selectedSum = sumNumber - 1;
        for (int i = 0; i < ((formatOfQuestion == 1) ? H_NumberPlacesText.Length : V_NumberPlacesText.Length); i++)
        {
            if (formatOfQuestion == 1)
            {
                H_NumberPlacesText[i].text = "<mspace=0.1em>" + storedNumbers[i];
            }
            else
            {
                V_NumberPlacesText[i].text = "<mspace=0.1em>" + storedNumbers[i];
            }
        }
        for (int i = 0; i < H_HighLightBoxes.Length; i++)
        {
            H_HighLightBoxes[i].GetComponent<Image>().enabled = false;
            if(H_HighLightBoxes[i].GetComponent<Image>().enabled == true)
            {
                H_HighLightBoxes[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                H_HighLightBoxes[i].transform.GetChild(0).gameObject.SetActive(false);
            }

        }
        // SetIsOnWithoutNotify clears the ticks without raising _OnCheckBoxChecked, which would
        // toggle highlights and refocus.
        for (int i = 0; i < typeOfQuestion; i++)
        {
            if (formatOfQuestion == 1)
            {
                H_CheckBoxes[i].transform.GetChild(1).gameObject.SetActive(false);
                H_CheckBoxes[i].SetIsOnWithoutNotify(false);
            }
            else
            {
                V_CheckBoxes[i].transform.GetChild(1).gameObject.SetActive(false);
                V_CheckBoxes[i].SetIsOnWithoutNotify(false);
            }
        }
        currectSelectedCheckBox = -1;
        // A problem whose answer is shorter than the correct answer is taken off the completed
        // list once it has been seen; a full-length answer is added only after the first input has
        // set once. The spaces that stand for empty boxes in the summary text are not counted.
        if (Regex.Replace(totalGivenSums[selectedSum].ansFields.text, @"<mspace=0.1em>| ", "").Length < correctAnswers[selectedSum].ToString().Length)
        {
            if(totalGivenSums[selectedSum].isSumSeened)
            {
                Debug.Log("ok");
                completedQuestions.Remove(selectedSum);
            }
        }
        else
        {
            if (once)
            {
                if (!completedQuestions.Contains(selectedSum))
                {
                    completedQuestions.Add(selectedSum);
                }
            }
        }
        totalGivenSums[selectedSum].isSumSeened = true;
        // The selected problem's state image is scaled up slightly; every other problem already
        // seen is scaled back to 1.
        totalGivenSums[selectedSum].SumStateImage.transform.localScale = new Vector3(1.05f, 1.075f, 1.15f);
        for(int i = 0; i < totalGivenSums.Length; i++)
        {
            if (i != selectedSum && totalGivenSums[i].isSumSeened)
            {
                string shownAnswer = Regex.Replace(totalGivenSums[i].ansFields.text, @"<mspace=0.1em>", "");

                int filledBoxCount = 0;

                for(int j = 0; j < shownAnswer.Length; j++)
                {
                    if(shownAnswer[j] != ' ')
                    {
                        filledBoxCount++;
                    }
                }

                if (filledBoxCount >= correctAnswers[i].ToString().Length)
                {
                    totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        if (formatOfQuestion == 1)
        {
            HselectedSumText.text = "Q" + totalGivenSums[selectedSum].sumNumber;
        }
        else
        {
            VselectedSumText.text = "Q" + totalGivenSums[selectedSum].sumNumber;
        }
        // Finds the first empty digit slot in typing direction. Example: left-to-right, size 3,
        // slots "1", "2", "" gives box 2. If every slot is filled, the cursor falls back to the
        // starting box for the direction.
        int answerBoxCount = typeOfQuestion + typeOfQuestion;
        if (isAnsLeftToRight)
        {
            for (int i = 0; i < answerBoxCount; i++)
            {
                if (totalAns[selectedSum].singleDigitFromAnsMul[i] == "")
                {
                    currectSelectedAnsField = i;
                    break;
                }
                else
                {
                    currectSelectedAnsField = (isAnsLeftToRight) ? 0 : typeOfQuestion + typeOfQuestion - 1;
                }
            }
        }
        else
        {
            for (int i = answerBoxCount - 1; i >= 0; i--)
            {
                if (totalAns[selectedSum].singleDigitFromAnsMul[i] == "")
                {
                    currectSelectedAnsField = i;
                    break;
                }
                else
                {
                    currectSelectedAnsField = (isAnsLeftToRight) ? 0 : typeOfQuestion + typeOfQuestion - 1;
                }
            }
        }

        // Focus goes to the invisible button first, and the chosen digit box is selected 0.05 s
        // later through InvokeSelectedButton, so the box receives a fresh selection instead of
        // keeping whatever was focused before.
        buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);

        Invoke("InvokeSelectedButton", 0.05f);


        // Loads the stored digits into the boxes without raising change events, so
        // _OnInputFieldChange does not run. When the problem's summary text is empty, all boxes
        // are cleared instead.
        for (int i = 0; i < ((formatOfQuestion == 1) ? H_AnswerTextField.Length : V_AnswerTextField.Length); i++)
        {
            if (formatOfQuestion == 1)
            {
                if (ansField.text == string.Empty)
                {
                    H_AnswerTextField[i].SetTextWithoutNotify(string.Empty);
                }
                else
                {
                    H_AnswerTextField[i].SetTextWithoutNotify(totalAns[selectedSum].singleDigitFromAnsMul[i] + "");
                }
            }
            else
            {
                if (ansField.text == string.Empty)
                {
                    V_AnswerTextField[i].SetTextWithoutNotify(string.Empty);
                }
                else
                {
                    V_AnswerTextField[i].SetTextWithoutNotify(totalAns[selectedSum].singleDigitFromAnsMul[i] + "");
                }
            }
        }




    }

    /// <summary>
    /// Invoked by name through Invoke, so renaming it breaks those calls silently.
    /// </summary>
    public void InvokeSelectedButton()
    {
        buttonManager.SetSelectedButton((formatOfQuestion == 1) ? H_AnswerTextField[currectSelectedAnsField].gameObject : V_AnswerTextField[currectSelectedAnsField].gameObject);
    }

    //Following are called by Textfield
    public void _OnInputFieldChange(string input)
    {
        if (formatOfQuestion == 1)
        {
            totalGivenSums[selectedSum].ansFields.text = "";
            for (int i = 0; i < H_AnswerTextField.Length; i++)
            {
                if (H_AnswerTextField[i].gameObject.activeInHierarchy)
                {
                    if (H_AnswerTextField[i].text.Length != 0)
                    {
                        totalGivenSums[selectedSum].ansFields.text += H_AnswerTextField[i].text[0] + "";
                    }
                    if (H_AnswerTextField[i].text.Length == 0)
                    {
                        totalGivenSums[selectedSum].ansFields.text += new string(' ', 1);
                    }
                }
            }
        }
        else
        {
            totalGivenSums[selectedSum].ansFields.text = "";
            for (int i = 0; i < V_AnswerTextField.Length; i++)
            {
                if (V_AnswerTextField[i].gameObject.activeInHierarchy)
                {
                    if (V_AnswerTextField[i].text.Length != 0)
                    {
                        totalGivenSums[selectedSum].ansFields.text += V_AnswerTextField[i].text[0] + "";
                    }
                    if (V_AnswerTextField[i].text.Length == 0)
                    {
                        totalGivenSums[selectedSum].ansFields.text += new string(' ', 1);
                    }
                }
            }
        }
        
        // Strips anything that is not a digit, so typing a letter stores an empty slot and leaves
        // the cursor where it is.
        input = Regex.Replace(input, @"[^0123456789]", "");
        totalAns[selectedSum].singleDigitFromAnsMul[currectSelectedAnsField] = input;

        // Problem 0 is marked attempted only after once is set; any other problem is marked on its
        // first edit, and that also sets once.
        if(selectedSum != 0)
        {
            totalGivenSums[selectedSum].isSumAttempted = true;
            once = true;
        }
        else
        {
            if (once)
            {
                totalGivenSums[selectedSum].isSumAttempted = true;
            }
        }

        // Empty slots add nothing, so gaps close up: slots "4", "", "7" give 47. The join is
        // non-empty whenever input is, so the Parse below has digits to read.
        StringBuilder answerDigits = new StringBuilder();

        for (int i = 0; i < (typeOfQuestion + typeOfQuestion); i++)
        {
            answerDigits.Append(totalAns[selectedSum].singleDigitFromAnsMul[i]);
        }
        if (input != "")
        {
            BigInteger typedAnswer = BigInteger.Parse(answerDigits.ToString());
            userGivenAnswers[selectedSum] = typedAnswer;
            int tempLength = typedAnswer.ToString().Length;
            // The problem is added to completedQuestions only when its typed digit count reaches
            // the correct answer's digit count and the first problem's canChangeColour is set.
            if ((tempLength >= correctAnswers[selectedSum].ToString().Length) && totalGivenSums[0].canChangeColour && !completedQuestions.Contains(selectedSum))
            {
                completedQuestions.Add(selectedSum);
            }
        }
        if (input != "")
        {
            // Moves one box in typing direction and clamps to the active range. Example:
            // right-to-left at box 0 stays at 0, and left-to-right at the last box stays there.
            currectSelectedAnsField = (isAnsLeftToRight) ? currectSelectedAnsField + 1 : currectSelectedAnsField - 1;
        }
        if (currectSelectedAnsField < 0)
        {
            currectSelectedAnsField = 0;
        }
        if (currectSelectedAnsField >= (typeOfQuestion + typeOfQuestion))
        {
            currectSelectedAnsField = (typeOfQuestion + typeOfQuestion) - 1;
        }

        if (input != "")
        {
            buttonManager.SetSelectedButton((formatOfQuestion == 1) ? H_AnswerTextField[currectSelectedAnsField].gameObject : V_AnswerTextField[currectSelectedAnsField].gameObject);
        }
        print("This is been called");
        CheckForAnswerChange(selectedSum);
    }

    /// <summary>
    /// Points the cursor at whichever answer box the event system now has selected. If none of them
    /// matches, the cursor is left unchanged.
    /// </summary>
    public void _OnInputFieldSelect(string input)
    {
        for (int i = 0; i < ((formatOfQuestion == 1) ? H_AnswerTextField.Length : V_AnswerTextField.Length); i++)
        { 
            if (buttonManager.eventSystem.currentSelectedGameObject == ((formatOfQuestion == 1) ? H_AnswerTextField[i].gameObject : V_AnswerTextField[i].gameObject))
            {
                currectSelectedAnsField = i;
                break;
            }
        }
    }

    //Called by CheckBoxes using Unity Events
    public void _OnCheckBoxChecked(Toggle checkbox)
    {
        checkbox.transform.GetChild(1).gameObject.SetActive(checkbox.isOn);

        Match match = Regex.Match(checkbox.gameObject.name, @"\((\d+)\)");
        int checkboxNumber = match.Success ? int.Parse(match.Groups[1].Value) : -1;
        int highlightIndex = H_HighLightBoxes.Length - checkboxNumber;

        if (highlightIndex >=0 && highlightIndex < H_HighLightBoxes.Length)
        {
            H_HighLightBoxes[highlightIndex].GetComponent<Image>().enabled = !H_HighLightBoxes[highlightIndex].GetComponent<Image>().enabled;
            if (H_HighLightBoxes[highlightIndex].GetComponent<Image>().enabled == true)
            {
                H_HighLightBoxes[highlightIndex].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                H_HighLightBoxes[highlightIndex].transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);

        Invoke("InvokeSelectedButton", 0.05f);

        AutoSelectedRadioButton = RightRadioNumbers.Count;
        for (int i = 0; i < Right_RadioToggle.Length; i++)
        {
            Right_RadioToggle[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 0; i < Left_RadioToggle.Length; i++)
        {
            Left_RadioToggle[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Per frame: tracks reachedEnd, keeps focus on the current digit box, recomputes allAnsFilled,
    /// and handles Enter, arrows, Shift shortcuts, checkbox and radio keys, and Backspace/Delete.
    /// The keyboard handling only runs during gameplay while no confirmation panel is open.
    /// </summary>
    private void Update()
    {
        if (!string.IsNullOrEmpty(allSumHeavyNumbers[0]))
        {
            BigInteger firstFactor = BigInteger.Parse(allSumHeavyNumbers[0]);
            BigInteger secondFactor = BigInteger.Parse(allSumHeavyNumbers[1]);
            // Perform multiplication and convert to string without losing precision
            string result = BigInteger.Multiply(firstFactor, secondFactor).ToString();
        }

        // reachedEnd is only ever set here and cleared in StartGameTimer, so once Enter has walked
        // to the last problem it stays set for the rest of the round.
        if(questionsCompleted == totalGivenSums.Length - 1)
        {
            reachedEnd = true;
        }

        
        if (uIPanelManager.isInGameplay && !uIPanelManager.isInConfirmation)
        {
            if(once == false)
            {
                once = true;
            }
            // The current digit box is re-selected every gameplay frame, so keystrokes keep going
            // into it even after a click elsewhere.
            TMP_InputField[] answerFields = (!isHeavyGame) ? ((formatOfQuestion == 1) ? H_AnswerTextField : V_AnswerTextField) : Heavy_AnswerTextField;
            buttonManager.SetSelectedButton(answerFields[currectSelectedAnsField].gameObject);
            answerFields[currectSelectedAnsField].gameObject.GetComponent<TMP_InputField>().Select();
            if (!isHeavyGame)
            {
                // allAnsFilled is set only when every answer, in order, is at least as long as its
                // correct answer; the first short one clears it and stops the scan.
                for (int i = 0; i < userGivenAnswers.Length; i++)
                {
                    if (totalGivenSums[0].canChangeColour)
                    {
                        if (userGivenAnswers[i].ToString().Length >= correctAnswers[i].ToString().Length)
                        {
                            if (i == userGivenAnswers.Length - 1)
                            {
                                allAnsFilled = true;
                            }
                        }
                        else
                        {
                            allAnsFilled = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Heavy mode counts as filled when every active heavy box holds text. The first
                // empty box clears allAnsFilled and stops the scan.
                for (int i = 0; i < (typeOfQuestion + typeOfQuestion); i++)
                {
                    if (string.IsNullOrEmpty(Heavy_AnswerTextField[i].text))
                    {
                        allAnsFilled = false;
                        break;
                    }
                    else
                    {
                        if (i == (typeOfQuestion + typeOfQuestion) - 1)
                        {
                            allAnsFilled = true;
                        }
                    }
                }
            }
            
        }

        // In normal mode, Enter opens the confirmation panel only from the last problem; from any
        // other problem it moves selectedSum to the last index without clicking its button. The
        // navigation block further down in this frame also handles the same Enter. In heavy mode,
        // the panel opens only while the cursor is on the first or last box.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if (allAnsFilled && !uIPanelManager.isInConfirmation)
            {
                if (!isHeavyGame && allAnsFilled)
                {
                    if (selectedSum == totalGivenSums.Length - 1)
                    {
                        uIPanelManager.setConfirmationPanel(allAnsFilled);
                    }
                    if (selectedSum != totalGivenSums.Length - 1)
                    {
                        selectedSum = totalGivenSums.Length - 1;
                    }
                }
                else if (allAnsFilled)
                {
                    if (currectSelectedAnsField == (typeOfQuestion + typeOfQuestion) - 1)
                    {
                        uIPanelManager.setConfirmationPanel(allAnsFilled);
                    }
                    else if(currectSelectedAnsField == 0)
                    {
                        uIPanelManager.setConfirmationPanel(allAnsFilled);
                    }
                }
            }
        }

        if(uIPanelManager.isInGameplay)
        {
            timeSinceLastSwitch += Time.deltaTime;
            timeSinceLastSwitchofRadio += Time.deltaTime;
        }

        // Arrow keys move the cursor one box left or right regardless of the typing direction,
        // clamped to the active boxes.
        if (!uIPanelManager.isInConfirmation && uIPanelManager.isInGameplay)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                currectSelectedAnsField++;
                if (currectSelectedAnsField < 0)
                {
                    currectSelectedAnsField = 0;
                }
                if (currectSelectedAnsField >= (typeOfQuestion + typeOfQuestion))
                {
                    currectSelectedAnsField = (typeOfQuestion + typeOfQuestion) - 1;
                }

                TMP_InputField[] answerFields = (!isHeavyGame) ? ((formatOfQuestion == 1) ? H_AnswerTextField : V_AnswerTextField) : Heavy_AnswerTextField;
                buttonManager.SetSelectedButton(answerFields[currectSelectedAnsField].gameObject);
                answerFields[currectSelectedAnsField].gameObject.GetComponent<TMP_InputField>().Select();
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                currectSelectedAnsField--;
                if (currectSelectedAnsField < 0)
                {
                    currectSelectedAnsField = 0;
                }
                if (currectSelectedAnsField >= (typeOfQuestion + typeOfQuestion))
                {
                    currectSelectedAnsField = (typeOfQuestion + typeOfQuestion) - 1;
                }

                TMP_InputField[] answerFields = (!isHeavyGame) ? ((formatOfQuestion == 1) ? H_AnswerTextField : V_AnswerTextField) : Heavy_AnswerTextField;
                buttonManager.SetSelectedButton(answerFields[currectSelectedAnsField].gameObject);
                answerFields[currectSelectedAnsField].gameObject.GetComponent<TMP_InputField>().Select();
            }

            // Shift with = or + moves to the next problem and Shift with - to the previous one,
            // stopping at either end. Clicking the problem's button displays it, and
            // CheckForAnswerChange then refreshes the sprites.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.Plus))
                {
                    if(selectedSum < totalGivenSums.Length - 1)
                    {
                        selectedSum++;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                    CheckForAnswerChange(selectedSum);
                }
                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore))
                {
                    if (selectedSum > 0)
                    {
                        selectedSum--;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                    CheckForAnswerChange(selectedSum);
                }
                // Ampersand and Alpha7 are both throttled by the delay.
                if ((Input.GetKey(KeyCode.Ampersand) || Input.GetKey(KeyCode.Alpha7)) && timeSinceLastSwitchofRadio >= radioButtonSwitchDelayTime)
                {
                    if (RightRadioNumbers.Count > 0)
                    {
                        SwitchRadioButton();
                    }
                    timeSinceLastSwitchofRadio = 0;
                }
            }

            // Because && binds before ||, holding KeypadMultiply alone passes this test every
            // frame, while Alpha8 also needs the delay to have passed and Shift to be held.
            // SwitchCheckBox's pressedButton gate still limits toggling to one toggle per press,
            // then one every 0.3 s.
            if (Input.GetKey(KeyCode.KeypadMultiply) || Input.GetKey(KeyCode.Alpha8) && timeSinceLastSwitch >= checkBoxSwitchDelayTime && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
            {
                if (!holding)
                {
                    pressedButton = true;
                }

                SwitchCheckBox();
                timeSinceLastSwitch = 0;
            }
            if (Input.GetKeyUp(KeyCode.KeypadMultiply) || Input.GetKeyUp(KeyCode.Alpha8))
            {
                pressedButton = false;
                holding = false;
                StopCoroutine(PressAgain());
            }


            // In normal mode, Enter moves to another problem. At or past the furthest problem
            // reached, it steps forward and pushes questionsCompleted on. Behind that point, it
            // jumps to the next problem not yet completed. Once reachedEnd is set and the last
            // problem is complete, the search wraps to the start. Example: five problems with {1,
            // 2, 3, 4} complete, Enter from 2 finds nothing ahead and wraps to 0.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                if (!isHeavyGame)
                {
                    if (selectedSum < totalGivenSums.Length - 1)
                    {
                        if (!firstEntered)
                        {
                            firstEntered = true;
                        }
                        if (selectedSum >= questionsCompleted)
                        {
                            selectedSum++;
                            questionsCompleted++;
                        }
                        else
                        {
                            int startSum = selectedSum;
                            for(int i = selectedSum+1; i < totalGivenSums.Length; i++)
                            {
                                if (!completedQuestions.Contains(i))
                                {
                                    selectedSum = i;
                                    break;
                                }
                            }
                            if (reachedEnd)
                            {
                                if (completedQuestions.Contains(totalGivenSums.Length - 1))
                                {
                                    for (int i = startSum + 1; i < totalGivenSums.Length; i++)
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
                        // From the last problem, Enter goes to the first incomplete problem; if
                        // every problem is complete, it stays on the last one.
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
            }

            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                if (selectedSum < totalGivenSums.Length - 1)
                {
                    selectedSum++;
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                CheckForAnswerChange(selectedSum);
            }

            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                if (selectedSum > 0)
                {
                    selectedSum--;
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                CheckForAnswerChange(selectedSum);
            }

            //Checkbox
            if (Input.GetKey(KeyCode.KeypadMultiply) && Input.GetKey(KeyCode.Alpha8))
            {
                if (timeSinceLastSwitch >= checkBoxSwitchDelayTime)
                {

                    if (!holding)
                    {
                        pressedButton = true;
                    }

                    SwitchCheckBox();
                    timeSinceLastSwitch = 0;
                }
            }
            if (Input.GetKeyUp(KeyCode.KeypadMultiply) && Input.GetKeyUp(KeyCode.Alpha8))
            {
                pressedButton = false;
                holding = false;
                StopCoroutine(PressAgain());
            }

            //Radiobutton
            if (Input.GetKey(KeyCode.KeypadDivide))
            {
                if (timeSinceLastSwitchofRadio >= radioButtonSwitchDelayTime)
                {
                    if (RightRadioNumbers.Count > 0)
                    {
                        SwitchRadioButton();
                    }
                    timeSinceLastSwitchofRadio = 0;
                }
            }

            // When Shift is released, focus moves through the invisible button and back to the
            // current digit box in the active mode after 0.01 s.
            if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
            {
                if (!isHeavyGame)
                {
                    buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                    Invoke("InvokeSelectedButton", 0.01f);
                }
                else
                {
                    buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);
                    Invoke("InvokeHeavySelectedButton", 0.01f);
                }
            }
            // Handled on key up, after the field has changed. Completion is re-checked, and the
            // stored typed answer is rebuilt from the joined box texts, becoming 0 once every box
            // is empty.
            if((Input.GetKeyUp(KeyCode.Backspace) || Input.GetKeyUp(KeyCode.Delete)))
            {
                CheckForAnswerChange(selectedSum);
                if (BigInteger.TryParse(StichInputFields(), out var intValue))
                {
                    userGivenAnswers[selectedSum] = intValue;
                }
                if(string.IsNullOrEmpty(StichInputFields()) || string.IsNullOrWhiteSpace(StichInputFields()))
                {
                    userGivenAnswers[selectedSum] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Does nothing unless pressedButton is set. Otherwise it moves to the next checkbox, wrapping
    /// after the last one (size 3: -1, 0, 1, 2, 0), and flips it in the active layout. The first
    /// toggle of a press starts PressAgain, which re-arms the switch after 0.3 s.
    /// </summary>
    void SwitchCheckBox()
    {
        if (pressedButton)
        {
            if (currectSelectedCheckBox < typeOfQuestion - 1)
            {
                currectSelectedCheckBox++;
            }
            else
            {
                currectSelectedCheckBox = 0;
            }

            if (!isHeavyGame)
            {
                if (formatOfQuestion == 1)
                {
                    H_CheckBoxes[currectSelectedCheckBox].isOn = !H_CheckBoxes[currectSelectedCheckBox].isOn;
                }
                else
                {
                    V_CheckBoxes[currectSelectedCheckBox].isOn = !V_CheckBoxes[currectSelectedCheckBox].isOn;
                }
            }
            else
            {
                Heavy_CheckBoxes[currectSelectedCheckBox].isOn = !Heavy_CheckBoxes[currectSelectedCheckBox].isOn;
            }

            if (!holding)
            {
                pressedButton = false;
                holding = true;
                StartCoroutine(PressAgain());
            }
        }

    }
    /// <summary>
    /// Ends one hold interval: clears holding and re-arms pressedButton so the held key toggles
    /// again.
    /// </summary>
    IEnumerator PressAgain()
    {
        yield return new WaitForSeconds(0.3f);
        holding = false;
        pressedButton = true;
    }

    /// <summary>
    /// Steps backwards through RightRadioNumbers and wraps to the end. Starting from Count 3, the
    /// order is 2, 1, 0, 2. Callers check Count &gt; 0 first, because an empty list would make the
    /// index -1.
    /// </summary>
    void SwitchRadioButton()
    {
        if (AutoSelectedRadioButton > 0)
        {
            AutoSelectedRadioButton--;
        }
        else
        {
            AutoSelectedRadioButton = RightRadioNumbers.Count - 1;
        }
        Right_RadioToggle[RightRadioNumbers[AutoSelectedRadioButton]].GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Heavy counterpart of StartGameTimer. Only sizes 15 and 20 set the box width and the
    /// total-time text; other heavy sizes keep the previous values. The factors are reset to "0" so
    /// that Update's per-frame parse has valid text. This requires Heavy_NumberPlacesText to have
    /// no more entries than allSumHeavyNumbers.
    /// </summary>
    public void StartHeavyGameTimer()
    {
        if(isHeavyGame)
        {
            switch (typeOfQuestion)
            {
                case 15:
                    HeavyBlueSumBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(HeavyBlueSumBoxValues[0].x, 300);
                    maxTime.text = "<color=#E88318>TOTAL TIME : </color><color=#4ABABE>25:00</color>";
                    break;
                case 20:
                    HeavyBlueSumBoxObj.GetComponent<RectTransform>().sizeDelta = new Vector2(HeavyBlueSumBoxValues[1].x, 300);
                    maxTime.text = "<color=#E88318>TOTAL TIME : </color><color=#4ABABE>30:00</color>";
                    break;
                default:
                    break;
            }
        }


        uIPanelManager.StartGameTimer(maxTimerTime, isTimerEnable, true, false);
        currectSelectedCheckBox = -1;
        userGivenHeavyAns = 0;
        allAnsFilled = false;

        for (int i = 0; i < Heavy_NumberPlacesText.Length; i++)
        {
            allSumHeavyNumbers[i] = "0";
        }

        for (int i = 0; i < totalHeavyAns.singleDigitFromAnsMul.Length; i++)
        {
            totalHeavyAns.singleDigitFromAnsMul[i] = string.Empty;
        }

        SetHeavyCheckboxesAndAnsField(typeOfQuestion, true);
        for (int i = 0; i < Heavy_AnswerTextField.Length; i++)
        {
            Heavy_AnswerTextField[i].text = string.Empty;
        }
        currectSelectedAnsField = ((isAnsLeftToRight) ? 0 : typeOfQuestion + typeOfQuestion - 1);
    }
    /// <summary>
    /// Same as SetCheckboxesAndAnsField for the heavy arrays, which must hold at least count
    /// checkboxes and count + count answer boxes.
    /// </summary>
    public void SetHeavyCheckboxesAndAnsField(int count, bool state)
    {
        for (int i = 0; i < Heavy_CheckBoxes.Length; i++)
        {
            Heavy_CheckBoxes[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < Heavy_AnswerTextField.Length; i++)
        {
                Heavy_AnswerTextField[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < count; i++)
        {

                Heavy_CheckBoxes[i].gameObject.SetActive(state);
                Heavy_CheckBoxes[i].isOn = false;
        }
        for (int i = 0; i < count + count; i++)
        {
                Heavy_AnswerTextField[i].gameObject.SetActive(state);
        }
    }
    /// <summary>
    /// The heavy answer goes through ToString before parsing, so it must print as plain decimal
    /// digits; the two factor strings are copied as they are.
    /// </summary>
    public void SetAllHeavyNumbersOnManager()
    {
        correctHeavyAns = BigInteger.Parse(givenHeavySum.hugeAnswer.ToString());
        for (int i = 0; i < allSumHeavyNumbers.Length; i++)
        {
            allSumHeavyNumbers[i] = givenHeavySum.randomGeneratedNumbers[i];
        }
    }
    /// <summary>
    /// Unlike the normal version, the cursor always returns to the starting box for the typing
    /// direction instead of the first empty box. Stored digits are loaded without raising change
    /// events, and there must be no more answer boxes than the 40 digit slots.
    /// </summary>
    public void SetHeavyAnswerSumBoxOnClick(string[] storedNumbers)
    {
        for (int i = 0; i < Heavy_NumberPlacesText.Length; i++)
        {
                Heavy_NumberPlacesText[i].text = "<mspace=0.1em>" + storedNumbers[i];
        }
        for (int i = 0; i < typeOfQuestion; i++)
        {
            Heavy_CheckBoxes[i].transform.GetChild(1).gameObject.SetActive(false);
            Heavy_CheckBoxes[i].SetIsOnWithoutNotify(false);
        }
        currectSelectedAnsField = ((isAnsLeftToRight) ? 0 : typeOfQuestion + typeOfQuestion - 1);
        buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);

        Invoke("InvokeHeavySelectedButton", 0.05f);

        for (int i = 0; i < Heavy_AnswerTextField.Length; i++)
        {
            Heavy_AnswerTextField[i].SetTextWithoutNotify(totalHeavyAns.singleDigitFromAnsMul[i] + "");
        }

    }

    /// <summary>
    /// Invoked by name through Invoke, like InvokeSelectedButton.
    /// </summary>
    void InvokeHeavySelectedButton()
    {
        buttonManager.SetSelectedButton(Heavy_AnswerTextField[currectSelectedAnsField].gameObject);
    }

    //Following are called by Textfield
    public void _OnHeavyInputFieldChange(string input)
    {
        input = Regex.Replace(input, @"[^0123456789]", "");
        totalHeavyAns.singleDigitFromAnsMul[currectSelectedAnsField] = input;

        StringBuilder answerDigits = new StringBuilder();

        for (int i = 0; i < (typeOfQuestion + typeOfQuestion); i++)
        {
            answerDigits.Append(totalHeavyAns.singleDigitFromAnsMul[i]);
        }
        if (input != "")
        {
            userGivenHeavyAns = BigInteger.Parse(answerDigits.ToString());
        }
        if (input != "")
        {
            currectSelectedAnsField = (isAnsLeftToRight) ? currectSelectedAnsField + 1 : currectSelectedAnsField - 1;
        }
        if (currectSelectedAnsField < 0)
        {
            currectSelectedAnsField = 0;
        }
        if (currectSelectedAnsField >= (typeOfQuestion + typeOfQuestion))
        {
            currectSelectedAnsField = (typeOfQuestion + typeOfQuestion) - 1;
        }

        if (input != "")
        {
            buttonManager.SetSelectedButton(Heavy_AnswerTextField[currectSelectedAnsField].gameObject);
        }
    }

    public void _OnHeavyInputFieldSelect(string input)
    {
        for (int i = 0; i < Heavy_AnswerTextField.Length; i++)
        {
            if (buttonManager.eventSystem.currentSelectedGameObject == Heavy_AnswerTextField[i].gameObject)
            {
                currectSelectedAnsField = i;
                break;
            }
        }
    }

    //Called by CheckBoxes using Unity Events
    public void _OnHeavyCheckBoxChecked(Toggle checkbox)
    {
        checkbox.transform.GetChild(1).gameObject.SetActive(checkbox.isOn);

        buttonManager.SetSelectedButton(Heavy_AnswerTextField[currectSelectedAnsField].gameObject);
    }

    /// <summary>
    /// Waits for the end of the frame, so it runs after the rest of StartGameTimer. It then clears
    /// every answer box in the current format, empties completedQuestions and shows the unsolved
    /// sprite on every problem.
    /// </summary>
    IEnumerator ResetVariables()
    {
        yield return new WaitForEndOfFrame();
        ClearInputFields();
        completedQuestions.Clear();
        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            totalGivenSums[i].SumStateImage.sprite = totalGivenSums[i].unsolvedQuesImage;
        }
    }
    private void CheckForAnswerChange(int currentSum)
    {
        StartCoroutine(CheckForAnswerChangeCoroutine(currentSum));
    }
    /// <summary>
    /// Waiting for the end of the frame lets edits from this frame, such as a Backspace, reach the
    /// box texts before they are read. If the joined digits are shorter than the selected problem's
    /// answer, the problem leaves completedQuestions. Example: answer "1476" with boxes "1", "4",
    /// "", "" joins to 14, two digits, so it is removed. An empty join does not parse, so the list
    /// stays as it was.
    /// </summary>
    private IEnumerator CheckForAnswerChangeCoroutine(int currentSum)
    {
        yield return new WaitForEndOfFrame();

        string pattern = @"[^0-9]";

        string stichedInputFeild = StichInputFields();

        string result = Regex.Replace(stichedInputFeild, pattern, "");

        if (BigInteger.TryParse(result, out BigInteger bigIntValue))
        {
            print(bigIntValue.ToString() + ", " + CorrectAnswerLength().ToString());
            if (bigIntValue.ToString().Length < CorrectAnswerLength())
            {
                if (completedQuestions.Contains(currentSum))
                {
                    completedQuestions.Remove(currentSum);
                }
            }
        }
        else
        {
            Debug.Log("Parsing failed. '" + result + "' is not a valid integer.");
        }
        // Completed problems show the solved sprite. Problems that are seen but not completed show
        // the seen sprite, taken from the selected problem's button. Unseen problems keep whatever
        // sprite they have.
        for (int i = 0; i < userGivenAnswers.Length; i++)
        {
            if (completedQuestions.Contains(i))
            {
                totalGivenSums[i].SumStateImage.sprite = totalGivenSums[i].solvedQuesImage;
            }
            else
            {
                if (totalGivenSums[i].isSumSeened)
                {
                    totalGivenSums[i].SumStateImage.sprite = totalGivenSums[selectedSum].seenQuesImage;
                }
            }
        }
    }
    /// <summary>
    /// Joins the text of every box in the current format in array order, skipping empty ones and
    /// including hidden boxes, so gaps close up just as in _OnInputFieldChange.
    /// </summary>
    private string StichInputFields()
    {
        string result = "";

        TMP_InputField[] current;
        if(formatOfQuestion == 1)
        {
            current = H_AnswerTextField;
        }
        else
        {
            current = V_AnswerTextField;
        }
        for (int i = 0; i < current.Length; i++)
        {
            if (!string.IsNullOrEmpty(current[i].text))
            {
                result += current[i].text;
            }
        }

        return result;
    }
    /// <summary>
    /// Character count of the selected problem's answer, which the completion check compares
    /// against the typed digit count.
    /// </summary>
    private int CorrectAnswerLength()
    {
        return totalGivenSums[selectedSum].answer.Length;
    }
    private void ClearInputFields()
    {
        TMP_InputField[] current;
        if (formatOfQuestion == 1)
        {
            current = H_AnswerTextField;
        }
        else
        {
            current = V_AnswerTextField;
        }
        for (int i = 0; i < current.Length; i++)
        {
            current[i].text = "";
        }
    }



    /// <summary>
    /// Holds the two factors of one normal problem.
    /// </summary>
    [Serializable]
    public class SingleSumMul
    {
        public ulong[] singleMultiplicationSumNumbers = new ulong[2];
    }

    /// <summary>
    /// Forty slots allow up to 40 answer boxes, which covers twice the largest size here (2 * 20).
    /// </summary>
    [Serializable]
    public class AnsDigitsMul
    {
        public string[] singleDigitFromAnsMul = new string[40];
    }
}
