// Mode 0, mental addition, laid out as a designer would in the editor: its settings rows, its
// gameplay screen (ten question buttons, the ten numbers of the chosen question, eleven column
// highlights over eleven one-digit answer boxes) and its ten result rows.
using System.Linq;
using TMPro;
using UnityEngine;
using static Designer;

public partial class AppScene
{
    partial void BuildAddition()
    {
        // Index 0 is this mode's slot in settingsRows, gameplayPanels and resultPanels alike, so
        // the same index must be used for all three.
        var rows = settingsRows[0];
        // Each dropdown is given the logic's handler, and the field name goes in as a string that
        // the compiler never checks, so it must match the field exactly as spelled, "colomn" and
        // "Highligt" included.
        Set(addition, "_answerTypeDD", Dropdown("AnswerType", rows, addition._OnAnswerTypeChanged));
        Set(addition, "_colomnHighligtDD", Dropdown("ColumnHighlight", rows, addition._OnColomnHighlightChanged));
        Set(addition, "_timerDD", Dropdown("TimerSetting", rows, addition._OnTimerSettingChanged));
        Set(addition, "_concentrationDD", Dropdown("ConcentrationTime", rows, addition._OnConcentrationTimerChanged));
        Set(addition, "AnswerTypesString", "Answer type");
        Set(addition, "ColomnHighlightString", "Column highlight");
        // Five column highlight choices, passed as strings.
        Set(addition, "ColomnHighlight", new[] { "1", "2", "3", "4", "5" });
        Set(addition, "TimerEnableString", "Timer");
        Set(addition, "ConsentrationTimeString", "Concentration time");
        // The same three concentration choices are given to every mode in this scene.
        Set(addition, "ConsentrationTime", new[] { "3", "5", "10" });
        // The calendar and the square root are given the same 600.
        addition.maxTimerTime = 600;
        // The engine's loader fills serialized arrays of serializable classes with instances.
        addition.allSumNumbers = Enumerable.Range(0, 10).Select(_ => new MentalAdditionLogic.SingleSumAdd()).ToArray();
        // Ten answer slots, the same count as the ten question buttons, the ten shown numbers and
        // the ten result rows.
        addition.totalAns = Enumerable.Range(0, 10).Select(_ => new MentalAdditionLogic.AnsDigitsAdd()).ToArray();

        var play = gameplayPanels[0];
        addition.selectedSumText = Text("SelectedQuestion", play);
        var questions = Obj("Questions", play);
        // The range runs 1 to 10, so the buttons are named Q1 to Q10 and n == 1 marks the first as
        // the default question.
        addition.totalGivenSums = Enumerable.Range(1, 10).Select(n => AdditionQuestion(questions, n)).ToArray();
        var numbers = Obj("Numbers", play);
        Set(addition, "numberPlacesText", Enumerable.Range(1, 10).Select(n => Text("Number" + n, numbers)).ToArray());
        var highlights = Obj("Highlights", play);
        // There are eleven highlights, one for each answer box, and each gets a "^" text as its
        // child; the array keeps GameObjects rather than Images.
        Set(addition, "highlighImageGroup", Enumerable.Range(1, 11).Select(n =>
        {
            // .gameObject is taken here so the highlight's own object is what the array holds and
            // what the mark is parented to.
            var highlight = Image("Highlight" + n, highlights, "ColumnHighlight").gameObject;
            Text("Highlight" + n + "Mark", highlight, "^");
            return highlight;
        }).ToArray());
        var boxes = Obj("AnswerBoxes", play);
        // Eleven boxes, Box1 to Box11, line up one-to-one with the eleven highlights above.
        addition.answerTextField = Enumerable.Range(1, 11).Select(n =>
        {
            // The 1 matches the one-digit answer boxes, and both the change and select handlers go
            // to the addition logic.
            var box = Input("Box" + n, boxes, 1, addition._OnInputFieldChange, addition._OnInputFieldSelect);
            // IntegerNumber lets the box take only a whole number, so letters are refused as they
            // are typed.
            box.contentType = TMP_InputField.ContentType.IntegerNumber;
            return box;
        }).ToArray();

        // The rows are numbered from 1, so row n shows question n.
        for (int n = 1; n <= 10; n++)
        {
            var row = Obj("Row" + n, resultPanels[0]);
            // The Animator is added with no controller assigned here.
            row.AddComponent<Animator>();
            var result = row.AddComponent<ShowAdditionResult>();
            Set(result, "ResulNumber", n);
            Set(result, "mentalAdditionLogic", addition);
            // The interpolated names keep every text unique across rows; for example, row 3's
            // seventh number is Row3Number7.
            Set(result, "numberFields", Enumerable.Range(1, 10).Select(k => Text($"Row{n}Number{k}", row)).ToArray());
            Set(result, "correctAnsField", Text($"Row{n}Sum", row));
            Set(result, "userAnsField", Text($"Row{n}Answer", row));
            Set(result, "coloreImage", Image($"Row{n}Mark", row));
            // Every row gets both sprites, so each row can show either mark by itself.
            Set(result, "correctAnsSprite", Art("CorrectAnswer"));
            Set(result, "wrongAnsSprite", Art("WrongAnswer"));
        }
    }

    /// <summary>A question button: its number label, its answer text and its state image; the script adds its own click listener.</summary>
    AdditionSumButtonLogic AdditionQuestion(GameObject parent, int n)
    {
        var button = Button("Q" + n, parent);
        // The logic goes on the button's own object, and no click handler is passed to Button.
        var question = button.gameObject.AddComponent<AdditionSumButtonLogic>();
        Set(question, "mentalAdditionLogic", addition);
        Set(question, "sumNumText", Text("Q" + n + "Number", button.gameObject));
        question.ansFields = Text("Q" + n + "Answer", button.gameObject);
        // The state image starts on the same art that is later stored as unsolvedQuesImage.
        question.SumStateImage = Image("Q" + n + "State", button.gameObject, "UnsolvedQuestion");
        question.solvedQuesImage = Art("SolvedQuestion");
        question.seenQuesImage = Art("SeenQuestion");
        question.unsolvedQuesImage = Art("UnsolvedQuestion");
        question.selectedSumImage = Art("SelectedQuestion");
        // Only question 1 is the default, so exactly one of the ten buttons is true here.
        Set(question, "isDefaultSum", n == 1);
        question.sumNumber = n;
        return question;
    }
}
