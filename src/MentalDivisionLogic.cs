/*
 * Runs a ten-sum mental division round. It loads four game options from dropdowns and PlayerPrefs,
 * shows the selected sum's numbers, and turns keys into an answer held one character per input
 * box. Box 0 holds the answer's last character, and StichInputFields reads from the top box down
 * to rebuild the text, which SaveAnswer parses into userGivenAnswers. OnEnable loads the options,
 * StartGameTimer and SetAllNumbersOnManager prepare a round, and Update then runs NewInputLogic
 * every frame. Each sum's box text and caret are stored per index and restored when selectedSum
 * changes. completedQuestionsMain tracks which answers are as long as the correct ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using System.Globalization;
using NaughtyAttributes;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;

/// <summary>
/// Input works in two layouts chosen by isDirectDivMode: texts with highlightImages and a caret
/// range of 0..15, or texts2 with highlightImages2 and a range of 0..4. Every box-based method
/// reads currentInputs, so that field must be set before they run.
/// </summary>
public class MentalDivisionLogic : MonoBehaviour
{
    [SerializeField] private UIPanelManager uIPanelManager;
    [SerializeField] private ButtonManager buttonManager;
    [SerializeField] private LanguageManager languageManager;

    [BoxGroup("GameSetting Objects")]
    [SerializeField] public GameObject _answerTypeDD;
    [BoxGroup("GameSetting Objects")]
    [SerializeField] private GameObject _questionTypeDD;
    [BoxGroup("GameSetting Objects")]
    [SerializeField] private GameObject _timerDD;
    [BoxGroup("GameSetting Objects")]
    [SerializeField] private GameObject _concentrationDD;

    [BoxGroup("Game Mode Settings")]
    [Space(10f)]
    [SerializeField] private string AnswerTypesString;
    [BoxGroup("Game Mode Settings")]
    [Space(10f)]
    [SerializeField] private string QuestionTypeString;
    [BoxGroup("Game Mode Settings")]
    [Space(10f)]
    [SerializeField] private string TimerEnableString;
    [BoxGroup("Game Mode Settings")]
    [Space(10f)]
    [SerializeField] private string ConsentrationTimeString;
    /// <summary>
    /// SetModeSettings parses these entries with int.Parse, so each must be plain integer text. The
    /// saved concentration dropdown index selects one of them.
    /// </summary>
    [BoxGroup("Game Mode Settings")]
    [SerializeField] private string[] ConsentrationTime;

    [BoxGroup("Confirmed Settings")]
    [ReadOnly]
    [SerializeField] public int maxTimerTime;
    [BoxGroup("Confirmed Settings")]
    [SerializeField] public int[] TimerSet;

    [ReadOnly]
    [BoxGroup("Confirmed Settings")]
    [SerializeField] private bool isAnsLeftToRight;
    [ReadOnly]
    [BoxGroup("Confirmed Settings")]
    [SerializeField] public int typeOfQuestion;
    [ReadOnly]
    [BoxGroup("Confirmed Settings")]
    [SerializeField] public bool isTimerEnable;
    [ReadOnly]
    [BoxGroup("Confirmed Settings")]
    [SerializeField] private int selectedConcentrationTime;

    [BoxGroup("Game Reference")]
    [SerializeField] private TextMeshProUGUI[] numberPlacesText;
    [BoxGroup("Game Reference")]
    [SerializeField] public DivisionSumButtonLogic[] totalGivenSums;
    [BoxGroup("Game Reference")]
    [SerializeField] private TMP_InputField answerTextField;
    [BoxGroup("Game Reference")]
    [SerializeField] private Toggle[] checkBoxes;
    [BoxGroup("Game Reference")]
    [SerializeField] public TextMeshProUGUI selectedSumText;
    [ReadOnly]
    [BoxGroup("Game Reference")]
    [SerializeField] private int currectSelectedCheckBox;
    [BoxGroup("Game Reference")]
    [SerializeField] private float checkBoxSwitchDelayTime;
    [BoxGroup("Game Reference")]
    [SerializeField] public GameObject[] highlightImages;
    [BoxGroup("Game Reference")]
    [SerializeField] public GameObject[] highlightImages2;
    /// <summary>
    /// Grows by Time.deltaTime during gameplay in InputLogic and is reset on each checkbox switch.
    /// A Shift+8 switch waits until it reaches checkBoxSwitchDelayTime.
    /// </summary>
    private float timeSinceLastSwitch;
    [ReadOnly]
    [BoxGroup("Game Reference")]
    [SerializeField] public int totalCorrectDivAns;
    [ReadOnly]
    [BoxGroup("Game Reference")]
    [SerializeField] public int totalWrongDivAns;
    [ReadOnly]
    [BoxGroup("Confirmed Variables")]
    [SerializeField] public int selectedSum;
    [BoxGroup("Game Reference")]
    [SerializeField] private TMP_InputField[] texts;
    [BoxGroup("Game Reference")]
    [SerializeField] private TMP_InputField[] texts2;
    [ReadOnly]
    [BoxGroup("Confirmed Variables")]
    [SerializeField] public double[] correctAnswers;
    [ReadOnly]
    [BoxGroup("Confirmed Variables")]
    [SerializeField] public double[] userGivenAnswers;
    [ReadOnly]
    [BoxGroup("Confirmed Variables")]
    [SerializeField] public SingleSumDiv[] allSumNumbers = new SingleSumDiv[10];


    [BoxGroup("Confirmed Variables")]
    [SerializeField] public bool isDirectDivMode;

    private int questionsCompleted;
    private bool firstEntered;
    private bool entered;

    /// <summary>
    /// Per-sum memory of the caret box and box text, indexed by selectedSum. The arrays allow ten
    /// sums with up to 20 boxes each, so currentInputs must not have more than 20 entries.
    /// </summary>
    private int[] storedCaretPos = new int[10];
    private string[,] storedInputs = new string[10, 20];

    [Header("Input Field Logics")]
    private bool gameHasStarted;
    public TMP_InputField[] currentInputs;
    [Space (20)]
    public int currentInputField;
    private int maxInputFieldIndex;

    public string currentUserAnswer;
    /// <summary>
    /// The last sum whose row CheckSumChange restored. A mismatch with selectedSum triggers the
    /// next restore.
    /// </summary>
    private int prevSelectedSum;
    private int currentCheckBox;
    /// <summary>
    /// Arrow keys repeat while held, at most once per 0.2 seconds. keyPressThreshold paces the
    /// checkbox cycle in the same way.
    /// </summary>
    private float inputThreshold = 0.2f;
    private float lastInputTime;
    private float keyPressThreshold = 0.2f;
    private float lastKeyPressTime;
    /// <summary>
    /// False while the checkbox cycle in NewInputLogic is ticking boxes and true while it is
    /// unticking them. It flips each time the index wraps past 9.
    /// </summary>
    private bool cycleComplete;
    private Toggle[] currentCheckboxes;
    /// <summary>
    /// Records whether checkBoxes is currently stored reversed, so InitialiseForInput reverses it
    /// only when the wanted order differs.
    /// </summary>
    private bool checkBoxesReversed;
    public Button FinishButton;
    /// <summary>
    /// The value selectedSum had at the end of the last NewInputLogic frame that got this far. A
    /// difference means the sum changed without a refresh.
    /// </summary>
    private int oldSum;

    /// <summary>
    /// These four fields form the end-of-row lock. StopTypingIfLast raises endActivate once the row
    /// is full with the caret on box 0, and the next typed character clears canEdit so typing
    /// stops. An arrow key pressed while endActivate is set unlocks instead of moving. It also sets
    /// overrideFirst so the next lock check is skipped.
    /// </summary>
    public bool canEdit;
    public int endActivate;
    public int overrideFirst;
    public bool arrowPressed;

    /// <summary>
    /// Set to 1 after a point is typed through the shifting entry at box 0. The next shifted
    /// character is then appended to oldAnswer, which still holds the point, and the result is
    /// parsed directly.
    /// </summary>
    private int gotDecimal;
    /// <summary>
    /// Answer text as built by shifting entries at box 0. It is kept because userGivenAnswers, as a
    /// number, loses a trailing point. ClearAllInputFields(inputs) empties it.
    /// </summary>
    public string oldAnswer;
    /// <summary>
    /// Set to 1 by DecimalAdjustmentLogic when box 0 ends up holding the point. The next shifting
    /// entry then appends to oldAnswer instead of rebuilding the text from the stored number.
    /// </summary>
    public int tempSkipPoint;

    /// <summary>
    /// Written by isDecimal5PlacesAfter as a side effect. It counts the point plus the characters
    /// after it, up to 6.
    /// </summary>
    public int decimalPlaces;

    /// <summary>
    /// Indices of sums whose answer is long enough. CheckForSumCompletion adds and removes them
    /// without duplicates, so Count reaches 10 only when all ten sums are complete.
    /// </summary>
    public List<int> completedQuestionsMain;
    /// <summary>
    /// Read by the Enter handling in InputLogic to find the next unfinished sum.
    /// </summary>
    public List<int> completedQuestions = new List<int>();


    public bool isInputedNumber;
    /// <summary>
    /// Set true by InputLogic once every answer is at least as long as its correct answer.
    /// StartGameTimer resets it.
    /// </summary>
    public bool allAnsFilled;
    /// <summary>
    /// Skips the left-to-right caret step in InputLogic for 0.25 seconds after Backspace or Delete,
    /// through backSpaceCooldown.
    /// </summary>
    public bool isInBackSpace;
    /// <summary>
    /// pressedButton lets SwitchCheckBox toggle. After a toggle, holding is set and PressAgain
    /// re-arms 0.3 seconds later, so a held key repeats no faster than that.
    /// </summary>
    private bool holding;
    private bool pressedButton;

    /// <summary>
    /// Options are loaded each time the object is enabled. This also reallocates correctAnswers and
    /// userGivenAnswers, so SetAllNumbersOnManager must run afterwards.
    /// </summary>
    private void OnEnable()
    {
        SetVariables();
    }

    /// <summary>
    /// Takes a marker string and has an empty body, so calls to it have no effect.
    /// </summary>
    private void LogFunctionName(string functionName)
    {
    }

    /// <summary>
    /// Resets all typing state for a new round, and the order of steps matters. The checkbox order
    /// is settled first. ClearAllInputFields() then empties both rows and drops the cached
    /// currentInputs and currentHighlights. InitialiseCaretPos runs last, so each sum starts with
    /// its caret on the first box of the answer direction.
    /// </summary>
    private void InitialiseForInput()
    {
        LogFunctionName("1");

        currentCheckboxes = checkBoxes;

        // currentCheckboxes refers to the same array as checkBoxes, so this reverses checkBoxes
        // itself. It is reversed only when its order differs from the one the answer direction
        // needs (reversed for left-to-right answers), so every game starts in the same order.
        if (isAnsLeftToRight != checkBoxesReversed)
        {
            Array.Reverse(currentCheckboxes);
            checkBoxesReversed = isAnsLeftToRight;
        }

        currentCheckBox = 0;
        ClearAllInputFields();

        // Forgets every sum's stored box text, so CheckSumChange restores empty rows.
        storedInputs = new string[10, 20];

        // Right-to-left answers start at box 0, the rightmost box. Left-to-right answers start at
        // the highest box: 4 for direct division and 15 otherwise.
        currentInputField = (isAnsLeftToRight == false) ? 0 : (isDirectDivMode == true) ? 4 : 15;

        lastKeyPressTime = 0f;
        keyPressThreshold = 0.2f;

        lastInputTime = 0f;
        inputThreshold = 0.2f;

        cycleComplete = false;
        prevSelectedSum = 0;

        completedQuestionsMain = new List<int>();

        // A fresh array of ten replaces the one SetVariables sized from totalGivenSums.Length. Sum
        // indices in this class run from 0 to 9.
        userGivenAnswers = new double[10];

        StartCoroutine(SetColorFirst());

        oldAnswer = "";

        tempSkipPoint = 0;

        canEdit = true;

        endActivate = 0;

        overrideFirst = 0;

        arrowPressed = false;

        InitialiseCaretPos();
    }

    /// <summary>
    /// Waits until the current frame has finished, then marks the first sum as seen with its
    /// seenQuesImage.
    /// </summary>
    private IEnumerator SetColorFirst()
    {
        yield return new WaitForEndOfFrame();

        totalGivenSums[0].SumStateImage.sprite = totalGivenSums[0].seenQuesImage;
    }


    /// <summary>
    /// Resets the key timers and the checkbox cycle for a newly selected sum, and puts the caret
    /// back where that sum's storedCaretPos left it. selectedSum must already be clamped to 0..9,
    /// because it indexes storedCaretPos.
    /// </summary>
    private void InitialiseForNextSum()
    {
        currentCheckBox = 0;

        lastKeyPressTime = 0f;
        keyPressThreshold = 0.2f;

        lastInputTime = 0f;
        inputThreshold = 0.2f;

        cycleComplete = false;

        currentInputField = storedCaretPos[selectedSum];
    }

    /// <summary>
    /// All keyboard handling runs once per frame through NewInputLogic.
    /// </summary>
    private void Update()
    {
        NewInputLogic();
    }



    /// <summary>
    /// Handles one frame of keys in a fixed priority. Arrows and Backspace come first. Sum changes
    /// with +, - and Enter come next and end the frame. Then a pending sum change caught by oldSum,
    /// the checkbox cycle, and last the typed characters. Typed characters are ignored until
    /// gameHasStarted. After a digit or point is written, the row is saved, the sum's completion is
    /// rechecked and the end-of-row lock is updated.
    /// </summary>
    private void NewInputLogic()
    {
        // The row and its range are chosen every frame, so a change of isDirectDivMode applies
        // from the next frame. HighlightImage caches currentHighlights separately.
        currentInputs = (isDirectDivMode == true) ? texts2 : texts;

        maxInputFieldIndex = (isDirectDivMode == true) ? 4 : 15;

        currentUserAnswer = userGivenAnswers[selectedSum].ToString() ?? "";

        // Left raises the index because higher boxes hold earlier characters of the answer. While
        // endActivate is non-zero, the first press only unlocks and does not move the caret.
        if (Input.GetKey(KeyCode.LeftArrow) && Time.time - lastInputTime >= inputThreshold)
        {
            if(endActivate != 0)
            {
                canEdit = true;
                endActivate = 0;
                overrideFirst = 1;
            }
            else
            {
                currentInputField += 1;
            }

            arrowPressed = true;

            // Saving the caret per sum lets InitialiseForNextSum and CheckSumChange put it back
            // when the player returns to this sum.
            storedCaretPos[selectedSum] = currentInputField;

            lastInputTime = Time.time;
        }

        if (Input.GetKey(KeyCode.RightArrow) && Time.time - lastInputTime >= inputThreshold)
        {
            if (endActivate != 0)
            {
                canEdit = true;
                endActivate = 0;
                overrideFirst = 1;
            }
            else
            {
                currentInputField -= 1;
            }
            
            arrowPressed = true;

            storedCaretPos[selectedSum] = currentInputField;

            lastInputTime = Time.time;
        }

        // Clears only the caret box and leaves the caret where it is. long.TryParse fails on text
        // with a point, so a decimal answer keeps the value SaveAnswer parsed. The explicit 0 is
        // needed because SaveAnswer leaves the old value in place when an empty row does not
        // parse.
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Delete))
        {
            currentInputs[currentInputField].text = "";

            currentUserAnswer = StichInputFields();
            SaveAnswer();
            CheckForSumCompletion();

            if (long.TryParse(StichInputFields(), out long result))
            {
                userGivenAnswers[selectedSum] = result;
            }

            if (string.IsNullOrEmpty(StichInputFields()) || string.IsNullOrWhiteSpace(StichInputFields()))
            {
                userGivenAnswers[selectedSum] = 0;
            }

    }

        // + always ends the frame, while - ends it only when it moves. oldSum is not updated here,
        // so the next frame runs RefreshSum and InitialiseForNextSum once more through the oldSum
        // check before typing is read.
        if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            if (selectedSum != 9)
            {
                selectedSum += 1;

                RefreshSum();
                InitialiseForNextSum();
            }
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore) || Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            if (selectedSum > 0)
            {
                selectedSum -= 1;

                RefreshSum();
                InitialiseForNextSum();
                return;
            }
        }

        // Enter moves to the next sum, wrapping from 9 to 0, and on sum 9 with all ten complete it
        // presses FinishButton. Landing on a completed sum hands off to SkipLogic. That recursion
        // ends only because Count != 10 guarantees at least one unfinished sum.
        if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            if(selectedSum != 9)
            {
                selectedSum += 1;
            }
            else
            {
                if(completedQuestionsMain.Count == 10 && selectedSum == 9)
                {
                    FinishButton.onClick.Invoke();

                    return;
                }
                else
                {
                    selectedSum = 0;
                }
            }

            if (completedQuestionsMain.Contains(selectedSum) && completedQuestionsMain.Count != 10)
            {
                SkipLogic();

                return;
            }

            // With every sum complete, Enter returns to sum 9, so the next Enter there presses
            // FinishButton.
            if (completedQuestionsMain.Count == 10)
            {
                selectedSum = 9;

                return;
            }

            RefreshSum();
            InitialiseForNextSum();

            CheckForSumCompletion();

            return;
        }
        else if(Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.Return))
        {
            return;
        }

        // Catches sum changes made outside the +, - and Enter handlers, such as SkipLogic or the
        // jump to 9. The row is refreshed and this frame's typing is dropped.
        if (oldSum != selectedSum)
        {
            RefreshSum();
            InitialiseForNextSum();
                
            oldSum = selectedSum;

            return;
        }

        oldSum = selectedSum;

        // && binds tighter than ||, so KeypadMultiply alone or Shift+8 both count. Each 0.2
        // seconds of holding ticks the next box. After box 9 the index wraps to 0 and the cycle
        // switches to unticking, so 20 steps tick all ten boxes and then untick them. checkBoxes
        // needs at least ten entries.
        if (Input.GetKey(KeyCode.KeypadMultiply) || Input.GetKey(KeyCode.Alpha8) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
            // loopback checkbox
            if (Time.time - lastKeyPressTime >= keyPressThreshold)
            {
                if (cycleComplete)
                {
                    checkBoxes[currentCheckBox].isOn = false;
                }
                else
                {
                    checkBoxes[currentCheckBox].isOn = true;
                }

                currentCheckBox += 1;

                if (currentCheckBox == 10)
                {
                    currentCheckBox = 0;

                    if (cycleComplete)
                    {
                        cycleComplete = false;
                    }
                    else
                    {
                        cycleComplete = true;
                    }
                }

                lastKeyPressTime = Time.time;
            }
        }

        // The caret is clamped and highlighted every frame, which also absorbs arrow moves past
        // either end. For example, Left at box 15 sets 16 and the clamp puts it back to 15.
        ClampInputFieldValue();
        HighlightImage(currentInputField);

        if (gameHasStarted)
        {
            // Restores the stored row before input is read whenever the sum changed since the last
            // restore.
            CheckSumChange();

            // Only the last character typed this frame is used. Once the row holds a point, or in
            // direct division, only digits pass. Otherwise a point is also allowed, so a second
            // point is rejected.
            string charInput = Input.inputString;

            if (!string.IsNullOrEmpty(charInput))
            {
                int lastIndex = charInput.Length - 1;
                charInput = charInput[lastIndex].ToString() ?? "";
                string allowedCharsPattern = (StichInputFields().Contains(".") || isDirectDivMode == true) ? "^[0-9]*$" : @"^[0-9.]*$";

                if (Regex.IsMatch(charInput, allowedCharsPattern))
                {
                    // Called before the write, so a character typed after the row filled at box 0
                    // turns canEdit off and is dropped.
                    StopTypingIfLast();

                    if (canEdit == false) { return; }

                    // Left-to-right writes at the caret and steps down toward box 0. RefreshCaret
                    // clamps a step below 0 back to 0.
                    if (isAnsLeftToRight == true)
                    {
                        currentInputs[currentInputField].text = charInput;

                        currentInputField -= 1;

                        RefreshCaret();
                    }
                    else
                    {
                        // Right-to-left at box 0 shifts the whole answer instead of overwriting a
                        // box.
                        if (currentInputField == 0)
                        {
                            // With five places already after the point, the row is full. Box 0 is
                            // only overwritten, and the save and lock steps run without moving the
                            // caret.
                            if (isDecimal5PlacesAfter())
                            {
                                currentInputs[0].text = charInput;

                                DecimalAdjustmentLogic(charInput);

                                SaveAnswer();
                                CheckForSumCompletion();

                                overrideFirst = 0;

                                StopTypingIfLast();

                                if (currentInputField == 0)
                                {
                                    arrowPressed = false;
                                }

                                return;
                            }

                            // The answer shifts only while the top box is free, so it can grow by
                            // one character. Example: with 12 stored in boxes 1 and 0, typing 3
                            // gives oldAnswer "123", reversed "321", so box 0 = 3, box 1 = 2, box
                            // 2 = 1 and the row reads 123.
                            if (string.IsNullOrEmpty(currentInputs[currentInputs.Length - 1].text))
                            {
                                // After a shifted point, the stored number has lost that point, so
                                // the character is appended to oldAnswer and parsed with the
                                // invariant culture. This path returns before SaveAnswer, so the
                                // row is not stored or checked for completion this frame.
                                if(gotDecimal == 1 && isAnsLeftToRight == false)
                                {
                                    oldAnswer += charInput;

                                    char[] charsNew = oldAnswer.ToCharArray();
                                    Array.Reverse(charsNew);

                                    for (int i = 0; i < oldAnswer.Length; i++)
                                    {
                                        currentInputs[i].text = charsNew[i] + "";
                                    }

                                    currentUserAnswer = oldAnswer;
                                    userGivenAnswers[selectedSum] = double.Parse(currentUserAnswer, CultureInfo.InvariantCulture);

                                    gotDecimal = 0;

                                    return;
                                }

                                // Otherwise the text is rebuilt from the stored number, which
                                // drops a trailing point. tempSkipPoint forces the append to
                                // oldAnswer instead.
                                if (tempSkipPoint == 1)
                                {
                                    oldAnswer += charInput;
                                    tempSkipPoint = 0;
                                }
                                else if (userGivenAnswers[selectedSum] != 0)
                                {
                                    // The invariant culture keeps the point as '.', matching what
                                    // the character pattern allows.
                                    oldAnswer = userGivenAnswers[selectedSum].ToString(CultureInfo.InvariantCulture) + charInput;
                                }
                                else
                                {
                                    oldAnswer = charInput;
                                }

                                char[] charList = oldAnswer.ToCharArray();
                                Array.Reverse(charList);

                                for (int i = 0; i < oldAnswer.Length; i++)
                                {
                                    currentInputs[i].text = charList[i] + "";
                                }

                                print(new string(charList));

                            }
                            else
                            {
                                // The top box is already full, so the row cannot grow and the
                                // character just replaces box 0.
                                currentInputs[0].text = charInput;
                            }

                            if (gotDecimal == 0 && charInput == ".")
                            {
                                gotDecimal = 1;
                            }

                            // The caret moves one box left after a shifting entry. It is clamped
                            // to 0..maxInputFieldIndex.
                            currentInputField += 1;
                            ClampInputFieldValue();

                            

                            HighlightImage(currentInputField);
                        }
                        else
                        {
                            // Away from box 0, the character overwrites the caret box and the
                            // caret moves up one.
                            currentInputs[currentInputField].text = charInput;

                            currentInputField += 1;

                            ClampInputFieldValue();
                            HighlightImage(currentInputField);
                        }
                    }

                    // Shared tail for every write that did not return early. It normalises the
                    // point, stores and parses the row, and rechecks completion. It clears
                    // overrideFirst so the lock check runs again, then updates the lock. Reaching
                    // box 0 ends any pending arrow override.
                    DecimalAdjustmentLogic(charInput);

                    SaveAnswer();

                    CheckForSumCompletion();

                    overrideFirst = 0;

                    StopTypingIfLast();

                    if (currentInputField == 0)
                    {
                        arrowPressed = false;
                    }
                }
            } 
        }
    }

    /// <summary>
    /// Right-to-left sums keep the zero default, box 0, and left-to-right sums start at the top
    /// box.
    /// </summary>
    void InitialiseCaretPos()
    {
        storedCaretPos = new int[10];

        if (isAnsLeftToRight)
        {
            for (int i = 0; i < storedCaretPos.Length; i++)
            {
                storedCaretPos[i] = (isDirectDivMode == true) ? 4 :15;
            }
        }
    }

    /// <summary>
    /// A two-step lock that is skipped while an arrow override or arrow move is pending. A call
    /// that finds the row full with the caret on box 0 raises endActivate to 1. Full means the top
    /// box is filled, or a point is followed by five characters. The next call sees 1 and turns
    /// canEdit off. Left-to-right also needs box 0 non-blank, because the caret reaches box 0
    /// before it is written.
    /// </summary>
    void StopTypingIfLast()
    {
        if(overrideFirst == 0 && arrowPressed == false)
        {
            if (endActivate == 1)
            {
                canEdit = false;
            }

            int lastIndex = (isDirectDivMode == true) ? 4 : 15;

            if (string.IsNullOrEmpty(currentInputs[lastIndex].text) == false || isDecimal5PlacesAfter())
            {
                if (currentInputField == 0)
                {
                    if (isAnsLeftToRight)
                    {
                        if (string.IsNullOrEmpty(currentInputs[0].text) == false && string.IsNullOrWhiteSpace(currentInputs[0].text) == false)
                        {
                            endActivate += 1;
                        }
                    }
                    else
                    {
                        endActivate += 1;
                    }
                }
            }
        }
    }

    private GameObject[] currentHighlights;

    /// <summary>
    /// Shows only the highlight at index current. At box 0 with the lock raised, every highlight is
    /// hidden. The set is chosen on first use and is chosen again only after ClearAllInputFields()
    /// nulls it.
    /// </summary>
    void HighlightImage(int current)
    {
        if(currentHighlights == null)
        {
            currentHighlights = (isDirectDivMode == true) ? highlightImages2 : highlightImages;
        }

        if (current == 0 && endActivate > 0)
        {
            for (int i = 0; i < currentHighlights.Length; i++)
            {
                currentHighlights[i].SetActive(false);
            }

            return;
        }

        for (int i = 0; i < currentHighlights.Length; i++)
        {
            if (i == current)
            {
                currentHighlights[i].SetActive(true);
            }
            else
            {
                currentHighlights[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reads from the highest box down to 0 and skips empty boxes, so gaps collapse. For example,
    /// box 2 = 1, box 1 empty and box 0 = 5 give "15". Spaces are not empty and stay in the result.
    /// </summary>
    private string StichInputFields()
    {
        string input = "";

        for (int i = currentInputs.Length - 1; i >= 0; i--)
        {
            if (string.IsNullOrEmpty(currentInputs[i].text) == false)
            {
                input += currentInputs[i].text;
            }
        }

        return input;
    }

    /// <summary>
    /// Clears only the given row and oldAnswer. The parameterless overload also resets both rows
    /// and the cached arrays.
    /// </summary>
    private void ClearAllInputFields(TMP_InputField[] inputs)
    {
        foreach(TMP_InputField i in inputs)
        {
            i.text = "";
        }

        oldAnswer = "";
    }

    private void RefreshCaret()
    {
        ClampInputFieldValue();
        HighlightImage(currentInputField);
    }

    /// <summary>
    /// Clamps the index to 0..9, updates the new sum's completion image, presses its button and
    /// empties the row. CheckSumChange refills the row later from storedInputs. The lock and arrow
    /// flags are reset, so a full stored row does not come back locked.
    /// </summary>
    private void RefreshSum()
    {
        selectedSum = Mathf.Clamp(selectedSum, 0, 9);

        CheckForSumCompletion();
        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();

        ClearAllInputFields(currentInputs);

        endActivate = 0;
        canEdit = true;
        overrideFirst = 0;
        arrowPressed = false;
    }

    private void CheckSumChange()
    {
        if (prevSelectedSum != selectedSum)
        {
            currentInputField = storedCaretPos[selectedSum];

            for (int i = 0; i < currentInputs.Length; i++)
            {
                currentInputs[i].text = storedInputs[selectedSum, i];
            }

            prevSelectedSum = selectedSum;
        }
    }

    /// <summary>
    /// Snapshot of the caret and every box for the selected sum. SaveAnswer calls it after each
    /// change, so CheckSumChange can restore the row later.
    /// </summary>
    private void StoreInputFieldValues()
    {
        storedCaretPos[selectedSum] = currentInputField;

        for (int i = 0; i < currentInputs.Length; i++)
        {
            storedInputs[selectedSum, i] = currentInputs[i].text;
        }
    }

    private void ClampInputFieldValue()
    {
        currentInputField = Mathf.Clamp(currentInputField, 0, maxInputFieldIndex);
    }

    /// <summary>
    /// NumberStyles.Float with the invariant culture accepts a trailing point and trailing spaces,
    /// so "12." and the padded "12.     " both parse as 12. If parsing fails, as for "." alone or
    /// an empty row, userGivenAnswers keeps its previous value. The button's ansFields shows the
    /// raw text either way.
    /// </summary>
    private void SaveAnswer()
    {
        string input = StichInputFields();

        totalGivenSums[selectedSum].ansFields.text = input;

        if (double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out double ans))
        {
            userGivenAnswers[selectedSum] = ans;
        }

        StoreInputFieldValues();
    }

    /// <summary>
    /// Normalises the row after a character is written. A row holding only a point is cleared and
    /// the point is put in box 0 with the caret on box 1. When a point was just typed and is the
    /// last character, left-to-right rows are padded by ResetAnswerToProperPlaces. Otherwise the
    /// row is rebuilt without gaps, with its last character in box 0, at most five digits after the
    /// point, and the caret just above the point.
    /// </summary>
    private void DecimalAdjustmentLogic(string input)
    {
        if (StichInputFields() == ".")
        {
            ClearAllInputFields(currentInputs);

            if(isAnsLeftToRight == false)
            {
                currentInputs[0].text = ".";

                // storedCaretPos is set to 0 while the live caret goes to 1. SaveAnswer later
                // overwrites the stored value with the live one.
                storedCaretPos[selectedSum] = 0;

                currentInputField = 1;

                oldAnswer = ".";
            }
            else
            {
                currentInputs[0].text = ".";

                currentInputField = 0;

                currentInputField += 1;
            }

            RefreshCaret();
            ClampInputFieldValue();
            HighlightImage(currentInputField);

            return;
        }


        if (input == ".")
        {
            string currentStichedInput = StichInputFields();

            // The point is already the last character, so there is nothing to repack.
            if (currentStichedInput[currentStichedInput.Length - 1] == '.')
            {
                if (isAnsLeftToRight)
                {
                    ResetAnswerToProperPlaces(currentStichedInput);
                }

                return;
            }

            // reversedInputs refers to the same array as currentInputs, so this reverses
            // currentInputs in place. The second Array.Reverse on mergedInputs below turns it
            // back, so the two reversals must stay paired.
            TMP_InputField[] reversedInputs = currentInputs;
            Array.Reverse(reversedInputs);

            // Walks the reversed row, which reads in answer order, collecting non-empty text.
            // StichInputFields now reads the reversed array, so its text is backwards, and
            // GetDecimalDigitCount reverses it back before counting digits after the point. When
            // the point and that many digits are collected, the row is cleared and the walk stops.
            // For ".25" that count is 2 and pushString is ".25".
            bool gotDecimal = false;
            int decimalCount = 0;
            string pushString = "";

            foreach (TMP_InputField inputBox in reversedInputs)
            {
                if (inputBox.text == ".")
                {
                    gotDecimal = true;
                }

                if (string.IsNullOrEmpty(inputBox.text) == false)
                {
                    if (gotDecimal)
                    {
                        decimalCount += 1;
                    }

                    pushString += inputBox.text;

                    if (decimalCount == GetDecimalDigitCount(StichInputFields()) + 1)
                    {
                        ClearAllInputFields(currentInputs);

                        break;
                    }
                }
            }

            print(pushString);

            int indexCount = 0;

            // Reversing charList puts the last answer character in box 0. ".25" gives box 0 = 5,
            // box 1 = 2 and box 2 = '.', and the loop below then sets the caret to box 3, just
            // above the point.
            char[] charList = pushString.ToCharArray();
            TMP_InputField[] mergedInputs = currentInputs;
            Array.Reverse(mergedInputs);
            Array.Reverse(charList);

            foreach (char c in charList)
            {
                mergedInputs[indexCount].text = c.ToString();
                indexCount += 1;
            }

            for(int i = 0; i < currentInputs.Length; i++)
            {
                if(currentInputs[i].text == ".")
                {
                    if(isAnsLeftToRight == true)
                    {
                        currentInputField = i + 1;
                    }
                    else
                    {
                        currentInputField = i + 1;
                    }
                }
            }

            RefreshCaret();

            // A point in box 0 means nothing follows it yet, so tempSkipPoint makes the next
            // shifting entry append to oldAnswer.
            if(currentInputs[0].text == ".")
            {
                tempSkipPoint = 1;
            }
        }
    }

    /// <summary>
    /// Reverses its argument, then counts the characters after its single point, capped at 5. No
    /// point, or more than one, gives 0. For forward text this counts the digits before the point:
    /// "3.25" becomes "52.3", which gives 1. Callers therefore pass text that is already backwards.
    /// </summary>
    private int GetDecimalDigitCount(string numberString)
    {
        numberString = ReverseStringWithCharArray(numberString);

        print("Number String : "+ numberString);

        if (numberString.Contains("."))
        {
            string[] stichedNumberParts = numberString.Split('.');

            if(stichedNumberParts.Length == 2)
            {
                if (stichedNumberParts[1].Length > 5)
                {
                    return 5;
                }

                return stichedNumberParts[1].Length;
            }
        }

        return 0;
    }

    /// <summary>
    /// Counts the point and every character after it in the stitched row, and returns true once
    /// that count reaches 6, meaning a point followed by five characters. "1.23456" is true and
    /// "1.2345" is false. Padding spaces count too, so "12.     " is also true.
    /// </summary>
    private bool isDecimal5PlacesAfter()
    {
        string currentStichedInput = StichInputFields();

        bool gotDecimal = false;

        decimalPlaces = 0;

        for (int i = 0; i < currentStichedInput.Length; i++)
        {
            if (currentStichedInput[i] == '.')
            {
                gotDecimal = true;
            }

            if (gotDecimal)
            {
                decimalPlaces += 1;
            }

            if (decimalPlaces == 6)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Completion is judged by text length, not by value. With a correct answer of 2.5 ("2.5", 3
    /// characters), 12 (2 characters) is not complete and 123 is. Both sides use the current
    /// culture's ToString. An answer of 0 is empty and never complete, even against a one-digit
    /// correct answer.
    /// </summary>
    private void CheckForSumCompletion()
    {
        if (userGivenAnswers[selectedSum] != 0 && (userGivenAnswers[selectedSum].ToString() ?? "").Length >= correctAnswers[selectedSum].ToString().Length)
        {
            // A complete sum shows solvedQuesImage and joins completedQuestionsMain once. An
            // incomplete one shows seenQuesImage and is removed from the list.
            totalGivenSums[selectedSum].SumStateImage.sprite = totalGivenSums[selectedSum].solvedQuesImage;

            if (completedQuestionsMain.Contains(selectedSum) == false)
            {
                completedQuestionsMain.Add(selectedSum);
            }
        }
        else
        {
            totalGivenSums[selectedSum].SumStateImage.sprite = totalGivenSums[selectedSum].seenQuesImage;

            if (completedQuestionsMain.Contains(selectedSum))
            {
                completedQuestionsMain.Remove(selectedSum);
            }
        }
    }

    /// <summary>
    /// Returns the successor of selectedSum on the ring 0..9. 9 wraps to 0, and any value outside
    /// 0..9 also gives 0.
    /// </summary>
    private int GetNextSum()
    {
        int nextSum = 0;

        switch (selectedSum)
        {
            case 0:
                nextSum = 1;
                break;
            case 1:
                nextSum = 2;
                break;
            case 2:
                nextSum = 3;
                break;
            case 3:
                nextSum = 4;
                break;
            case 4:
                nextSum = 5;
                break;
            case 5:
                nextSum = 6;
                break;
            case 6:
                nextSum = 7;
                break;
            case 7:
                nextSum = 8;
                break;
            case 8:
                nextSum = 9;
                break;
            case 9:
                nextSum = 0;
                break;
            default:
                break;

        }

        return nextSum;
    }

    /// <summary>
    /// Moves to the next sum not in completedQuestionsMain, wrapping past 9. It recurses until it
    /// finds one, so at least one sum must be unfinished when it is called.
    /// </summary>
    private void SkipLogic()
    {
        selectedSum = GetNextSum();

        if (completedQuestionsMain.Contains(selectedSum))
        {
            SkipLogic();
        }
    }

    /// <summary>
    /// Runs for left-to-right rows when the point was just typed last. If no point already sits in
    /// boxes 0..4, it pads the text to five places and writes it back with the last character in
    /// box 0. The caret then goes to box 4, so the next digits fill the decimal places. Example:
    /// "12." becomes "12.     ", giving spaces in boxes 0..4, box 5 = '.', box 6 = 2 and box 7 = 1.
    /// </summary>
    private void ResetAnswerToProperPlaces(string currentStichedInput)
    {
        int charCount = 0;

        int decimalCheck = 0;

        for(int i = 0;i < 5; i++)
        {
            if (currentInputs[i].text == ".")
            {
                decimalCheck = 1;
            }
        }

        if (decimalCheck == 0)
        {
            currentStichedInput = AddSpacesAfterDecimal(currentStichedInput);

            print(currentStichedInput);

            char[] charList = currentStichedInput.ToCharArray();
            Array.Reverse(charList);

            for (int i = 0; i < currentInputs.Length; i++)
            {
                currentInputs[i].text = "";
            }

            for (int i = 0; i < currentInputs.Length; i++)
            {
                if (charCount < charList.Length)
                {
                    currentInputs[i].text = charList[charCount] + "";
                    charCount += 1;
                }
            }

            currentInputField = 4;

            RefreshCaret();
        }
    }

    /// <summary>
    /// Appends spaces until five characters follow the single point. Text with no point, or with
    /// several, is returned unchanged, and a decimal part of five or more characters gets no
    /// padding because diff is not positive.
    /// </summary>
    private string AddSpacesAfterDecimal(string input)
    {
        string[] parts = input.Split('.');

        if (parts.Length == 2)
        {
            int charCurrentLength = parts[1].Length;

            int charMaxLength = 5;

            int diff = charMaxLength - charCurrentLength;

            // Append spaces
            for (int i = 0; i < diff; i++)
            {
                input += " ";
            }
        }

        return input;
    }

    /// <summary>
    /// Swaps characters from both ends toward the middle, and an odd middle character stays put, so
    /// "abc" becomes "cba".
    /// </summary>
    private string ReverseStringWithCharArray(string input)
    {
        char[] charArray = input.ToCharArray();

        int length = input.Length;
        for (int i = 0; i < length / 2; i++)
        {
            char temp = charArray[i];
            charArray[i] = charArray[length - i - 1];
            charArray[length - i - 1] = temp;
        }

        return new string(charArray);
    }

    //========================================

    private void SetVariables()
    {
        // Fills the four option dropdowns in order. Each fill reapplies every mode setting from
        // PlayerPrefs, so options that have never been saved read as index 0.
        LogFunctionName("2");

        // dropDownLocalizations is indexed by the selected language, while the concentration list
        // comes straight from ConsentrationTime.
        SetOptionsView(AnswerTypesString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].AnswerTypes, _answerTypeDD, "2_AnswerType");
        SetOptionsView(QuestionTypeString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].QuestionType, _questionTypeDD, "2_QuestionType");
        SetOptionsView(TimerEnableString, languageManager.dropDownLocalizations[languageManager.SelectedLanguage].TimerEnable, _timerDD, "2_TimerEnabled");
        SetOptionsView(ConsentrationTimeString, ConsentrationTime, _concentrationDD, "2_ConcentrationTime");

        // Both arrays are sized from totalGivenSums. InitialiseForInput later replaces
        // userGivenAnswers with ten entries.
        correctAnswers = new double[totalGivenSums.Length];
        userGivenAnswers = new double[totalGivenSums.Length];
    }

    /// <summary>
    /// Rebuilds a dropdown's option list and header, then restores the saved choice. TMP_Dropdown
    /// ignores an assignment of the value it already has. So the value first moves to another
    /// option, 1 if the saved index is 0 and 0 otherwise, and is then set to the saved index. The
    /// SetPlayerPrefs call in between restores the saved index in case a listener stored the
    /// temporary one.
    /// </summary>
    private void SetOptionsView(string textHeader, string[] dropdownOptions, GameObject parentObject, string prefName)
    {
        LogFunctionName("3");

        TMP_Dropdown dropdown = parentObject.GetComponentInChildren<TMP_Dropdown>();

        TextMeshProUGUI textbox = parentObject.GetComponentInChildren<TextMeshProUGUI>();

        dropdown.options.Clear();
        textbox.text = textHeader;

        int currentPrefsValue;

        for (int i = 0; i < dropdownOptions.Length; i++)
        {
            TMP_Dropdown.OptionData newData = new TMP_Dropdown.OptionData(dropdownOptions[i]);

            dropdown.options.Add(newData);
        }

        GetPlayerPrefs(prefName, dropdown);

        currentPrefsValue = PlayerPrefs.GetInt(prefName);

        dropdown.value = PlayerPrefs.GetInt(prefName) == 0 ? 1 : 0;

        SetPlayerPrefs(prefName, currentPrefsValue);

        dropdown.value = PlayerPrefs.GetInt(prefName);
    }

    /// <summary>
    /// Reapplies the mode settings from the saved options.
    /// </summary>
    private void GetPlayerPrefs(string prefName, TMP_Dropdown dropdown)
    {
        LogFunctionName("4");

        PlayerPrefs.GetInt(prefName, dropdown.value);

        SetModeSettings();
    }

    private void SetPlayerPrefs(string prefName, int value)
    {
        LogFunctionName("5");

        PlayerPrefs.SetInt(prefName, value);

        SetModeSettings();
    }

    /// <summary>
    /// Derives the live settings from the saved indices, where index 0 means left-to-right answers
    /// and timer on. typeOfQuestion is the digit at position 5 of the chosen localized question
    /// type text. Each option therefore needs a digit there, because char.GetNumericValue gives -1
    /// for anything else. The concentration entry goes through int.Parse, which throws on
    /// non-numeric text, and is passed to uIPanelManager.
    /// </summary>
    private void SetModeSettings()
    {
        LogFunctionName("6");

        isAnsLeftToRight = PlayerPrefs.GetInt("2_AnswerType") == 0 ? true : false;
        char questionTypeDigit = languageManager.dropDownLocalizations[languageManager.SelectedLanguage].QuestionType[PlayerPrefs.GetInt("2_QuestionType")].ToString()[5];
        typeOfQuestion = (int)char.GetNumericValue(questionTypeDigit);
        isTimerEnable = PlayerPrefs.GetInt("2_TimerEnabled") == 0 ? true : false;


        selectedConcentrationTime = int.Parse(ConsentrationTime[PlayerPrefs.GetInt("2_ConcentrationTime")]);

        uIPanelManager.SetConcentrationTime(selectedConcentrationTime);
    }


    /// <summary>
    /// Each dropdown callback saves the chosen index and reapplies every setting through
    /// SetPlayerPrefs.
    /// </summary>
    public void _OnAnswerTypeChanged(int optionIndex)
    {
        LogFunctionName("7");

        SetPlayerPrefs("2_AnswerType", optionIndex);
    }

    /// <summary>
    /// The last localized question type selects direct division. The comparison reads the index
    /// just saved.
    /// </summary>
    public void _OnQuestionTypeChanged(int optionIndex)
    {
        LogFunctionName("8");

        SetPlayerPrefs("2_QuestionType", optionIndex);

        if (PlayerPrefs.GetInt("2_QuestionType") == languageManager.dropDownLocalizations[languageManager.SelectedLanguage].QuestionType.Length - 1)
        {
            isDirectDivMode = true;
        }
        else
        {
            isDirectDivMode = false;
        }
    }

    public void _OnTimerSettingChanged(int optionIndex)
    {
        LogFunctionName("9");

        SetPlayerPrefs("2_TimerEnabled", optionIndex);
    }

    public void _OnConcentrationTimerChanged(int optionIndex)
    {
        LogFunctionName("10");

        SetPlayerPrefs("2_ConcentrationTime", optionIndex);
    }
    //==========================================================================================

    public void StartGameTimer()
    {
        // Prepares a round. It resets typing state, starts the UI timer, configures the answer
        // field for integer or decimal entry, shows only the active row and its highlights, zeroes
        // answers and stored numbers, and shows every checkbox. The answer field allows 6
        // characters in direct division and 18 otherwise.
        InitialiseForInput();
        reachedEnd = false;

        uIPanelManager.StartGameTimer(maxTimerTime, isTimerEnable, true, true);

        //======= vars set game===========
        questionsCompleted = 0;
        firstEntered = false;
        entered = false;

        answerTextField.contentType = (isDirectDivMode == true) ? TMP_InputField.ContentType.IntegerNumber : TMP_InputField.ContentType.DecimalNumber;
        answerTextField.characterLimit = (isDirectDivMode == true) ? 6 : 18;
        answerTextField.textComponent.characterSpacing = (isDirectDivMode == true) ? 80 : 40;

        for (int i = 0; i < texts2.Length; i++)
        {
            texts2[i].text = null;

        }

        // Each row and highlight set is shown or hidden through the parent of its first element.
        if(isDirectDivMode == true)
        {
            texts[0].transform.parent.gameObject.SetActive(false);

            texts2[0].transform.parent.gameObject.SetActive(true);

            highlightImages[0].transform.parent.gameObject.SetActive(false);
            highlightImages2[0].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            texts[0].transform.parent.gameObject.SetActive(true);

            texts2[0].transform.parent.gameObject.SetActive(false);

            highlightImages[0].transform.parent.gameObject.SetActive(true);
            highlightImages2[0].transform.parent.gameObject.SetActive(false);

        }

        //=================================
        currectSelectedCheckBox = checkBoxes.Length;
        allAnsFilled = false;
        // Reset all given answers to 0
        for (int i = 0; i < userGivenAnswers.Length; i++)
        {
            userGivenAnswers[i] = 0;
        }

        //Reset all given sums
        for (int j = 0; j < allSumNumbers.Length; j++)
        {
            for (int k = 0; k < allSumNumbers[j].singleDivisionSumNumbers.Length; k++)
            {
                allSumNumbers[j].singleDivisionSumNumbers[k] = 0;
            }
        }

        answerTextField.SetTextWithoutNotify(string.Empty);
        for (int i = 0; i < checkBoxes.Length; i++)
        {
            checkBoxes[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Copies each sum's correct answer and its first numberPlacesText.Length generated numbers.
    /// singleDivisionSumNumbers starts with two entries, so numberPlacesText must not be longer
    /// than that array. This must run after OnEnable, which reallocates correctAnswers.
    /// </summary>
    public void SetAllNumbersOnManager()
    {
        LogFunctionName("12");

        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            correctAnswers[i] = totalGivenSums[i].answer;
        }

        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            for (int j = 0; j < numberPlacesText.Length; j++)
            {
                allSumNumbers[i].singleDivisionSumNumbers[j] = totalGivenSums[i].randomGeneratedNumbers[j];
            }
        }
    }

    /// <summary>
    /// sumNumber is 1-based. storedNumbers must have at least numberPlacesText.Length entries.
    /// </summary>
    public void SetAnswerSumBoxOnClick(double[] storedNumbers, int sumNumber, TextMeshProUGUI ansField)
    {
        LogFunctionName("13");

        // Each place shows its number with monospaced spacing through the mspace tag.
        for (int i = 0; i < numberPlacesText.Length; i++)
        {
            numberPlacesText[i].text = "<mspace=0.1em>" + storedNumbers[i].ToString();
        }

        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            totalGivenSums[i].gameObject.GetComponent<Image>().color = Color.white; ;
        }

        currectSelectedCheckBox = checkBoxes.Length;

        // This check and the character limit use the sum selected before this call, because
        // selectedSum is reassigned just below.
        if (totalGivenSums[selectedSum].canChangeColour)
        {
            answerTextField.characterLimit = correctAnswers[selectedSum].ToString().Length;
        }

        selectedSum = sumNumber - 1;

        if (ansField.text.Length < correctAnswers[selectedSum].ToString().Length)
        {
            if (!totalGivenSums[selectedSum].isSumSeened)
            {

            }
        }
        // The chosen sum is marked seen and enlarged slightly, and every other seen sum is set
        // back to normal scale.
        totalGivenSums[selectedSum].isSumSeened = true;
        totalGivenSums[selectedSum].SumStateImage.transform.localScale = new Vector3(1.075f, 1.075f, 1.15f);

        for (int i = 0; i < totalGivenSums.Length; i++)
        {
            if (i != selectedSum && totalGivenSums[i].isSumSeened)
            {
                if (totalGivenSums[i].ansFields.text.Length >= correctAnswers[i].ToString().Length)
                {
                    totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    totalGivenSums[i].SumStateImage.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }

        // The label uses the sum's own sumNumber rather than selectedSum.
        selectedSumText.text = ("Q" + (totalGivenSums[selectedSum].sumNumber));

        // Focus goes to the invisible button first, and InvokeSelectedButton moves it to the
        // answer field 0.01 seconds later.
        buttonManager.SetSelectedButton(uIPanelManager.invisibleButton.gameObject);

        Invoke("InvokeSelectedButton", 0.01f);

        // Clears every checkbox without raising its change event, and hides the child at index 1
        // that _OnCheckBoxChecked shows while a box is ticked.
        foreach (var checkbox in checkBoxes)
        {
            checkbox.transform.GetChild(1).gameObject.SetActive(false);
            checkbox.SetIsOnWithoutNotify(false);

        }
        // An empty answer box shows as empty. Otherwise the field shows the stored number
        // formatted with the current culture, so 12.5 may appear with a comma.
        if (ansField.text == string.Empty)
        {
            answerTextField.SetTextWithoutNotify(string.Empty);
            return;
        }
        else
        {
            answerTextField.SetTextWithoutNotify(userGivenAnswers[selectedSum].ToString());
        }

    }

    private void InvokeSelectedButton()
    {
        LogFunctionName("14");

        buttonManager.SetSelectedButton(answerTextField.gameObject);
    }

    /// <summary>
    /// Any edit of the answer field marks the sum attempted and sets gameHasStarted, which
    /// NewInputLogic needs before it reads typed characters.
    /// </summary>
    public void _OnInputFieldChange(string input)
    {
        input = Regex.Replace(input, @"[^0123456789.]", "");

        totalGivenSums[selectedSum].isSumAttempted = true;

        gameHasStarted = true;
    }

    /// <summary>
    /// Shows the checkbox's child at index 1 while the box is on, then returns focus to the answer
    /// field after 0.01 seconds.
    /// </summary>
    public void _OnCheckBoxChecked(Toggle checkbox)
    {
        checkbox.transform.GetChild(1).gameObject.SetActive(checkbox.isOn);
        Invoke("InvokeSelectedButton", 0.01f);
    }


    #region Input Logic
    /// <summary>
    /// Ends the Backspace window 0.25 seconds after it began.
    /// </summary>
    private IEnumerator backSpaceCooldown()
    {
        yield return new WaitForSeconds(0.25f);
        isInBackSpace = false;
    }

    /// <summary>
    /// Re-arms toggling 0.3 seconds after a checkbox switch, which sets the repeat rate while the
    /// key is held.
    /// </summary>
    IEnumerator PressAgain()
    {
        yield return new WaitForSeconds(0.3f);
        holding = false;
        pressedButton = true;
    }

    /// <summary>
    /// These hold the caret, the last fetched sum and the top box index for InputLogic's direct box
    /// entry.
    /// </summary>
    int currentPos = 0;
    int lastSelectedSum;
    int maxValue;


    /// <summary>
    /// Returns a copy with one character replaced, so ("123", 1, '9') gives "193". An index outside
    /// the string logs an error and returns the input unchanged.
    /// </summary>
    public static string ReplaceCharacterAtIndex(string original, int index, char newChar)
    {
        if (index < 0 || index >= original.Length)
        {
            Debug.LogError("Index out of range.");
            return original;  // Return the original string if the index is out of bounds.
        }

        char[] characters = original.ToCharArray();
        characters[index] = newChar;
        return new string(characters);
    }

    /// <summary>
    /// Joins the row from the top box down, drops spaces and parses the result with the current
    /// culture. On success the number goes to the answer field, the sum's button text and
    /// userGivenAnswers, and otherwise nothing changes. Empty boxes add nothing, so gaps collapse.
    /// </summary>
    void StichInputs()
    {
        string input = "";

        for (int i = currentInputs.Length - 1; i >= 0; i--)
        {
            input += (currentInputs[i].text);
        }

        input = input.Replace(" ", "");

        if (double.TryParse(input, out double ans))
        {
            answerTextField.text = ans+"";

            totalGivenSums[selectedSum].ansFields.text = answerTextField.text;

            userGivenAnswers[selectedSum] = ans;
        }
    }

    private bool atLengthLimit;
    int maxInput;
    bool reachedEnd;
    /// <summary>
    /// Writes the stored number into the boxes with its last character in box 0, so 125 gives box 0
    /// = 5, box 1 = 2 and box 2 = 1. An answer of 0 clears every box, and the caret returns to box
    /// 0.
    /// </summary>
    private void FetchCurrentAnswer()
    {
        string currentAnswer = userGivenAnswers[selectedSum]+"";

        bool answerIsZero = false;

        if (currentAnswer == 0+"")
        {
            answerIsZero = true;
        }

        for (int i = 0; i < currentInputs.Length; i++)
        {
            if (answerIsZero)
            {
                currentInputs[i].text = "";
            }
            else
            {
                char[] charList = currentAnswer.ToCharArray();
                Array.Reverse(charList);

                string answer = new string(charList);

                if (i < answer.Length)
                {
                    currentInputs[i].text = answer[i]+"";
                }
                else
                {
                    currentInputs[i].text = "";
                }
            }
        }

        currentPos = 0;

        HighlightImage(currentPos);
    }

    /// <summary>
    /// Per-frame handler built around answerTextField. In direct division with left-to-right
    /// answers, it hides the field and writes digits straight into the boxes. Otherwise it keeps
    /// the field focused and mirrors its text into the boxes. Both paths then share sum navigation,
    /// Enter, the checkbox switch and the Backspace window.
    /// </summary>
    private void InputLogic()
    {
        // reachedEnd turns on once questionsCompleted reaches the last index, and the Enter search
        // for unfinished sums can then wrap to the start.
        if(questionsCompleted == totalGivenSums.Length - 1)
        {
            reachedEnd = true;
        }

        atLengthLimit = false;

        if (isAnsLeftToRight && isDirectDivMode)
        {
            currentInputs = (isDirectDivMode == true) ? texts2 : texts;

            maxValue = (isDirectDivMode == true) ? 4 : 15;

            currentHighlights = (isDirectDivMode == true) ? highlightImages2 : highlightImages;

            // Refills the boxes from the stored answer whenever the sum has changed since the last
            // fetch.
            if (lastSelectedSum != selectedSum)
            {
                FetchCurrentAnswer();
                
                lastSelectedSum = selectedSum;
            }

            currentPos = Mathf.Clamp(currentPos, 0, maxValue);

            if (answerTextField.gameObject.activeSelf)
            {
                answerTextField.gameObject.SetActive(false);
            }

            

            string input = Input.inputString;

            // When the frame's input parses as an integer, its first character goes into the caret
            // box and the caret moves up one, clamped to the top box.
            if(int.TryParse(input, out _))
            {
                currentInputs[currentPos].text = input[0]+"";

                currentPos += 1;
                currentPos = Mathf.Clamp(currentPos, 0, maxValue);

                HighlightImage(currentPos);

                StichInputs();
            }


            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                currentPos += 1;
                currentPos = Mathf.Clamp(currentPos, 0, maxValue);

                HighlightImage(currentPos);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                currentPos -= 1;
                currentPos = Mathf.Clamp(currentPos, 0, maxValue);

                HighlightImage(currentPos);
            }

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                {
                    currentInputs[currentPos].text = "";

                    StichInputs();
                }
            }
        }
        else
        {
            string charInput = Input.inputString;

            answerTextField.gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(answerTextField.gameObject);
            answerTextField.ActivateInputField();

            // maxInput is 6 for direct division and 17 otherwise.
            maxInput = (isDirectDivMode == true) ? 6 : 17;

            if (int.TryParse(charInput, out _))
            {
                string currentInput = answerTextField.text;

                // At the limit with the caret at the end, the last two characters give way to the
                // typed digit: with maxInput 6, "123456" and 7 give "12347". With the caret inside
                // the text, the character two places left of the caret is removed, so "12345" with
                // the caret at 3 loses the 2.
                if (answerTextField.text.Length >= maxInput && answerTextField.caretPosition >= maxInput && answerTextField.text.Length == answerTextField.caretPosition)
                {
                    atLengthLimit = true;

                    string currText = answerTextField.text;

                    if (currText.Length >= 2)
                    {
                        currText = currText.Substring(0, currText.Length - 2);

                        if(string.IsNullOrEmpty(charInput) == false)
                        {
                            currText += charInput[0];
                        }

                        answerTextField.text = currText;
                    }
                }
                else if (answerTextField.text.Length > answerTextField.caretPosition && answerTextField.caretPosition - 2 >= 0 && answerTextField.caretPosition < answerTextField.text.Length)
                {
                    answerTextField.text = currentInput.Remove(answerTextField.caretPosition - 2, 1);
                }
            }

            // At 18 or more characters with the caret at 0 or 1, the typed character replaces the
            // first two and the caret goes to 1. In direct division, text longer than 5 characters
            // loses its last character.
            if (isDirectDivMode == false)
            {
                if (answerTextField.text.Length >= 18)
                {
                    if (answerTextField.caretPosition == 0 || answerTextField.caretPosition == 1)
                    {
                        string text = answerTextField.text;
                        string newText = charInput + text.Substring(2);
                        answerTextField.text = newText;
                        answerTextField.caretPosition = 1;
                        return;
                    }
                }
            }
            else
            {
                if (answerTextField.text.Length > 5)
                {
                    string newText = answerTextField.text.Remove(answerTextField.text.Length - 1);
                    answerTextField.text = newText;
                }
            }

            //================
            int caretBoxIndex = answerTextField.text.Length - answerTextField.caretPosition;

            if (isDirectDivMode == false)
            {
                for (int i = 0; i < highlightImages.Length; i++)
                {
                    if (i == (caretBoxIndex))
                    {
                        highlightImages[i].SetActive(true);
                    }
                    else
                    {
                        highlightImages[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < highlightImages2.Length; i++)
                {
                    if (i == (caretBoxIndex))
                    {
                        highlightImages2[i].SetActive(true);
                    }
                    else
                    {
                        highlightImages2[i].SetActive(false);
                    }
                }
            }
            //================
            int textIndex = answerTextField.text.Length - 1;

            // This mirrors the field into the boxes, with the last character in box 0. The index i
            // < Length check keeps the loop from reading past the text when textIndex stops
            // at 0.
            if (isDirectDivMode == false)
            {
                for (int i = 0; i < texts.Length; i++)
                {
                    // Check if there is a character at this index, and attach it; otherwise, set it to an empty string
                    if (i < answerTextField.text.Length)
                    {
                        texts[i].text = answerTextField.text[textIndex].ToString();
                    }
                    else
                    {
                        texts[i].text = "";
                    }

                    if (textIndex > 0)
                    {
                        textIndex--;
                    }
                }
            }
            else
            {
                for (int i = 0; i < texts2.Length; i++)
                {
                    // Check if there is a character at this index, and attach it; otherwise, set it to an empty string
                    if (i < answerTextField.text.Length)
                    {
                        texts2[i].text = answerTextField.text[textIndex].ToString();
                    }
                    else
                    {
                        texts2[i].text = "";
                    }

                    if (textIndex > 0)
                    {
                        textIndex--;
                    }
                }
            }

            

            // Left-to-right entry moves the caret back two after a typed digit, or to the last
            // character at the length limit, and stays at 0 at the start. It is skipped during the
            // Backspace window.
            if (isInBackSpace == false && isInputedNumber == true && isAnsLeftToRight == true)
            {
                if (answerTextField.caretPosition > 0)
                {
                    if (atLengthLimit)
                    {
                        answerTextField.caretPosition = (answerTextField.text.Length - 1);
                    }
                    else
                    {
                        answerTextField.caretPosition -= 2;
                    }
                    isInputedNumber = false;
                }
                else
                {
                    answerTextField.caretPosition = 0;
                    isInputedNumber = false;
                }
            }
            
        }

        if (uIPanelManager.isInGameplay)
        {
            if (!uIPanelManager.isInConfirmation)
            {
                buttonManager.SetSelectedButton(answerTextField.gameObject);
                answerTextField.gameObject.GetComponent<TMP_InputField>().Select();
                // This runs only while sum 0 can change colour. It stops at the first answer
                // shorter than its correct one and sets allAnsFilled on reaching the last index.
                // Lengths come from the current culture's ToString.
                for (int i = 0; i < userGivenAnswers.Length; i++)
                {
                    if (totalGivenSums[0].canChangeColour)
                    {
                        if (userGivenAnswers[i].ToString().Length < correctAnswers[i].ToString().Length)
                        {
                            break;
                        }
                        else if (i == (userGivenAnswers.Length - 1))
                        {
                            allAnsFilled = true;
                        }
                    }
                }
            }
        }

        // Enter on the last sum with all answers filled opens the confirmation panel.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (allAnsFilled && selectedSum == totalGivenSums.Length - 1)
            {
                if (!uIPanelManager.isInConfirmation)
                {
                    uIPanelManager.setConfirmationPanel(allAnsFilled);
                }
            }
        }


        if (uIPanelManager.isInGameplay)
        {
            // Only gameplay time counts toward the checkbox switch delay.
            timeSinceLastSwitch += Time.deltaTime;
        }

        if (!uIPanelManager.isInConfirmation && uIPanelManager.isInGameplay)
        {


            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.Equals) || Input.GetKeyDown(KeyCode.Plus))
                {
                    if (selectedSum < totalGivenSums.Length - 1)
                    {
                        selectedSum += 1;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                }

                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.Underscore))
                {
                    if (selectedSum > 0)
                    {
                        selectedSum -= 1;
                        totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                    }
                }
            }

            //For checkBox logic
            // Check if the key is being held down
            if (Input.GetKey(KeyCode.KeypadMultiply) || Input.GetKey(KeyCode.Alpha8) && timeSinceLastSwitch >= checkBoxSwitchDelayTime && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
            {
                // && binds tighter than ||, so KeypadMultiply switches without the delay check
                // while Shift+8 waits for checkBoxSwitchDelayTime. When not holding, a toggle is
                // allowed at once, and while the key is held PressAgain paces the toggles.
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

            // For Sum Changing
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // On the first pass, Enter walks forward one sum at a time and counts
                // questionsCompleted. After the player has gone back, it jumps to the next index
                // after the current one that is not in completedQuestions. Once reachedEnd is set
                // and the last sum is in that list, the search wraps to the start.
                if (selectedSum < totalGivenSums.Length - 1)
                {
                    if (!firstEntered)
                    {
                        firstEntered = true;
                    }

                    if (selectedSum >= questionsCompleted)
                    {
                        selectedSum += 1;
                        questionsCompleted += 1;
                    }
                    else
                    {
                        int oldSel = selectedSum;

                        for (int i = oldSel + 1; i < totalGivenSums.Length; i++)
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
                                for (int i = oldSel + 1; i < totalGivenSums.Length; i++)
                                {
                                    if (!completedQuestions.Contains(i))
                                    {
                                        selectedSum = i;
                                        break;
                                    }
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
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
                else
                {
                    // On the last sum, Enter goes to the lowest index not in completedQuestions,
                    // and if there is none selectedSum stays.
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
            }

            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                if (selectedSum < totalGivenSums.Length - 1)
                {
                    selectedSum += 1;
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
            }

            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                if (selectedSum > 0)
                {
                    selectedSum -= 1;
                    totalGivenSums[selectedSum].GetComponent<Button>().onClick.Invoke();
                }
            }

            if (Input.GetKey(KeyCode.KeypadMultiply) && Input.GetKey(KeyCode.Alpha8) && timeSinceLastSwitch >= checkBoxSwitchDelayTime)
            {
                if (!holding)
                {
                    pressedButton = true;
                }

                SwitchCheckBox();
                timeSinceLastSwitch = 0;
            }
            if (Input.GetKeyUp(KeyCode.KeypadMultiply) && Input.GetKeyUp(KeyCode.Alpha8))
            {
                pressedButton = false;
                holding = false;
                StopCoroutine(PressAgain());
            }

            // Releasing Shift returns focus to the answer field after 0.01 seconds.
            if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
            {
                Invoke("InvokeSelectedButton", 0.01f);
            }

            // Holding Backspace or Delete opens a 0.25 second window, renewed while the key stays
            // down. During it the left-to-right caret step is skipped.
            if (Input.GetKey(KeyCode.Backspace) || Input.GetKey(KeyCode.Delete))
            {
                if (!isInBackSpace)
                {
                    isInBackSpace = true;
                    isInputedNumber = false;
                    StartCoroutine(backSpaceCooldown());
                }

            }
        }

        // Left-to-right rows of 15 or more characters with the caret at 0 or 1 highlight box 14
        // only.
        if (isAnsLeftToRight && !isDirectDivMode && answerTextField.text.Length >= 15)
        {
            if (answerTextField.caretPosition == 0 || answerTextField.caretPosition == 1)
            {
                for (int i = 0; i < highlightImages.Length; i++)
                {
                    if (i == 14)
                    {
                        highlightImages[i].SetActive(true);
                    }
                    else
                    {
                        highlightImages[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the checkbox index one step and flips that box. The step goes down, wrapping to the
    /// last box, for right-to-left answers, and up, wrapping to 0, for left-to-right answers. It
    /// acts only while pressedButton is set. After a first toggle, holding is set and PressAgain
    /// re-arms after 0.3 seconds.
    /// </summary>
    private void SwitchCheckBox()
    {
        if (!isAnsLeftToRight)
        {
            if (pressedButton)
            {
                if (currectSelectedCheckBox > 0)
                {
                    currectSelectedCheckBox -= 1;
                }
                else
                {
                    currectSelectedCheckBox = checkBoxes.Length - 1;
                }


                checkBoxes[currectSelectedCheckBox].isOn = (!checkBoxes[currectSelectedCheckBox].isOn);

                if (!holding)
                {
                    pressedButton = false;
                    holding = true;
                    StartCoroutine(PressAgain());
                }
            }
        }
        else
        {
            if (pressedButton)
            {
                if (currectSelectedCheckBox < checkBoxes.Length - 1)
                {
                    currectSelectedCheckBox += 1;
                }
                else
                {
                    currectSelectedCheckBox = 0;
                }


                checkBoxes[currectSelectedCheckBox].isOn = (!checkBoxes[currectSelectedCheckBox].isOn);

                if (!holding)
                {
                    pressedButton = false;
                    holding = true;
                    StartCoroutine(PressAgain());
                }
            }
        }

    }

    

    /// <summary>
    /// Empties both rows, resets InputLogic's caret and fetch state, and nulls currentHighlights
    /// and currentInputs so they are chosen again for the current mode. HighlightImage(0) runs
    /// before the null, so it still uses the previous highlight set. Box methods that read
    /// currentInputs need NewInputLogic or InputLogic to set it again first.
    /// </summary>
    public void ClearAllInputFields()
    {
        currentPos = 0;
        HighlightImage(0);

        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = "";
        }

        for (int i = 0; i < texts2.Length; i++)
        {
            texts2[i].text = "";

        }

        lastSelectedSum = 0;
        maxValue = 0;
        lastSelectedSum = 0;
        currentHighlights = null;
        currentInputs = null;
    }


    #endregion

    /// <summary>
    /// One sum's generated numbers, two by default. SetAllNumbersOnManager fills them and
    /// StartGameTimer zeroes them.
    /// </summary>
    [System.Serializable]
    public class SingleSumDiv
    {
        public double[] singleDivisionSumNumbers = new double[2];
    }
}
