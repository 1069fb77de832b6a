// Jobs of mental multiplication (mode 1): small sizes in both formats with their check boxes, radio
// buttons and keys, the heavy 15- and 20-digit game, and a heavy type forcing the vertical format.
using System.Linq;
using BigInteger = System.Numerics.BigInteger;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MultiplicationTests : GameTest
{
    /// <summary>
    /// Looked up again on every read, so it finds whichever MentalMultiplicationLogic exists at
    /// that moment; tests that keep using one game copy it into a local first.
    /// </summary>
    static MentalMultiplicationLogic Logic => Object.FindObjectOfType<MentalMultiplicationLogic>();

    /// <summary>Opens the settings, applies the commands, starts and waits past the countdown and the deal.</summary>
    void Play(params string[] settings)
    {
        OpenApp();
        Run("click Multiplication");
        // Settings commands run on the mode's settings screen before Start; with none given, the
        // game starts with whatever that screen already shows, which the tests using the "V"
        // prefix treat as the vertical format.
        Run(settings);
        Run("click Start", "wait 5.2");
    }

    /// <summary>
    /// Parses both shown operands as BigInteger so 15- and 20-digit operands multiply exactly;
    /// prefix "V" reads VFirst and VSecond, and the result has no leading zeros or separators.
    /// </summary>
    string Product(string prefix) => (BigInteger.Parse(Shown(prefix + "First")) * BigInteger.Parse(Shown(prefix + "Second"))).ToString();
    /// <summary>
    /// Probes names prefix1 to prefixcount and counts those that exist; count is only an upper
    /// bound, e.g. Visible("VAnswer", 24) returning 6 means six of the 24 probed fields are
    /// present.
    /// </summary>
    int Visible(string prefix, int count) => Enumerable.Range(1, count).Count(n => host.Find(prefix + n) != null);
    /// <summary>
    /// The null-conditional read returns null when nothing is focused instead of throwing.
    /// </summary>
    static string Selected => EventSystem.current.currentSelectedGameObject?.name;
    /// <summary>
    /// Bumps the digit at index at by one modulo 10, so the result always differs there and keeps
    /// its length: "4521" at 1 gives "4621", and a 9 becomes 0.
    /// </summary>
    static string Wrong(string answer, int at) => answer.Remove(at, 1).Insert(at, ((answer[at] - '0' + 1) % 10).ToString());
    bool Green(string name) => Get<TMP_Text>(name).color.g > 0.7f;

    [Fact]
    public void SmallVerticalGameScoresEachAnswer()
    {
        // Question type 1 in this format gives six answer fields, three check boxes and a
        // three-digit second operand, as asserted below.
        Play("choose QuestionType 1");
        Assert.Equal(6, Visible("VAnswer", 24));
        Assert.Equal(3, Visible("VCheckBox", 12));
        Assert.Null(host.Find("HorizontalGame"));
        string wrong = null;
        for (int q = 1; q <= 10; q++)
        {
            Assert.Equal("Q" + q, Shown("VSelected"));
            Assert.Equal(Shown($"Q{q}First"), Shown("VFirst"));
            Assert.Equal(3, Shown("VSecond").Length);
            string answer = Product("V");
            // Question 4 alone gets a wrong answer, kept so its result row can be checked.
            if (q == 4) answer = wrong = Wrong(answer, 1);
            Run("type " + answer);
            // The first typed digit lands in the first box, so the default answer type fills left
            // to right.
            Assert.Equal(answer[0].ToString(), Get<TMP_InputField>("VAnswer1").text);
            // Return is not pressed on question 10; after the wait, one Return opens the
            // confirmation with Yes focused and the next confirms it.
            if (q < 10) Run("key Return");
        }
        Run("wait 2", "key Return");
        Assert.Equal("Yes", Selected);
        Run("key Return");
        Assert.Equal(9, Logic.totalCorrectMulAns);
        Assert.Equal(1, Logic.totalWrongMulAns);
        Assert.Equal(wrong, Shown("Row4Answer"));
        Assert.NotEqual(wrong, Shown("Row4Correct"));
        Assert.Equal("WrongAnswer", Get<Image>("Row4").sprite.name);
        Assert.Equal("CorrectAnswer", Get<Image>("Row5").sprite.name);
        // With one wrong answer the score line ends in the count of right answers.
        Assert.EndsWith(": 9", Shown("Score"));
        Run("click Achievements");
        Assert.Equal("9", Shown("RightAnswers"));
        Assert.Equal("1", Shown("WrongAnswers"));
        NoErrors();
    }

    [Fact]
    public void SmallHorizontalRightToLeftKeepsAnswersAcrossQuestions()
    {
        // Answer type 1 fills right to left; question type 7 gives a 10-digit first operand and 20
        // answer boxes.
        Play("choose AnswerType 1", "click Horizontal", "choose QuestionType 7");
        var logic = Logic;
        Assert.Null(host.Find("VerticalGame"));
        Assert.Equal(20, Visible("HAnswer", 24));
        Assert.Equal(10, Shown("HFirst").Length);
        // The sum box width comes from entry 7 of the private H_Values table, the same index as
        // the chosen question type.
        Assert.Equal(Field<Vector3[]>(logic, "H_Values")[7].x, Get<RectTransform>("HSumBox").sizeDelta.x);
        Assert.Equal(logic.gridLayoutSizesPreset[1], logic.gridLayoutOfSums.cellSize);
        string answer = Product("H");
        // Typing the reversed product puts its last digit in HAnswer20 first, so the boxes read in
        // order spell the product; boxes left of it stay empty.
        Run("type " + new string(answer.Reverse().ToArray()));
        Assert.Equal(answer[^1].ToString(), Get<TMP_InputField>("HAnswer20").text);
        Assert.Equal(BigInteger.Parse(answer), logic.userGivenAnswers[0]);

        Run("key KeypadPlus");
        Assert.Equal("Q2", Shown("HSelected"));
        // On a new question in this answer type the cursor starts at the last box again.
        Assert.Equal("HAnswer20", Selected);
        Run("hold LeftShift", "key Equals", "release LeftShift");
        Assert.Equal("Q3", Shown("HSelected"));
        // KeypadMinus and Shift+Minus each step back one question: Q3 to Q2 to Q1.
        Run("key KeypadMinus", "hold RightShift", "key Minus", "release RightShift");
        Assert.Equal("Q1", Shown("HSelected"));
        // The empty leading boxes add nothing to the concatenation, so this proves Q1's digits
        // survived the round trip through Q2 and Q3.
        Assert.Equal(answer, string.Concat(Enumerable.Range(1, 20).Select(n => Get<TMP_InputField>("HAnswer" + n).text)));

        Run("wait 2", "click Finish", "click Yes");
        Assert.Equal(1, logic.totalCorrectMulAns);
        Assert.Equal(0, logic.totalWrongMulAns);
        Assert.Equal(answer, Shown("Row1Answer"));
        // Only Q1 was answered: unanswered questions count neither right nor wrong, and their rows
        // show "0".
        Assert.Equal("0", Shown("Row2Answer"));
        NoErrors();
    }

    [Fact]
    public void CheckBoxesAndRadioButtonsToggleByClickAndKey()
    {
        Play("click Horizontal");
        // A highlight counts as lit only when its image is enabled and its glow object exists; a
        // radio counts as set when its dot object exists.
        bool Lit(int n) => Get<Image>("HHighlight" + n).enabled && host.Find($"HHighlight{n}Glow") != null;
        bool Dot(string radio) => host.Find(radio + "Dot") != null;

        // Check boxes pair with highlights counted from the other end: box 1 with highlight 12,
        // box 2 with 11.
        Run("click HCheckBox(1)");
        Assert.True(Get<Toggle>("HCheckBox(1)").isOn);
        Assert.NotNull(host.Find("HCheckBox(1)Tick"));
        Assert.True(Lit(12));
        // KeypadMultiply first turns the ticked box 1 off; the next press ticks box 2.
        Run("key KeypadMultiply");
        Assert.False(Get<Toggle>("HCheckBox(1)").isOn);
        Assert.False(Lit(12));
        Run("key KeypadMultiply");
        Assert.True(Get<Toggle>("HCheckBox(2)").isOn);
        Assert.True(Lit(11));

        // Left and right radios of one number are set together.
        Run("click LeftRadio3");
        Assert.True(Dot("LeftRadio3") && Dot("RightRadio3"));
        Run("key KeypadDivide");
        Assert.True(Dot("LeftRadio12") && Dot("RightRadio12"));
        Assert.False(Dot("LeftRadio3") || Dot("RightRadio3"));
        // After the 0.3-second wait, a second KeypadDivide moves the mark on to number 11.
        Run("wait 0.3", "key KeypadDivide");
        Assert.True(Dot("RightRadio11"));
        // Clicking a check box clears every right radio dot and sends focus back to the first
        // answer box.
        Run("click HCheckBox(1)");
        Assert.DoesNotContain(Logic.Right_RadioToggle, r => r.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("HAnswer1", Selected);

        Run("click Q2");
        // Switching questions clears both boxes and their highlights, so these marks are not kept
        // per question.
        Assert.False(Get<Toggle>("HCheckBox(1)").isOn || Get<Toggle>("HCheckBox(2)").isOn);
        Assert.False(Lit(11) || Lit(12));
        NoErrors();
    }

    [Fact]
    public void HeavyGameOf15DigitsRightAnswer()
    {
        Play("choose QuestionType 9");
        // After the 5.2-second wait the 25-minute clock already reads below 25 minutes.
        Assert.Contains("25:00", Shown("HeavyTotalTime"));
        Assert.StartsWith("24:", Shown("GameTimer"));
        Assert.Equal(15, Shown("HeavyFirst").Length);
        // Fifteen-digit operands give 30 answer boxes of the 40 probed and 15 check boxes of 20.
        Assert.Equal(30, Visible("HeavyAnswer", 40));
        Assert.Equal(15, Visible("HeavyCheckBox", 20));
        string answer = Product("Heavy");
        Run("type " + answer, "key KeypadMultiply");
        Assert.True(Get<Toggle>("HeavyCheckBox1").isOn);
        Assert.Equal(BigInteger.Parse(answer), Logic.userGivenHeavyAns);

        Run("wait 1", "click Finish", "click Yes");
        Assert.Equal("Right", Shown("HeavyRightText"));
        Assert.Null(host.Find("HeavyWrong"));
        // Product cells 1 to n spell the right product, and every typed digit is coloured green.
        Assert.Equal(answer, string.Concat(Enumerable.Range(1, answer.Length).Select(n => Shown("Product" + n))));
        Assert.All(Enumerable.Range(1, answer.Length), n => Assert.True(Green("Typed" + n)));
        Run("click Achievements");
        Assert.Equal("1", Shown("RightAnswers"));
        NoErrors();
    }

    [Fact]
    public void HeavyGameOf20DigitsColoursTheWrongDigit()
    {
        Play("choose QuestionType 10");
        Assert.Contains("30:00", Shown("HeavyTotalTime"));
        // The limit is 1800 seconds, i.e. 30 × 60.
        Assert.Equal(1800, Logic.maxTimerTime);
        Assert.Equal(40, Visible("HeavyAnswer", 40));
        // Index 5 is the sixth digit, so only Typed6 should lose its green colour while its
        // neighbours keep it.
        string answer = Wrong(Product("Heavy"), 5);
        Run("type " + answer, "wait 1", "click Finish", "click Yes");
        Assert.Equal("Wrong", Shown("HeavyWrongText"));
        Assert.False(Green("Typed6"));
        Assert.True(Green("Typed5") && Green("Typed7"));
        Run("click Achievements");
        Assert.Equal("0", Shown("RightAnswers"));
        Assert.Equal("1", Shown("WrongAnswers"));
        NoErrors();
    }

    [Fact]
    public void LongQuestionTypesDealEveryDigitAtRandom()
    {
        Play("choose QuestionType 8");
        var numbers = Enumerable.Range(1, 10).SelectMany(q => new[] { Shown($"Q{q}First"), Shown($"Q{q}Second") }).ToArray();
        Assert.All(numbers, n => Assert.Equal(12, n.Length));
        // A float keeps 24 significant bits, so a 12-digit operand survives a round trip through
        // float only if it is a multiple of at least 8192; finding one that changes shows the low
        // digits vary freely.
        Assert.Contains(numbers.Select(ulong.Parse), n => (ulong)(float)n != n);
    }

    [Fact]
    public void HeavyResultMarksEachRoundByItsOwnAnswer()
    {
        Play("choose QuestionType 10");
        Run("type " + Wrong(Product("Heavy"), 34), "wait 1", "click Finish", "click Yes");
        // The 20-digit round is answered wrong at index 34; the second round then checks that a
        // right 15-digit answer shows CorrectAnswer rather than the previous mark.
        Assert.Equal("WrongAnswer", Get<Image>("HeavyResult").sprite.name);

        Run("click Achievements", "click Home", "click Multiplication", "choose QuestionType 9", "click Start", "wait 5.2");
        Run("type " + Product("Heavy"), "wait 1", "click Finish", "click Yes");
        Assert.Equal("CorrectAnswer", Get<Image>("HeavyResult").sprite.name);
        Assert.Equal("Right", Shown("HeavyRightText"));
        NoErrors();
    }

    [Fact]
    public void HeavyCountdownRunOutShowsTheWholeLimitAsUsed()
    {
        OpenApp();
        Run("click Multiplication", "choose QuestionType 9");
        // Set before Start so the 15-digit round runs with a 2-second limit; this test relies on
        // index 0 being the one used by question type 9.
        Logic.TimerSetForLargeSum[0] = 2;
        Run("click Start", "wait 4.1");
        // Frames keep running on the real clock until the limit has passed.
        FramesUntil(System.DateTime.Now.AddSeconds(2.5));
        Assert.Null(host.Find("HeavyAnswer1"));
        // A round that runs out reports the whole limit as used time.
        Assert.Equal("2.00", Shown("UsedTimeValue"));
        NoErrors();
    }

    [Fact]
    public void HeavyQuestionTypeForcesVerticalFormat()
    {
        OpenApp();
        Run("click Multiplication", "click Horizontal");
        Assert.Equal(1, Logic.formatOfQuestion);
        Run("choose QuestionType 9");
        Assert.Null(host.Find("Horizontal"));
        Assert.True(Get<Toggle>("Vertical").isOn);
        Assert.Equal(0, Logic.formatOfQuestion);
        // The forced vertical format is saved under the mode-1 key, so reopening the settings
        // keeps it.
        Assert.Equal(0, PlayerPrefs.GetInt("1_QuestionFormat"));

        Run("click Back", "click Multiplication");
        Assert.Equal("15 digits", Get<TMP_Dropdown>("QuestionTypeDropdown").shownText);
        Assert.Null(host.Find("Horizontal"));
        Run("choose QuestionType 0");
        Assert.NotNull(host.Find("Horizontal"));
        // Bringing the Horizontal toggle back with type 0 leaves Vertical selected.
        Assert.True(Get<Toggle>("Vertical").isOn);
        NoErrors();
    }

    [Fact]
    public void EnterSkipsToUnfinishedQuestionsAndConfirmsOnlyWhenAllAreFilled()
    {
        Play();
        for (int q = 1; q <= 10; q++)
        {
            // Question 5 is left blank so Return after question 10 must jump back to it.
            if (q != 5) Run("type " + Product("V"));
            if (q < 10) Run("key Return");
        }
        Run("wait 2", "key Return");
        Assert.False(Logic.allAnsFilled);
        Assert.Null(host.Find("Confirmation"));
        Assert.Equal("Q5", Shown("VSelected"));
        Assert.Equal("QuestionSolved", Get<Image>("Q4State").sprite.name);
        Assert.Equal("QuestionSeen", Get<Image>("Q5State").sprite.name);

        Run("type " + Product("V"), "key Return");
        // With all ten filled, Return from Q5 goes to Q10 rather than straight to the
        // confirmation; only Return on Q10 opens it.
        Assert.Equal("Q10", Shown("VSelected"));
        Run("wait 0.1", "key Return");
        Assert.NotNull(host.Find("Confirmation"));
        Assert.Equal("Yes", Selected);
        NoErrors();
    }

    [Fact]
    public void APartlyTypedProblemClickedAgainStaysUnfinished()
    {
        Play();
        // One typed digit does not finish the problem, so clicking Q1 again and pressing Return
        // leaves it seen, not solved.
        Run("type 1", "click Q1", "key Return");
        Assert.Equal("QuestionSeen", Get<Image>("Q1State").sprite.name);
        Run("click Q10", "key Return");
        // From Q10, Return wraps to Q1 because it is still unfinished.
        Assert.Equal("Q1", Shown("VSelected"));
        NoErrors();
    }

    [Fact]
    public void EditingDigitsRebuildsTheAnswer()
    {
        Play();
        var logic = Logic;
        // Non-digits are rejected: the cursor stays on field 0 and the first digit slot stays
        // empty.
        Run("type x-");
        Assert.Equal(0, Field<int>(logic, "currectSelectedAnsField"));
        Assert.Equal("", logic.totalAns[0].singleDigitFromAnsMul[0]);
        string answer = Product("V");
        // LeftArrow then Backspace empties the third box, and the stored answer is rebuilt from
        // the rest: "123456" becomes 12456.
        Run("key Backspace", "type " + answer, "key LeftArrow", "key Backspace");
        Assert.Equal(BigInteger.Parse(answer.Remove(2, 1)), logic.userGivenAnswers[0]);
        Assert.Equal("", Get<TMP_InputField>("VAnswer3").text);
        Run("type " + answer[2]);
        Assert.Equal(BigInteger.Parse(answer), logic.userGivenAnswers[0]);
        NoErrors();
    }
}
