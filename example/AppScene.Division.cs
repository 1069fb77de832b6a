// Mode 2, mental division and direct division: its settings rows, its gameplay screen (ten question
// buttons, the two operands, the answer boxes and the check boxes) and its ten result rows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Designer;

public partial class AppScene
{
    partial void BuildDivision()
    {
        var rows = settingsRows[2];
        Set(division, "_answerTypeDD", Dropdown("AnswerType", rows, division._OnAnswerTypeChanged));
        Set(division, "_questionTypeDD", Dropdown("QuestionType", rows, division._OnQuestionTypeChanged));
        Set(division, "_timerDD", Dropdown("TimerEnable", rows, division._OnTimerSettingChanged));
        Set(division, "_concentrationDD", Dropdown("ConcentrationTime", rows, division._OnConcentrationTimerChanged));
        Set(division, "AnswerTypesString", "Answer type");
        Set(division, "QuestionTypeString", "Question type");
        Set(division, "TimerEnableString", "Timer");
        Set(division, "ConsentrationTimeString", "Concentration time");
        Set(division, "ConsentrationTime", new[] { "3", "5", "10" });
        // Seconds for a game of ten questions, by the divisor's digit count (1 to 5; direct division uses the last).
        division.TimerSet = new[] { 300, 420, 540, 660, 780 };
        // The engine's loader gives serialized lists and [Serializable] elements their empty instances.
        division.completedQuestionsMain = new List<int>();
        division.allSumNumbers = Enumerable.Range(0, 10).Select(_ => new MentalDivisionLogic.SingleSumDiv()).ToArray();

        var panel = gameplayPanels[2];
        division.selectedSumText = Text("QuestionNumber", panel, "Q1");
        Set(division, "numberPlacesText", new[] { Text("Dividend", panel), Text("Divisor", panel) });
        Set(division, "checkBoxes", DivisionCheckBoxes(panel));
        Set(division, "checkBoxSwitchDelayTime", 0.2f);

        // Box 0 is the units box, on the right; the boxes are laid out from the left.
        division.highlightImages = DivisionRow("DecimalHighlights", "Highlight", 16, panel, true, (n, p) => Image(n, p, "BoxHighlight", false).gameObject);
        Set(division, "texts", DivisionRow("DecimalBoxes", "Box", 16, panel, true, (n, p) => Input(n, p)));
        division.highlightImages2 = DivisionRow("DirectHighlights", "DirectHighlight", 5, panel, false, (n, p) => Image(n, p, "BoxHighlight", false).gameObject);
        Set(division, "texts2", DivisionRow("DirectBoxes", "DirectBox", 5, panel, false, (n, p) => Input(n, p)));

        // The field takes the keys behind the boxes; its own text is not drawn, the boxes show the answer.
        var answer = Input("AnswerField", panel, 18, division._OnInputFieldChange);
        answer.textComponent = Text("AnswerFieldText", answer.gameObject);
        answer.textComponent.gameObject.SetActive(false);
        Host.covered[answer.gameObject] = answer.textComponent.gameObject;
        Set(division, "answerTextField", answer);
        division.FinishButton = finishButton;

        var questions = Obj("Questions", panel);
        division.totalGivenSums = Enumerable.Range(1, 10).Select(n =>
        {
            var button = Button("Q" + n, questions);
            var sum = button.gameObject.AddComponent<DivisionSumButtonLogic>();
            Set(sum, "mentalDivisionLogic", division);
            Set(sum, "SumStateImage", Image("Q" + n + "State", button.gameObject, "QuestionUnsolved"));
            sum.sumNumText = Text("Q" + n + "Number", button.gameObject);
            Set(sum, "numberFields", new[] { Text("Q" + n + "Dividend", button.gameObject), Text("Q" + n + "Divisor", button.gameObject) });
            sum.ansFields = Text("Q" + n + "Answer", button.gameObject);
            Set(sum, "isDefaultSum", n == 1);
            sum.sumNumber = n;
            // Ten-digit dividends: with five decimals the quotient fills the 16 boxes at most.
            Set(sum, "MinimumDigitsForOne", 1000000000L);
            Set(sum, "MaximumDigitsForOne", 9999999999L);
            sum.solvedQuesImage = Art("QuestionSolved");
            sum.seenQuesImage = Art("QuestionSeen");
            sum.unsolvedQuesImage = Art("QuestionUnsolved");
            sum.selectedSumImage = Art("QuestionSelected");
            return sum;
        }).ToArray();

        for (int n = 1; n <= 10; n++)
        {
            var row = Make<ShowDivisionResult>("Row" + n, resultPanels[2]);
            row.gameObject.AddComponent<Animator>();
            Set(row, "ResulNumber", n);
            Set(row, "mentalDivisionLogic", division);
            Set(row, "coloreImage", Image("Row" + n + "Mark", row.gameObject));
            Set(row, "numberFields", new[] { Text("Row" + n + "Dividend", row.gameObject), Text("Row" + n + "Divisor", row.gameObject) });
            Set(row, "correctAnsField", Text("Row" + n + "Correct", row.gameObject));
            Set(row, "userAnsField", Text("Row" + n + "Answer", row.gameObject));
            Set(row, "correctAnsSprite", Art("CorrectAnswer"));
            Set(row, "wrongAnsSprite", Art("WrongAnswer"));
        }
    }

    /// <summary>Ten check boxes; each one's second child is its check mark.</summary>
    Toggle[] DivisionCheckBoxes(GameObject panel)
    {
        var parent = Obj("CheckBoxes", panel);
        return Enumerable.Range(1, 10).Select(n =>
        {
            var toggle = Toggle("Check" + n, parent);
            Image("Check" + n + "Box", toggle.gameObject);
            Image("Check" + n + "Mark", toggle.gameObject, "CheckMark", false);
            toggle.onValueChanged.AddPersistentListener(_ => division._OnCheckBoxChecked(toggle));
            return toggle;
        }).ToArray();
    }

    /// <summary>A row of boxes under its own parent, made from the left; index 0 is the rightmost.</summary>
    static T[] DivisionRow<T>(string parentName, string name, int count, GameObject panel, bool active, System.Func<string, GameObject, T> make)
    {
        var parent = Obj(parentName, panel, active);
        var row = new T[count];
        for (int i = count - 1; i >= 0; i--) row[i] = make(name + i, parent);
        return row;
    }
}
