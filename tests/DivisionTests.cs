// Mode 2: mental division (quotients to five decimals in 16 boxes) and direct division (exact
// quotients of ten-digit dividends in 5 boxes), played through the start's scenes.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact starts a division game and compares the shown question, the answer boxes and the
/// logic's public fields with a quotient worked out here.
/// </summary>
public class DivisionTests : GameTest
{
    MentalDivisionLogic Logic => UnityEngine.Object.FindObjectOfType<MentalDivisionLogic>();

    void StartGame(int questionType, int answerType = 0)
    {
        OpenApp();
        // Both dropdowns are set before Start, and the 5-second wait covers the countdown.
        Run("click Division", $"choose AnswerType {answerType}", $"choose QuestionType {questionType}", "click Start", "wait 5");
    }

    /// <summary>
    /// The shown dividend and divisor are whole numbers, so parsing them under the current culture
    /// also holds under a comma culture.
    /// </summary>
    double Number(string name) => double.Parse(Shown(name));

    /// <summary>The shown question's quotient, rounded to five places as the rules ask.</summary>
    string Quotient() => Math.Round(Number("Dividend") / Number("Divisor"), 5).ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Joins the boxes from the highest index down to 0, so Box15 gives the first character and
    /// Box0 the last.
    /// </summary>
    string Boxes(string prefix, int count) => string.Concat(Enumerable.Range(0, count).Reverse().Select(i => Get<TMP_InputField>(prefix + i).text));

    /// <summary>A wrong answer of the same length: the last digit changed.</summary>
    static string Wrong(string answer) => answer[..^1] + (answer[^1] == '1' ? '2' : '1');

    [Fact]
    public void DivisionGameIsScoredAgainstTheRoundedQuotient()
    {
        StartGame(0);
        Assert.Equal("Q1", Get<TextMeshProUGUI>("QuestionNumber").text);
        var typed = new string[10];
        for (int q = 0; q < 10; q++)
        {
            Assert.Equal("Q" + (q + 1), Get<TextMeshProUGUI>("QuestionNumber").text);
            Assert.Equal(10, Shown("Dividend").Length);
            Assert.NotEqual(0, Number("Dividend") % Number("Divisor"));
            // The first 7 answers are right and the last 3 wrong, which the score and the
            // achievements must show as 7 and 3.
            typed[q] = q < 7 ? Quotient() : Wrong(Quotient());
            Run("type " + typed[q]);
            Assert.Equal(typed[q], Boxes("Box", 16).Trim());
            // Return moves to the next question; after the tenth, the confirmation is open.
            Run("key Return", "wait 0.1");
        }
        Assert.NotNull(host.Find("Confirmation"));
        Run("click Yes");
        for (int n = 1; n <= 10; n++)
        {
            Assert.Equal(typed[n - 1], Get<TextMeshProUGUI>($"Row{n}Answer").text);
            Assert.Equal(n <= 7 ? "CorrectAnswer" : "WrongAnswer", Get<UnityEngine.UI.Image>($"Row{n}Mark").sprite.name);
        }
        // The score number sits between markup tags, hence ">7<".
        Assert.Contains(">7<", Get<TextMeshProUGUI>("Score").text);
        Run("click Achievements");
        Assert.Equal("7", Get<TextMeshProUGUI>("RightAnswers").text);
        Assert.Equal("3", Get<TextMeshProUGUI>("WrongAnswers").text);
        Run("click Home");
        Assert.NotNull(host.Find("Division"));
        NoErrors();
    }

    [Fact]
    public void DirectDivisionTakesWholeQuotientsInFiveBoxes()
    {
        // QuestionType 5 selects direct division, which uses five DirectBox fields instead of the
        // Box fields.
        StartGame(5);
        Assert.True(Logic.isDirectDivMode);
        Assert.Null(host.Find("Box0"));
        for (int q = 0; q < 10; q++)
        {
            Assert.Equal(10, Shown("Dividend").Length);
            Assert.Equal(0, Number("Dividend") % Number("Divisor"));
            string answer = q == 0 ? Wrong(Quotient()) : Quotient();
            Assert.Equal(5, answer.Length);
            // The five-digit answer is typed with a point after two digits, and the boxes still
            // read the digits alone, e.g. "12.345" reads "12345".
            Run("type " + answer[..2] + "." + answer[2..]);
            Assert.Equal(answer, Boxes("DirectBox", 5));
            Run("key Return", "wait 0.1");
        }
        Run("click Yes");
        Assert.Contains(">9<", Get<TextMeshProUGUI>("Score").text);
        NoErrors();
    }

    [Fact]
    public void TypedPointIsTheDecimalPointUnderACommaCulture()
    {
        // Under a comma culture the typed "." is still taken as the decimal point, and the stored
        // value equals the rounded quotient.
        UseCulture(c => { c.NumberFormat.NumberDecimalSeparator = ","; c.NumberFormat.NumberGroupSeparator = "."; });
        StartGame(0);
        Run("type " + Quotient());
        Assert.Equal(Math.Round(Number("Dividend") / Number("Divisor"), 5), Logic.userGivenAnswers[0]);

        // AnswerType 1 fills from Box0 upward, so "5.2" reads "2.5" from Box15 down; after three
        // RightArrow steps a typed 1 gives "2.51".
        StartGame(0, 1);
        Run("type 5.2", "wait 0.3", "key RightArrow", "wait 0.3", "key RightArrow", "wait 0.3", "key RightArrow", "type 1");
        Assert.Equal("2.51", Boxes("Box", 16).Trim());
        Assert.Equal(2.51, Logic.userGivenAnswers[0]);
        Run("click Q2", "wait 0.1", "type 5", "wait 0.3", "key RightArrow", "type .", "wait 0.3", "key RightArrow", "type 2");
        Assert.Equal(5.2, Logic.userGivenAnswers[1]);
        NoErrors();
    }

    [Fact]
    public void FinishWaitsTwoSecondsAndOnlyAttemptedAnswersCountAsWrong()
    {
        StartGame(1);
        // Finish does nothing right after the start, and again straight after No; only after a
        // 2-second wait does it open the confirmation.
        Run("type " + Quotient(), "click Finish");
        Assert.Null(host.Find("Confirmation"));
        Run("key Return", "wait 0.1");
        Run("type " + Wrong(Quotient()), "wait 1.5", "click Finish", "click No");
        Assert.Null(host.Find("Confirmation"));
        Run("click Finish");
        Assert.Null(host.Find("Confirmation"));
        Run("wait 2", "click Finish", "click Yes");
        // An unanswered question shows 0, and only the one typed wrong answer counts as wrong, so
        // right and wrong are 1 each.
        Assert.Equal("0", Get<TextMeshProUGUI>("Row3Answer").text);
        Assert.Contains(">1<", Get<TextMeshProUGUI>("Score").text);
        Run("click Achievements");
        Assert.Equal("1", Get<TextMeshProUGUI>("RightAnswers").text);
        Assert.Equal("1", Get<TextMeshProUGUI>("WrongAnswers").text);
        NoErrors();
    }

    [Fact]
    public void QuestionTypeSetsTheDivisorDigitsAndTheTimeLimit()
    {
        var labels = new[] { "Div. 1 digit", "Div. 2 digits", "Div. 3 digits", "Div. 4 digits", "Div. 5 digits" };
        for (int type = 0; type < 5; type++)
        {
            OpenApp();
            Run("click Division");
            // Each OpenApp shows the label of the option chosen in the round before, proving the
            // choice was kept.
            if (type > 0) Assert.Equal(labels[type - 1], Get<TMP_Dropdown>("QuestionTypeDropdown").shownText);
            Run($"choose QuestionType {type}", $"choose TimerEnable {type % 2}", "click Start", "wait 5");
            Assert.False(Logic.isDirectDivMode);
            // Even types keep TimerEnable 0 and show the timer; odd types turn it off.
            Assert.Equal(type % 2 == 0, host.Find("GameTimer") != null);
            Assert.Equal(Logic.TimerSet[type], Logic.maxTimerTime);
            // The divisor has type + 1 digits, and each stored answer is the quotient rounded to
            // five places.
            Assert.All(Logic.totalGivenSums, s => Assert.Equal(type + 1, s.randomGeneratedNumbers[1].ToString().Length));
            Assert.All(Logic.totalGivenSums, s => Assert.Equal(Math.Round(s.randomGeneratedNumbers[0] / s.randomGeneratedNumbers[1], 5), s.answer));
        }
        NoErrors();
    }

    [Fact]
    public void TypedCharactersFillTheBoxesInTheAnswerDirection()
    {
        StartGame(0);
        Run("type 12");
        // In AnswerType 0 the first typed character goes into Box15.
        Assert.Equal("1", Get<TMP_InputField>("Box15").text);
        Run("type .");
        // A letter and a second point are ignored, the fractional part stops at five digits so a
        // typed 8 is dropped, and after RightArrow a 9 overwrites the last digit; Backspace then
        // leaves 12.3456.
        Assert.Equal("12.     ", Boxes("Box", 16));
        Run("type a.34567");
        Assert.Equal("12.34567", Boxes("Box", 16));
        Run("type 8");
        Assert.Equal("12.34567", Boxes("Box", 16));
        Run("key RightArrow", "type 9");
        Assert.Equal("12.34569", Boxes("Box", 16));
        Run("key Backspace");
        Assert.Equal(12.3456, Logic.userGivenAnswers[0]);

        StartGame(0, 1);
        Run("type 76543.21");
        Assert.Equal("12.34567", Boxes("Box", 16));
        Assert.Equal("7", Get<TMP_InputField>("Box0").text);
        Assert.Equal(12.34567, Logic.userGivenAnswers[0]);
        NoErrors();
    }

    [Fact]
    public void EnterSkipsCompletedQuestionsAndTheOtherKeysStep()
    {
        StartGame(0);
        string Question() => Get<TextMeshProUGUI>("QuestionNumber").text;
        // Minus on Q1 stays on Q1.
        Run("key Minus", "wait 0.1");
        Assert.Equal("Q1", Question());
        string first = Quotient();
        Run("type " + first, "key Return", "wait 0.1");
        // From Q2, two Minus presses reach Q1 and stop there, and Q1 still shows its earlier
        // answer.
        Run("type " + Quotient(), "key Minus", "key Minus", "wait 0.1");
        Assert.Equal("Q1", Question());
        Assert.Equal(first, Boxes("Box", 16).Trim());
        // Return skips the answered Q2 and lands on Q3; from Q10, Plus stays put and Return wraps
        // to the first open question, Q3.
        Run("key Return", "wait 0.1");
        Assert.Equal("Q3", Question());
        Run("click Q10", "key Plus", "wait 0.1");
        Assert.Equal("Q10", Question());
        Run("key Return", "wait 0.1");
        Assert.Equal("Q3", Question());

        // Leaving Q3 with KeypadMinus clears its check toggle and removes its mark.
        Run("click Check3");
        Assert.NotNull(host.Find("Check3Mark"));
        Run("key KeypadMinus", "wait 0.1");
        Assert.Equal("Q2", Question());
        Assert.False(Get<UnityEngine.UI.Toggle>("Check3").isOn);
        Assert.Null(host.Find("Check3Mark"));
        NoErrors();
    }
}
