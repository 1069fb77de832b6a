// Mode 5, the square root: its settings rows, its gameplay screen (ten question buttons, the number,
// eight one-digit answer boxes and eight check boxes) and its ten result rows.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Designer;

public partial class AppScene
{
    partial void BuildSquareRoot()
    {
        // Square root uses index 5 of the settings, gameplay and result arrays.
        var rows = settingsRows[5];
        Set(squareRoot, "_answerTypeDD", Dropdown("AnswerType", rows, squareRoot._OnAnswerTypeChanged));
        Set(squareRoot, "_timerDD", Dropdown("Timer", rows, squareRoot._OnTimerSettingChanged));
        Set(squareRoot, "_concentrationDD", Dropdown("Concentration", rows, squareRoot._OnConcentrationTimerChanged));
        Set(squareRoot, "AnswerTypesString", "Answer type");
        Set(squareRoot, "TimerEnableString", "Timer");
        Set(squareRoot, "ConsentrationTimeString", "Concentration time");
        Set(squareRoot, "ConsentrationTime", new[] { "3", "5", "10" });
        squareRoot.maxTimerTime = 600;
        Set(squareRoot, "checkBoxSwitchDelayTime", 0.2f);

        var panel = gameplayPanels[5];
        Set(squareRoot, "numberPlacesText", Text("Number", panel));
        squareRoot.selectedSumText = Text("SelectedQuestion", panel);

        var questions = Obj("Questions", panel);
        // The array is sized first and then filled, one button for each question 1 to 10.
        squareRoot.totalGivenSums = new SquareRootSumLogic[10];
        for (int i = 0; i < 10; i++)
        {
            int n = i + 1;
            var button = Button("Question" + n, questions, null, n.ToString());
            var sum = button.gameObject.AddComponent<SquareRootSumLogic>();
            Set(sum, "mentalSquareRootLogic", squareRoot);
            // GetChild(0) is read right after the button is made, before the answer box is added,
            // so the button's label must be its first child at that point.
            Set(sum, "sumNumText", button.transform.GetChild(0).GetComponent<TextMeshProUGUI>());
            sum.ansFields = Text("Answer" + n, Obj("AnswerBox" + n, button.gameObject));
            Set(sum, "isDefaultSum", i == 0);
            sum.sumNumber = n;
            // The state image is the button's own Image, not a separate State child as in the
            // addition buttons.
            sum.SumStateImage = button.GetComponent<Image>();
            sum.unsolvedQuesImage = Art("QuestionUnsolved");
            sum.seenQuesImage = Art("QuestionSeen");
            sum.solvedQuesImage = Art("QuestionSolved");
            squareRoot.totalGivenSums[i] = sum;
        }

        // The inspector shows each question's eight digit slots, blank.
        squareRoot.totalAns = new MentalSquareRootLogic.AnsDigitsSqrt[10];
        // Each question gets its own AnsDigitsSqrt, and Fill writes empty strings into the array
        // that class already allocated.
        for (int i = 0; i < 10; i++)
        {
            squareRoot.totalAns[i] = new MentalSquareRootLogic.AnsDigitsSqrt();
            System.Array.Fill(squareRoot.totalAns[i].singleDigitFromAnsSqrt, "");
        }

        var digits = Obj("Digits", panel);
        squareRoot.answerTextField = new TMP_InputField[8];
        for (int i = 0; i < 8; i++)
        {
            // The point goes in before the fourth digit box, so the children run Digit1 to Digit3,
            // Point, then Digit4 to Digit8: three digits before the point and five after.
            if (i == 3) Text("Point", digits, ".");
            squareRoot.answerTextField[i] = Input("Digit" + (i + 1), digits, 1, squareRoot._OnInputFieldChange, squareRoot._OnInputFieldSelect);
        }

        var checks = Obj("Checks", panel);
        squareRoot.checkBoxes = new Toggle[8];
        for (int i = 0; i < 8; i++)
        {
            Toggle box = null;
            // box is declared first so the lambda can capture it and pass the toggle itself; each
            // pass of the loop declares a new box, so every lambda gets its own toggle.
            box = Toggle("Check" + (i + 1), checks, _ => squareRoot._OnCheckBoxChecked(box));
            Image("Box", box.gameObject, "CheckBox");
            Image("Tick", box.gameObject, "CheckTick", false);
            squareRoot.checkBoxes[i] = box;
        }

        for (int i = 0; i < 10; i++)
        {
            string n = (i + 1).ToString();
            // The row is made with its result script already on it, and the number is set through
            // "ResultNumber", spelled as this script has it.
            var row = Make<ShowSquareRootResult>("Row" + n, resultPanels[5]);
            row.gameObject.AddComponent<Animator>();
            Set(row, "ResultNumber", i + 1);
            Set(row, "numberFields", Text("Row" + n + "Number", row.gameObject));
            Set(row, "correctAnsField", Text("Row" + n + "Root", row.gameObject));
            var typed = Obj("Row" + n + "Typed", row.gameObject);
            // There are nine typed slots per row against eight answer boxes.
            var slots = new TextMeshProUGUI[9];
            for (int j = 0; j < 9; j++) slots[j] = Text("Row" + n + "Typed" + (j + 1), typed);
            Set(row, "userAnsField", slots);
            Set(row, "CorrectDigitsField", Text("Row" + n + "CorrectDigits", row.gameObject));
            Set(row, "PointsField", Text("Row" + n + "Points", row.gameObject));
            Set(row, "coloreImage", Image("Row" + n + "Mark", row.gameObject));
            // This mode's correct sprite is RightAnswer, where the other result rows use
            // CorrectAnswer.
            Set(row, "correctAnsSprite", Art("RightAnswer"));
            Set(row, "wrongAnsSprite", Art("WrongAnswer"));
        }
    }
}
