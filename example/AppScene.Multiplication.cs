// Scene 1's part for mental multiplication (mode 1), laid out as a designer would in the editor: the
// settings rows, the small game (ten questions, vertical and horizontal), the heavy game (one
// 15- or 20-digit problem) and their result screens.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Designer;

public partial class AppScene
{
    /// <summary>The small sizes, in the order of the script's presets (VSumBoxImageWidthPreset, H_Values, TimerSetForSmallSum).</summary>
    static readonly int[] SmallMultiplicationSizes = { 2, 3, 4, 5, 6, 7, 8, 10, 12 };

    /// <summary>
    /// The settings come first, then the small and heavy games under gameplay panel 1, then the
    /// results; only HeavyGame is made with false.
    /// </summary>
    partial void BuildMultiplication()
    {
        var logic = multiplication;
        // Serialized lists and answer slots, as the loader fills them: empty lists, one entry per question.
        logic.RightRadioNumbers = new();
        // Both radio lists start empty, as the loader would leave them.
        logic.LeftRadioNumbers = new();
        logic.allSumNumbers = Enumerable.Range(0, 10).Select(_ => new MentalMultiplicationLogic.SingleSumMul()).ToArray();
        // Each call to Digits makes a separate answer, so no two questions share the same slots.
        logic.totalAns = Enumerable.Range(0, 10).Select(_ => Digits()).ToArray();
        logic.totalHeavyAns = Digits();
        // There are two empty strings, one for each of the heavy problem's two numbers.
        logic.allSumHeavyNumbers = new[] { "", "" };
        BuildMultiplicationSettings(logic);
        BuildSmallMultiplication(logic, Obj("SmallGame", gameplayPanels[1]));
        BuildHeavyMultiplication(logic, Obj("HeavyGame", gameplayPanels[1], false));
        BuildMultiplicationResults(logic);
    }

    void BuildMultiplicationSettings(MentalMultiplicationLogic logic)
    {
        var rows = settingsRows[1];
        Set(logic, "_answerTypeDD", Dropdown("AnswerType", rows, logic._OnAnswerTypeChanged));
        Set(logic, "_questionTypeDD", Dropdown("QuestionType", rows, logic._OnQuestionTypeChanged));
        // The question format is an object holding two toggles, not a dropdown, and that object is
        // what goes into _questionFormatDD.
        var format = Obj("QuestionFormat", rows);
        Text("QuestionFormatHeader", format);
        Set(logic, "V_questionTypeBox", Toggle("Vertical", format, logic._OnVerticalQuestionFormatChanged));
        Set(logic, "H_questionTypeBox", Toggle("Horizontal", format, logic._OnHorizontalQuestionFormatChanged));
        Set(logic, "_questionFormatDD", format);
        Set(logic, "_timerDD", Dropdown("Timer", rows, logic._OnTimerSettingChanged));
        Set(logic, "_concentrationDD", Dropdown("ConcentrationTime", rows, logic._OnConcentrationTimerChanged));

        Set(logic, "AnswerTypesString", "Answer type");
        Set(logic, "QuestionTypeString", "Question type");
        // Eleven types: the first nine line up with SmallMultiplicationSizes, and the last two, 15
        // and 20 digits, are the heavy game's two sizes.
        Set(logic, "QuestionTypes", new[] { "2 digits", "3 digits", "4 digits", "5 digits", "6 digits", "7 digits", "8 digits", "10 digits", "12 digits", "15 digits", "20 digits" });
        Set(logic, "QuestionFormatString", "Question format");
        Set(logic, "TimerEnableString", "Timer");
        Set(logic, "ConsentrationTimeString", "Concentration time");
        Set(logic, "ConsentrationTime", new[] { "3", "5", "10" });
        // Nine values, one for each small size in the same order; for example, 12 digits is the
        // ninth, 3000.
        logic.TimerSetForSmallSum = new[] { 300, 480, 600, 900, 1200, 1500, 1800, 2400, 3000 };
        // Two values, one for each heavy size.
        logic.TimerSetForLargeSum = new[] { 1500, 1800 };
    }

    /// <summary>An answer's digit slots, as the loader fills a serialized string array: empty strings.</summary>
    static MentalMultiplicationLogic.AnsDigitsMul Digits()
    {
        var digits = new MentalMultiplicationLogic.AnsDigitsMul();
        // Fill only writes into the array the class already allocated and leaves its length as is,
        // replacing each element with an empty string.
        System.Array.Fill(digits.singleDigitFromAnsMul, "");
        return digits;
    }

    void BuildSmallMultiplication(MentalMultiplicationLogic logic, GameObject small)
    {
        Set(logic, "smallSumGroup", small);
        var grid = Make<GridLayoutGroup>("Questions", small);
        logic.gridLayoutOfSums = grid;
        // The two cell size presets differ only in width, 360 and 560, with the height fixed at
        // 150.
        logic.gridLayoutSizesPreset = new[] { new Vector2(360, 150), new Vector2(560, 150) };
        logic.totalGivenSums = Enumerable.Range(1, 10).Select(n => SumButton(logic, grid.gameObject, n)).ToArray();

        var vertical = Obj("VerticalGame", small);
        Set(logic, "verticalAnsBox", vertical);
        logic.VselectedSumText = Text("VSelected", vertical);
        var vBox = Image("VSumBox", vertical, "SumBox");
        Set(logic, "VSumBoxImageObj", vBox.gameObject);
        // Each width is 160 plus 140 for each digit; for example, 2 digits gives 440 and 12 digits
        // gives 1840.
        Set(logic, "VSumBoxImageWidthPreset", SmallMultiplicationSizes.Select(n => 160f + 140 * n).ToArray());
        Set(logic, "V_NumberPlacesText", new[] { Text("VFirst", vBox.gameObject), Text("VSecond", vBox.gameObject) });
        // There are 12 check boxes and 24 answer boxes, twice as many, on the vertical box.
        Set(logic, "V_CheckBoxes", Enumerable.Range(1, 12).Select(n => CheckBox("VCheckBox" + n, vBox.gameObject, logic._OnCheckBoxChecked)).ToArray());
        Set(logic, "V_AnswerTextField", Enumerable.Range(1, 24).Select(n => AnswerBox("VAnswer" + n, vBox.gameObject, logic._OnInputFieldChange, logic._OnInputFieldSelect)).ToArray());

        // The horizontal game is made with false, while the vertical game above is not.
        var horizontal = Obj("HorizontalGame", small, false);
        Set(logic, "horizontalAnsBox", horizontal);
        logic.HselectedSumText = Text("HSelected", horizontal);
        // The transform stored is the selected text's own, so the two positions in
        // QuestionNumberPosPreset apply to that text.
        logic.HorizontalQuestionNumberTransfrom = logic.HselectedSumText.transform;
        logic.QuestionNumberPosPreset = new[] { new Vector2(-820, 210), new Vector2(-900, 210) };
        var hBox = Image("HSumBox", horizontal, "SumBox");
        Set(logic, "HBlueBoxObj", hBox.gameObject);
        Set(logic, "H_NumberPlacesText", new[] { Text("HFirst", hBox.gameObject), Text("HSecond", hBox.gameObject) });
        Set(logic, "EqualSignObj", Text("HEqual", hBox.gameObject, "=").gameObject);
        // The check box named "(n)" marks the highlight n places from the end.
        Set(logic, "H_CheckBoxes", Enumerable.Range(1, 12).Select(n => CheckBox($"HCheckBox({n})", hBox.gameObject, logic._OnCheckBoxChecked)).ToArray());
        // Only the highlight's Image is disabled, so its object stays active, and its glow child
        // is made with false.
        Set(logic, "H_HighLightBoxes", Enumerable.Range(1, 12).Select(n =>
        {
            var highlight = Image("HHighlight" + n, hBox.gameObject, "Highlight");
            highlight.enabled = false;
            Image("HHighlight" + n + "Glow", highlight.gameObject, "HighlightGlow", false);
            return highlight.gameObject;
        }).ToArray());
        var hAnswers = Image("HAnswerBox", horizontal, "AnswerBox");
        Set(logic, "HAnsBoxObj", hAnswers.gameObject);
        Set(logic, "H_AnswerTextField", Enumerable.Range(1, 24).Select(n => AnswerBox("HAnswer" + n, hAnswers.gameObject, logic._OnInputFieldChange, logic._OnInputFieldSelect)).ToArray());
        // Each vector is (200 + 100n, 60 + 50n, 110n); for example, 2 digits gives (400, 160, 220)
        // and 12 digits gives (1400, 660, 1320).
        Set(logic, "H_Values", SmallMultiplicationSizes.Select(n => new Vector3(200 + 100 * n, 60 + 50 * n, 110 * n)).ToArray());

        var radios = Obj("RadioButtons", small);
        // The left and right sets are both numbered 1 to 12 and share one parent, so only their
        // names and the left flag tell them apart.
        logic.Left_RadioToggle = Enumerable.Range(1, 12).Select(n => RadioButton("LeftRadio" + n, radios, logic, true, n)).ToArray();
        logic.Right_RadioToggle = Enumerable.Range(1, 12).Select(n => RadioButton("RightRadio" + n, radios, logic, false, n)).ToArray();
        // The radio button delay is 0.3 and the check box delay is 0.2, the same check box delay
        // the square root uses.
        Set(logic, "radioButtonSwitchDelayTime", 0.3f);
        Set(logic, "checkBoxSwitchDelayTime", 0.2f);
    }

    /// <summary>One question slot: its number as label, its state image, its two numbers and typed answer;
    /// the script adds its own click listener.</summary>
    static MultiplicationSumButtonLogic SumButton(MentalMultiplicationLogic logic, GameObject grid, int n)
    {
        var button = Button("Q" + n, grid).gameObject;
        var sum = button.AddComponent<MultiplicationSumButtonLogic>();
        Set(sum, "mentalMultiplicationLogic", logic);
        sum.sumNumText = Text("Q" + n + "Number", button);
        sum.SumStateImage = Image("Q" + n + "State", button, "QuestionUnsolved");
        // BigGroup and SmallGroup are one-element arrays, and only the small frame is made with
        // false.
        sum.BigGroup = new[] { Image("Q" + n + "BigFrame", button, "QuestionBigFrame").gameObject };
        sum.SmallGroup = new[] { Image("Q" + n + "SmallFrame", button, "QuestionSmallFrame", false).gameObject };
        var numbers = Obj("Q" + n + "Numbers", button);
        Set(sum, "numberFields", new[] { Text("Q" + n + "First", numbers), Text("Q" + n + "Second", numbers) });
        // The typed answer sits under the numbers object, beside the two factors.
        sum.ansFields = Text("Q" + n + "Answer", numbers);
        Set(sum, "isDefaultSum", n == 1);
        sum.sumNumber = n;
        sum.solvedQuesImage = Art("QuestionSolved");
        sum.seenQuesImage = Art("QuestionSeen");
        sum.unsolvedQuesImage = Art("QuestionUnsolved");
        sum.selectedSumImage = Art("QuestionSelected");
        return sum;
    }

    /// <summary>A check box: its background first, then the tick that the script shows while it is on.</summary>
    static Toggle CheckBox(string name, GameObject parent, System.Action<Toggle> onChecked)
    {
        var toggle = Toggle(name, parent);
        // The background is made before the tick, so the tick comes second among the children,
        // which is the order the summary gives.
        Image(name + "Background", toggle.gameObject, "CheckBox");
        Image(name + "Tick", toggle.gameObject, "CheckBoxTick", false);
        // The lambda ignores the bool and passes the toggle itself, so one handler can tell which
        // of the many boxes changed.
        toggle.onValueChanged.AddPersistentListener(_ => onChecked(toggle));
        return toggle;
    }

    /// <summary>A one-digit answer box.</summary>
    static TMP_InputField AnswerBox(string name, GameObject parent, UnityEngine.Events.UnityAction<string> onChanged, UnityEngine.Events.UnityAction<string> onSelect)
    {
        // Every one-digit box in this mode goes through here, so a change to the limit or the
        // content type reaches all of them.
        var field = Input(name, parent, 1, onChanged, onSelect);
        field.contentType = TMP_InputField.ContentType.IntegerNumber;
        return field;
    }

    /// <summary>A radio button numbered from 1, with its dot as first child; the script adds its own click listener.</summary>
    static GameObject RadioButton(string name, GameObject parent, MentalMultiplicationLogic logic, bool left, int number)
    {
        var button = Button(name, parent).gameObject;
        // The dot starts hidden and is made before the script is added.
        Text(name + "Dot", button, "\u25CF").gameObject.SetActive(false);
        var radio = button.AddComponent<RadioButtonLogic>();
        // The left flag and the number, counted from 1, are all that set one radio button apart
        // from the other 23.
        Set(radio, "isLeftRadioButton", left);
        Set(radio, "radioButtonNumber", number);
        Set(radio, "mentalMultiplicationLogic", logic);
        return button;
    }

    void BuildHeavyMultiplication(MentalMultiplicationLogic logic, GameObject heavy)
    {
        Set(logic, "hugeSumGroup", heavy);
        Set(logic, "maxTime", Text("HeavyTotalTime", heavy));
        var box = Image("HeavySumBox", heavy, "SumBox");
        logic.HeavyBlueSumBoxObj = box.gameObject;
        // Two box sizes, the same count as the two heavy sizes, differing only in width.
        logic.HeavyBlueSumBoxValues = new[] { new Vector2(1650, 300), new Vector2(1870, 300) };
        var numbers = new[] { Text("HeavyFirst", box.gameObject), Text("HeavySecond", box.gameObject) };
        Set(logic, "Heavy_NumberPlacesText", numbers);
        // There are 20 check boxes and 40 answer boxes, twice as many, with their own heavy
        // handlers instead of the small game's.
        Set(logic, "Heavy_CheckBoxes", Enumerable.Range(1, 20).Select(n => CheckBox("HeavyCheckBox" + n, box.gameObject, logic._OnHeavyCheckBoxChecked)).ToArray());
        Set(logic, "Heavy_AnswerTextField", Enumerable.Range(1, 40).Select(n => AnswerBox("HeavyAnswer" + n, box.gameObject, logic._OnHeavyInputFieldChange, logic._OnHeavyInputFieldSelect)).ToArray());
        var problem = box.gameObject.AddComponent<MultiplicationHeavySumButtonLogic>();
        Set(problem, "mentalMultiplicationLogic", logic);
        // The same numbers array is given to both the logic and the problem, so both refer to the
        // same two texts.
        Set(problem, "numberFields", numbers);
        Set(logic, "givenHeavySum", problem);
    }

    void BuildMultiplicationResults(MentalMultiplicationLogic logic)
    {
        var small = Obj("SmallResults", resultPanels[1]);
        Set(logic, "smallResultGroup", small);
        for (int n = 1; n <= 10; n++)
        {
            // Each row's Image is also set as its coloreImage below, so the mark sprite replaces
            // the row's own background.
            var row = Image("Row" + n, small, "ResultRow");
            row.gameObject.AddComponent<Animator>();
            var result = row.gameObject.AddComponent<ShowMultiplicationResult>();
            Set(result, "ResulNumber", n);
            Set(result, "mentalMultiplicationLogic", logic);
            Set(result, "numberFields", new[] { Text("Row" + n + "First", row.gameObject), Text("Row" + n + "Second", row.gameObject) });
            Set(result, "correctAnsField", Text("Row" + n + "Correct", row.gameObject));
            Set(result, "userAnsField", Text("Row" + n + "Answer", row.gameObject));
            Set(result, "coloreImage", row);
            Set(result, "correctAnsSprite", Art("CorrectAnswer"));
            Set(result, "wrongAnsSprite", Art("WrongAnswer"));
        }

        // The heavy result is made with false, while the ten small rows are not.
        var heavy = Image("HeavyResult", resultPanels[1], "ResultRow", false);
        Set(logic, "hugeResultGroup", heavy.gameObject);
        var show = heavy.gameObject.AddComponent<ShowHeavyMultiplicationResult>();
        Set(show, "mentalMultiplicationLogic", logic);
        Set(show, "numberFields", new[] { Text("HeavyResultFirst", heavy.gameObject), Text("HeavyResultSecond", heavy.gameObject) });
        var product = Obj("Product", heavy.gameObject);
        // 40 product slots, the same count as the 40 heavy answer boxes; the typed answer gets
        // another 40 below.
        Set(show, "correctAnsField", Enumerable.Range(1, 40).Select(n => Text("Product" + n, product)).ToArray());
        Set(show, "CorrectAnswerGameobject", product);
        var typed = Obj("Typed", heavy.gameObject);
        Set(show, "userAnsField", Enumerable.Range(1, 40).Select(n => Text("Typed" + n, typed)).ToArray());
        Set(show, "UserAnswerGameobject", typed);
        Set(show, "coloreImage", heavy);
        Set(show, "correctAnsSprite", Art("CorrectAnswer"));
        Set(show, "wrongAnsSprite", Art("WrongAnswer"));
        // The Right and Wrong images both start hidden, each with its own label.
        logic.correctAnsImage = Image("HeavyRight", heavy.gameObject, "CorrectAnswer", false).gameObject;
        Text("HeavyRightText", logic.correctAnsImage, "Right");
        logic.wrongAnsImage = Image("HeavyWrong", heavy.gameObject, "WrongAnswer", false).gameObject;
        Text("HeavyWrongText", logic.wrongAnsImage, "Wrong");
        // The same result script is also stored in ui's heavyMul field.
        Set(ui, "heavyMul", show);
    }
}
