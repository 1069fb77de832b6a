// Flash anzan's part of scene 1 (mode 6): its settings rows, its gameplay screen (question details,
// flashed numbers, answer box), the 78 questions as set in the inspector, and the result rows
// sorted into five rounds.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Designer;

public partial class AppScene
{
    /// <summary>The 78 questions, in groups: round, how many questions, digits, seconds per number,
    /// numbers shown, points, game mode (0 all added, 1 mixed, 2 one large number then subtracted).
    /// Question numbers start again at 1 in each round.</summary>
    static readonly (int round, int count, int digits, float duration, int problems, float points, int mode)[] FlashQuestions =
    {
        (1, 4, 1, 1f, 3, 1, 0), (1, 4, 1, 1f, 5, 1, 0), (1, 4, 1, 0.8f, 5, 1, 0), (1, 4, 1, 0.8f, 8, 1, 0),
        (2, 4, 2, 1f, 3, 2, 0), (2, 4, 2, 1f, 5, 2, 0), (2, 4, 2, 0.8f, 5, 2, 0), (2, 4, 2, 0.8f, 7, 2, 0),
        (3, 4, 3, 1.2f, 3, 3, 0), (3, 4, 3, 1.2f, 5, 3, 0), (3, 8, 1, 1f, 5, 3, 1),
        (4, 8, 2, 1f, 5, 4, 1), (4, 7, 4, 1.5f, 3, 4, 0),
        (5, 5, 1, 1f, 5, 5, 2), (5, 5, 2, 1f, 5, 5, 2), (5, 5, 3, 1.2f, 4, 5, 2),
    };

    partial void BuildFlashAnzan()
    {
        var rows = settingsRows[6];
        Set(flashAnzan, "_beepAudioSettingsDD", Dropdown("Beep", rows, flashAnzan._OnBeepAudioSettingChanged));
        Set(flashAnzan, "_timerDD", Dropdown("FlashTimer", rows, flashAnzan._OnTimerSettingChanged));
        Set(flashAnzan, "_concentrationDD", Dropdown("FlashConcentration", rows, flashAnzan._OnConcentrationTimerChanged));
        Set(flashAnzan, "beepAudioSettingsString", "Beep");
        Set(flashAnzan, "TimerEnableString", "Timer");
        Set(flashAnzan, "ConsentrationTimeString", "Concentration time");
        Set(flashAnzan, "ConsentrationTime", new[] { "3", "5", "10" });

        // Each group is expanded count times into separate settings, so the list ends with one
        // entry per question.
        var questions = new List<FlashAnzanLogic.GameModeSettings>();
        // lastRound starts at 0, and no group has round 0, so the first group always resets the
        // count.
        int lastRound = 0, number = 0;
        foreach (var group in FlashQuestions)
        {
            // Numbering restarts only when the round changes from the previous group, so groups of
            // one round must stay next to each other; if a round came back later, its numbering
            // would restart from 1.
            if (group.round != lastRound) number = 0;
            lastRound = group.round;
            // Traced through the table, rounds 1 to 3 each hold 16 questions, rounds 4 and 5 hold
            // 15 (8 + 7 and 5 + 5 + 5), and the total comes to 78.
            for (int i = 0; i < group.count; i++)
                questions.Add(new FlashAnzanLogic.GameModeSettings
                {
                    _RoundNumber = group.round,
                    _QuestionNumber = ++number,
                    _NumberOfDigits = group.digits,
                    _Duration = group.duration,
                    _NumberOfProblems = group.problems,
                    _Points = group.points,
                    _GameModeNumber = group.mode
                });
        }
        // The array passed in holds all 78 settings, in table order.
        Set(flashAnzan, "gameModeSettings", questions.ToArray());
        Set(flashAnzan, "questionSliderDuration", 3f);

        var screen = gameplayPanels[6];
        // The details, the numbers and the answer box are each made with false, under the same
        // screen.
        var details = Obj("QuestionDetails", screen, false);
        Set(flashAnzan, "questionDetailsPanel", details);
        Set(flashAnzan, "roundNumberText", Text("Round", details));
        Set(flashAnzan, "questionNumberText", Text("Question", details));
        Set(flashAnzan, "questionDigits", Text("Digits", details));
        Set(flashAnzan, "questionProblemNumber", Text("NumbersShown", details));
        Set(flashAnzan, "questionDuration", Text("SecondsPerNumber", details));
        // The question slider is an Image using the SliderFill art, not a Slider component.
        Set(flashAnzan, "questionSlider", Image("QuestionTime", details, "SliderFill"));

        var numbers = Obj("Numbers", screen, false);
        Set(flashAnzan, "numbersPanel", numbers);
        Set(flashAnzan, "numberText", Text("Number", numbers));

        var answer = Obj("AnswerBox", screen, false);
        Set(flashAnzan, "answerPanel", answer);
        Set(flashAnzan, "AroundNumberText", Text("AnswerRound", answer));
        Set(flashAnzan, "AquestionNumberText", Text("AnswerQuestion", answer));
        // The 8 allows a longer answer than the one-digit boxes of the other modes, and
        // integer-only input blocks anything but a number.
        var field = Input("Answer", answer, 8);
        field.contentType = TMP_InputField.ContentType.IntegerNumber;
        Set(flashAnzan, "answerBoxInputField", field);
        Set(flashAnzan, "answerSlider", Image("AnswerTime", answer, "SliderFill"));

        Set(flashAnzan, "_BeepAudioSource", Make<AudioSource>("BeepSound", screen));
        // Clicking Submit passes false to setConfirmationPanel, and the button is stored on
        // buttons rather than on flashAnzan.
        buttons.FlashASubmitBtn = Button("Submit", screen, () => ui.setConfirmationPanel(false), "Submit");

        var result = resultPanels[6];
        // There is one content parent for each round 1 to 5, with round r at index r - 1; a group
        // with round 6 in the table would have no parent here.
        var contents = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            var round = Obj("Round" + (i + 1), result);
            Text("RoundTitle", round, "Round " + (i + 1));
            contents[i] = Obj("Round" + (i + 1) + "Content", round);
        }
        Set(flashAnzan, "resultContentParent", contents);
        Set(flashAnzan, "correctAnsImage", Art("CorrectAnswer"));
        Set(flashAnzan, "wrongAnsImage", Art("WrongAnswer"));

        // The rows are all made under FlashRows rather than inside a round's content.
        var pool = Obj("FlashRows", result);
        // The pool has exactly questions.Count rows, which is 78, so each question has one row.
        flashAnzan.ResultObjsFlash = new GameObject[questions.Count];
        for (int i = 0; i < questions.Count; i++)
        {
            // Each row starts on the WrongAnswer art, and its label and points texts sit inside
            // their own boxes under Body.
            var row = Image("Row" + (i + 1), pool, "WrongAnswer").gameObject;
            var body = Obj("Body", row);
            Text("QuestionLabel", Obj("QuestionBox", body));
            Text("Points", Obj("PointsBox", body));
            flashAnzan.ResultObjsFlash[i] = row;
        }
    }
}
