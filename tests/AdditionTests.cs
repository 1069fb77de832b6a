// Jobs of mental addition (mode 0): dealing and choosing questions, typing answers in both
// directions, moving between questions, confirming, results and achievements; and the game timer
// that ends a game at its limit.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdditionTests : GameTest
{
    MentalAdditionLogic Logic => Get<MentalAdditionLogic>("MentalAdditionLogic");


    /// <summary>
    /// Empty boxes add nothing to the text, so "123" means only that three digits were typed
    /// somewhere; a gap such as "1", "2", "", "9" would also read as "129", which is why one test
    /// checks the fields one by one.
    /// </summary>
    string Boxes() => string.Concat(Logic.answerTextField.Select(f => f.text));

    /// <summary>
    /// Returns the 1-based numbers of the eleven answer columns whose Highlight object can be
    /// found, e.g. {1, 2, 3} when a group of three at the left is lit.
    /// </summary>
    int[] Highlighted() => Enumerable.Range(1, 11).Where(n => host.Find("Highlight" + n) != null).ToArray();

    /// <summary>From the main menu to the first frames of play, with the given settings rows chosen.</summary>
    void Play(params string[] choices)
    {
        OpenApp();
        Run("click Addition");
        foreach (var choice in choices) Run("choose " + choice);
        // With the default concentration setting the two waits together reach the answer boxes,
        // and the Box1 check fails at once if the start delay grows past them.
        Run("click Start", "wait 4.1", "wait 0.6");
        Assert.NotNull(host.Find("Box1"));
    }

    /// <summary>The digits of a question's sum in the order a right-to-left player types them: groups from the right, each left to right.</summary>
    string RightToLeft(int question, int group)
    {
        // Expects an 11-digit sum; a shorter one would index past its end below.
        var sum = Logic.correctAnswers[question].ToString();
        // Group count is the ceiling of 11 / group, and group k covers the indices from max(0, 11
        // - group·(k+1)) up to 11 - group·k; for group 3 that gives 8-10, 5-7, 2-4, then the short
        // group 0-1.
        return string.Concat(Enumerable.Range(0, (11 + group - 1) / group)
            .SelectMany(k => Enumerable.Range(Math.Max(0, 11 - group * (k + 1)), Math.Min(group, 11 - group * k))).Select(i => sum[i]));
    }

    [Fact]
    public void StartingDealsTenQuestionsAndClickingOneShowsItsNumbers()
    {
        Play();
        var sums = Logic.totalGivenSums;
        Assert.Equal(10, sums.Length);
        for (int q = 0; q < 10; q++)
        {
            Assert.All(sums[q].randomGeneratedNumbers, n => Assert.Equal(10, n.ToString().Length));
            Assert.Equal(sums[q].randomGeneratedNumbers.Sum(), Logic.correctAnswers[q]);
            // Ten 10-digit numbers add up to between 100,000,000,000 / 10 = 10,000,000,000 and
            // 99,999,999,990, so every sum has exactly 11 digits.
            Assert.Equal(11, Logic.correctAnswers[q].ToString().Length);
        }
        Assert.Equal("Q1", Shown("SelectedQuestion"));
        Assert.Equal(sums[0].randomGeneratedNumbers[0].ToString(), Shown("Number1"));

        Run("click Q3");
        Assert.Equal("Q3", Shown("SelectedQuestion"));
        Assert.Equal(sums[2].randomGeneratedNumbers[9].ToString(), Shown("Number10"));
        Assert.Same(sums[2].selectedSumImage, sums[2].SumStateImage.sprite);
        Assert.Equal(1.15f, sums[2].SumStateImage.transform.localScale.x);
        // Q1 was on screen when play began, so it counts as seen, while Q2 was never opened and
        // keeps the unsolved sprite.
        Assert.Same(sums[0].seenQuesImage, sums[0].SumStateImage.sprite);
        Assert.Same(sums[1].unsolvedQuesImage, sums[1].SumStateImage.sprite);
        NoErrors();
    }

    [Fact]
    public void TypingFillsLeftToRightTheHighlightFollowsAndKeysEdit()
    {
        // Row index 2 of the ColumnHighlight setting means groups of three columns (index = group
        // size - 1, as in the theory below).
        Play("ColumnHighlight 2");
        Assert.Equal(new[] { 1, 2, 3 }, Highlighted());
        Run("type 123");
        Assert.Equal("123", Boxes());
        Assert.Equal(new[] { 4, 5, 6 }, Highlighted());
        // Substring(10) drops the "selected: " prefix of that line of the show output.
        Assert.Equal("Box4", Run("show").Split('\n').First(l => l.StartsWith("selected:")).Substring(10));

        Run("key a");
        Assert.Equal("123", Boxes());
        // A letter is not a digit, so box 4 stays empty and the stored answer is still the number
        // read from the filled boxes.
        Assert.Equal("", Logic.totalAns[0].singleDigitFromAnsAdd[3]);
        Assert.Equal(123, Logic.userGivenAnswers[0]);

        // LeftArrow steps back to box 3 and Delete clears it, so the highlight returns to the
        // first group of three.
        Run("key LeftArrow", "key Delete");
        Assert.Equal("12", Boxes());
        Assert.Equal(12, Logic.userGivenAnswers[0]);
        Assert.Equal(new[] { 1, 2, 3 }, Highlighted());
        Run("key RightArrow", "type 9");
        Assert.Equal(new[] { "1", "2", "", "9" }, Logic.answerTextField.Take(4).Select(f => f.text));
        NoErrors();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    public void RightToLeftFillsByColumnGroupsOfTheHighlightSetting(int group)
    {
        Play("AnswerType 1", $"ColumnHighlight {group - 1}");
        // Right to left starts on the first box of the rightmost group, the 0-based index 11 -
        // group; for group 2 that is field 9, with columns 10 and 11 lit.
        Assert.Equal(11 - group, Logic.currectSelectedAnsField);
        Assert.Equal(Enumerable.Range(12 - group, group), Highlighted());
        Run("type " + RightToLeft(0, group));
        Assert.Equal(Logic.correctAnswers[0].ToString(), Boxes());
        Assert.Equal(new[] { 0 }, Logic.completedQuestions);

        // Return moves on to Q2, which is then typed in the same group order.
        Run("key Return", "type " + RightToLeft(1, group));
        Assert.Equal("Q2", Shown("SelectedQuestion"));
        Assert.Equal(Logic.correctAnswers[1], Logic.userGivenAnswers[1]);
        NoErrors();
    }

    [Fact]
    public void RightToLeftReopenedQuestionPutsTheCursorOnTheShortLeftmostGroup()
    {
        Play("AnswerType 1", "ColumnHighlight 4");
        // With groups of five, ten digits fill indices 6-10 and 1-5, leaving index 0 alone as the
        // short leftmost group, so reopening Q1 must land there.
        Run("type 1234567890", "click Q2", "click Q1");
        Assert.Equal(0, Logic.currectSelectedAnsField);
        Run("type 9");
        Assert.Equal("9", Logic.answerTextField[0].text);
        NoErrors();
    }

    [Fact]
    public void KeysMoveBetweenQuestionsAsTheScriptSays()
    {
        Play();
        Run("key Return");
        Assert.Equal("Q2", Shown("SelectedQuestion"));
        // Shift with the + key steps forward and Shift with _ steps back; the keypad plus and
        // minus keys do the same without Shift.
        Run("hold LeftShift", "key +", "release LeftShift");
        Assert.Equal("Q3", Shown("SelectedQuestion"));
        Run("hold LeftShift", "key _", "release LeftShift");
        Assert.Equal("Q2", Shown("SelectedQuestion"));
        Run("key KeypadPlus", "key KeypadPlus");
        Assert.Equal("Q4", Shown("SelectedQuestion"));
        Run("key KeypadMinus");
        Assert.Equal("Q3", Shown("SelectedQuestion"));

        // Enter skips completed questions once it has been past them, and wraps from the last.
        Run("click Q1", "type 11111111111", "key Return", "type 22222222222", "key Return");
        Assert.Equal("Q3", Shown("SelectedQuestion"));
        Run("click Q1", "key Return");
        Assert.Equal("Q3", Shown("SelectedQuestion"));
        // From Q10, Return wraps to Q1 and then passes the completed Q1 and Q2, landing on Q3.
        Run("click Q10", "key Return");
        Assert.Equal("Q3", Shown("SelectedQuestion"));
        Assert.Same(Logic.totalGivenSums[1].solvedQuesImage, Logic.totalGivenSums[1].SumStateImage.sprite);
        NoErrors();
    }

    [Fact]
    public void AllAnsweredEnterOnTheLastConfirmsASecondEnterSubmitsAndResultsShowEachQuestion()
    {
        Play();
        for (int q = 0; q < 10; q++)
        {
            // Questions 3, 6 and 9 (q = 2, 5, 8) get a wrong answer, so 7 of the 10 are right.
            string answer = q % 3 == 2 ? "12345678901" : Logic.correctAnswers[q].ToString();
            Run("type " + answer, "key Return");
        }
        Assert.True(Logic.allAnsFilled);
        Assert.NotNull(host.Find("Confirmation"));
        // The confirmation puts Yes in focus, so the next Return submits.
        Assert.Equal("Yes", EventSystem().currentSelectedGameObject.name);
        // Copies are taken before submitting, so the checks below do not depend on the logic
        // keeping these arrays afterwards.
        long[] sums = Logic.correctAnswers.ToArray();
        var numbers = Logic.totalGivenSums.Select(s => s.randomGeneratedNumbers.ToArray()).ToArray();

        Run("key Return");
        string shown = Run("show");
        Assert.Contains("Scoreboard", shown);
        Assert.Contains($"Row1Answer: {sums[0]} (#56C38C)", shown);
        Assert.Contains("Row3Answer: 12345678901 (#2A2A2A)", shown);
        Assert.Contains("Row3Mark: [WrongAnswer]", shown);
        for (int n = 1; n <= 10; n++)
        {
            bool right = (n - 1) % 3 != 2;
            Assert.Equal(numbers[n - 1][4].ToString(), Shown($"Row{n}Number5"));
            Assert.Equal(sums[n - 1].ToString(), Shown($"Row{n}Sum"));
            Assert.Equal(right ? sums[n - 1].ToString() : "12345678901", Shown($"Row{n}Answer"));
            Assert.Equal(right ? "CorrectAnswer" : "WrongAnswer", Get<Image>($"Row{n}Mark").sprite.name);
            Assert.Equal(right, Get<Animator>($"Row{n}").triggers.Contains("CorrectAns"));
        }
        Assert.Equal("Total score: 7", Shown("Score"));
        // TotalTime follows maxTimerTime (2.00 when the timer test below sets it to 2), so 600.00
        // is the limit when nothing changes it.
        Assert.Equal("Total time: 600.00", Shown("TotalTime"));
        Assert.Matches(@"^\d+\.\d\d$", Shown("UsedTimeValue"));

        Run("click Achievements");
        Assert.Equal("7", Shown("RightAnswers"));
        Assert.Equal("3", Shown("WrongAnswers"));
        // A game played at once takes under ten seconds, shown as mm:ss.
        Assert.Matches(@"^00:0\d$", Shown("TimeTaken"));
        Run("click Home");
        Assert.NotNull(host.Find("Addition"));
        NoErrors();
    }

    [Fact]
    public void FinishWaitsOutTheDelayNoResumesAndYesCountsOnlyAttemptedAsWrong()
    {
        OpenApp();
        Run("click Addition", "click Start", "wait 4.1", "click Finish");
        Assert.Null(host.Find("Confirmation"));
        // A Finish click straight after the start is ignored; after two more seconds it opens the
        // confirmation.
        Run("wait 2", "click Finish");
        Assert.NotNull(host.Find("Confirmation"));
        Run("type 5");
        // While the confirmation is open, typed digits do not reach the answer boxes.
        Assert.Equal("", Boxes());

        Run("click No", "type 5", "wait 2", "click Finish", "click Yes");
        Assert.Equal("5", Shown("Row1Answer"));
        // An unattempted question shows 0 as its answer.
        Assert.Equal("0", Shown("Row2Answer"));
        Assert.Equal("Total score: 0", Shown("Score"));
        Run("click Achievements");
        Assert.Equal("0", Shown("RightAnswers"));
        // Only Q1, which was attempted, counts as wrong; the nine untouched questions are counted
        // in neither total.
        Assert.Equal("1", Shown("WrongAnswers"));
        NoErrors();
    }

    [Fact]
    public void SettingsAreKeptAndTheTimerSettingHidesTheClock()
    {
        OpenApp();
        Run("click Addition", "choose AnswerType 1", "choose ColumnHighlight 4", "choose TimerSetting 1", "choose ConcentrationTime 1", "click Back", "click Addition");
        // Substring(20) skips the "AnswerTypeDropdown: " prefix, which is 18 letters plus a colon
        // and a space.
        Assert.Equal("<Right to left>", Run("show").Split('\n').First(l => l.StartsWith("AnswerTypeDropdown")).Substring(20));
        // Settings are kept in PlayerPrefs under keys that start with "0_", the addition mode.
        Assert.Equal(new[] { 1, 4, 1, 1 }, new[] { "0_AnswerType", "0_HighlightedColumn", "0_TimerEnabled", "0_ConcentrationTime" }.Select(k => PlayerPrefs.GetInt(k)));

        Run("click Start", "wait 5.5");
        // A concentration time of 1 pushes the boxes past 5.5 seconds, and they appear by 6.1.
        Assert.Null(host.Find("Box1"));
        Run("wait 0.6");
        Assert.NotNull(host.Find("Box1"));
        Assert.Null(host.Find("GameTimer"));
        // Right to left with groups of five starts the cursor at 11 - 5 = 6.
        Assert.Equal(6, Logic.currectSelectedAnsField);
        NoErrors();
    }

    [Fact]
    public void GameTimerEndsTheGameAtItsLimit()
    {
        OpenApp();
        Run("click Addition");
        // The limit is set on the logic before Start, so that game runs with a 2-second limit.
        Logic.maxTimerTime = 2;
        Run("click Start", "wait 4.1");
        var start = DateTime.Now;
        // Frames run until a wall-clock instant, so the checks at 1.3 s and 2.5 s fall on either
        // side of the 2-second limit.
        FramesUntil(start.AddSeconds(1.3));
        Assert.Equal("00:01", Shown("GameTimer"));
        Assert.NotNull(host.Find("Box1"));
        FramesUntil(start.AddSeconds(2.5));
        Assert.Null(host.Find("Box1"));
        Assert.Equal("Total time: 2.00", Shown("TotalTime"));
        // The used time equals the limit, and nothing was typed, so the score is 0.
        Assert.Equal("2.00", Shown("UsedTimeValue"));
        Assert.Equal("Total score: 0", Shown("Score"));
        NoErrors();
    }

    static UnityEngine.EventSystems.EventSystem EventSystem() => UnityEngine.EventSystems.EventSystem.current;
}
