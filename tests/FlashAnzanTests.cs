// Flash anzan (mode 6): the 78 questions walked from details to flashed numbers to the answer box,
// the results sorted into rounds, and the rules those rest on.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Frames are stepped one by one to catch each flashed number together with its beep, and the
/// logic's private arrays are read through Field.
/// </summary>
public class FlashAnzanTests : GameTest
{
    FlashAnzanLogic Logic => Object.FindObjectOfType<FlashAnzanLogic>();
    /// <summary>
    /// Zero-based index of the current question.
    /// </summary>
    int Index => Field<int>(Logic, "curSum");

    void StartGame()
    {
        OpenApp();
        Run("click FlashAnzan", "click Start", "wait 4.1");
    }

    bool Answering => Field<GameObject>(Logic, "answerPanel").activeInHierarchy;

    /// <summary>Runs frames until the answer box shows; returns the numbers flashed on the way, one
    /// a beep (a number may follow an equal one).</summary>
    List<int> FlashedNumbers()
    {
        var shown = new List<int>();
        var number = Field<TextMeshProUGUI>(Logic, "numberText");
        var beep = Field<AudioSource>(Logic, "_BeepAudioSource");
        // A number is recorded on each frame where the beep count rises, so two equal numbers in a
        // row are still both counted; 3000 frames cap the loop.
        for (int i = 0, plays = beep.plays; i < 3000 && !Answering; i++)
        {
            host.Frame();
            if (beep.plays > plays) shown.Add(int.Parse(number.text));
            plays = beep.plays;
        }
        return shown;
    }

    [Fact]
    public void QuestionShowsDetailsThenFlashesNumbersThenTakesTheAnswer()
    {
        StartGame();
        // Return opens the details of round 1, question 1, which flashes 3 numbers.
        Run("key Return");
        Assert.Equal(0, Index);
        Assert.Equal("Round 1", Shown("Round"));
        Assert.Equal("Question 1", Shown("Question"));
        Assert.Equal("Numbers shown:  3", Shown("NumbersShown"));
        var beep = Field<AudioSource>(Logic, "_BeepAudioSource");
        var numbers = FlashedNumbers();
        Assert.Equal(3, numbers.Count);
        Assert.Equal(3, beep.plays);
        // The first question's numbers are single digits, and their sum is stored as
        // correctAns[0].
        Assert.All(numbers, n => Assert.InRange(n, 1, 9));
        Assert.Equal(numbers.Sum(), Field<int[]>(Logic, "correctAns")[0]);
        Assert.Equal("Question 1", Shown("AnswerQuestion"));

        // A trailing letter is ignored when the answer is taken.
        Run("type " + numbers.Sum() + "x", "key Return");
        Assert.Equal(numbers.Sum(), Field<int[]>(Logic, "userGivenAns")[0]);
        Assert.Equal("Question 2", Shown("Question"));
        Assert.Equal(1, Index);

        FlashedNumbers();
        // Without Return the answer is taken on time: the box is still there at 4.9 seconds, and
        // by 5.1 the typed 7 is stored and Submit is selected.
        Run("type 7", "wait 4.9");
        Assert.NotNull(host.Find("Answer"));
        Run("wait 0.2");
        Assert.Equal(7, Field<int[]>(Logic, "userGivenAns")[1]);
        Assert.Equal("Question 3", Shown("Question"));
        Assert.Contains("selected: Submit", Run("show"));
        NoErrors();
    }

    [Fact]
    public void ALoneMinusCountsAsAnEmptyAnswerByEnterOrByTime()
    {
        StartGame();
        Run("key Return");
        FlashedNumbers();
        // A lone minus stores 0, whether sent with Return or left until time runs out.
        Run("type -", "key Return");
        Assert.Equal("Question 2", Shown("Question"));
        FlashedNumbers();
        Run("type -");
        for (int i = 0; i < 1000 && Answering; i++) host.Frame();
        Assert.Equal("Question 3", Shown("Question"));
        Assert.Equal(new[] { 0, 0 }, Field<int[]>(Logic, "userGivenAns").Take(2));
        NoErrors();
    }

    [Fact]
    public void WholeGameSortsRowsIntoRoundsAndScoresTheRightOnes()
    {
        StartGame();
        var settings = Field<FlashAnzanLogic.GameModeSettings[]>(Logic, "gameModeSettings");
        // Null means nothing was typed for that question.
        var typed = new int?[78];
        int subtracted = 0;
        var correct = new int[78];
        for (int i = 0; i < 78; i++)
        {
            var numbers = FlashedNumbers();
            correct[i] = Field<int[]>(Logic, "correctAns")[i];
            Assert.Equal(settings[i]._NumberOfProblems, numbers.Count);
            Assert.Equal(numbers.Sum(), correct[i]);
            int mode = settings[i]._GameModeNumber;
            // In mode 1 every running sum stays positive, though some numbers are negative; in
            // mode 2 only the first number is positive and the result is never negative.
            if (mode == 1) Assert.All(Enumerable.Range(1, numbers.Count), n => Assert.True(numbers.Take(n).Sum() > 0));
            if (mode == 1) subtracted += numbers.Count(n => n < 0);
            if (mode == 2)
            {
                Assert.True(numbers[0] > 0 && numbers.Skip(1).All(n => n < 0));
                Assert.True(correct[i] >= 0);
            }
            // The cycle gives a right answer, one off by one, then a blank.
            typed[i] = (i % 3) switch { 0 => correct[i], 1 => correct[i] + 1, _ => null };
            if (typed[i] != null) Run("type " + typed[i]);
            // Question indexes 2, 15, 28 and so on are left to time out instead of pressing
            // Return.
            if (i % 13 == 2) while (Answering) host.Frame();
            else Run("key Return");
        }
        Assert.True(subtracted > 0);

        Assert.NotNull(host.Find("Round5Content"));
        // The 78 rows are split 16, 16, 16, 15, 15 over the five rounds.
        int[] perRound = { 16, 16, 16, 15, 15 };
        for (int r = 0; r < 5; r++) Assert.Equal(perRound[r], host.Find("Round" + (r + 1) + "Content").transform.childCount);
        // A question whose right answer is 0 never scores and never counts as wrong, whatever was
        // typed.
        bool Right(int i) => typed[i] == correct[i] && correct[i] != 0;
        for (int i = 0; i < 78; i++)
        {
            var row = Logic.ResultObjsFlash[i];
            Assert.Equal("Round" + settings[i]._RoundNumber + "Content", row.transform.parent.name);
            Assert.Equal("Q " + settings[i]._QuestionNumber, row.GetComponentsInChildren<TMP_Text>()[0].text);
            Assert.Equal(Right(i) ? settings[i]._Points.ToString() : "0", row.GetComponentsInChildren<TMP_Text>()[1].text);
            Assert.Equal(Right(i) ? "CorrectAnswer" : "WrongAnswer", row.GetComponent<Image>().sprite.name);
        }
        int right = Enumerable.Range(0, 78).Count(Right);
        Assert.Equal(right, Logic.totalCorrectFlashAAns);
        // Only typed answers that miss a nonzero result count as wrong; blanks do not.
        Assert.Equal(Enumerable.Range(0, 78).Count(i => typed[i] != null && correct[i] != 0 && !Right(i)), Logic.totalWrongFlashAAns);
        Assert.Contains("Score: Total score: " + right, Run("show"));
        NoErrors();
    }

    [Fact]
    public void BeepAndTimerTurnOffAndTheCountdownLengthensAndAllAreKept()
    {
        OpenApp();
        // Beep off, timer off and a 5-second concentration are still shown after leaving and
        // reopening, with BeepDropdown focused.
        Run("click FlashAnzan", "choose Beep 1", "choose FlashTimer 1", "choose FlashConcentration 1", "click Back", "click FlashAnzan");
        var show = Run("show");
        Assert.Contains("BeepDropdown: <Off>", show);
        Assert.Contains("FlashTimerDropdown: <Off>", show);
        Assert.Contains("FlashConcentrationDropdown: <5>", show);
        Assert.Contains("selected: BeepDropdown", show);
        // The longer countdown hides the round until 5.9 seconds and shows it by 6.1.
        Run("click Start", "wait 5.9");
        Assert.Null(host.Find("Round"));
        Run("wait 0.2");
        Assert.Equal("Round 1", Shown("Round"));
        Assert.Null(host.Find("GameTimer"));
        var beep = Field<AudioSource>(Logic, "_BeepAudioSource");
        // With the beep turned off its object is inactive and never plays, even once the answer
        // box appears.
        Assert.False(beep.gameObject.activeSelf);
        Run("wait 6.5");
        Assert.True(Answering);
        Assert.Equal(0, beep.plays);
        NoErrors();
    }

    [Fact]
    public void ANewGameKeepsNoAnswersOfTheLast()
    {
        StartGame();
        Run("type " + FlashedNumbers().Sum(), "key Return", "click Finish", "click Yes");
        Assert.Equal(1, Logic.totalCorrectFlashAAns);
        Assert.Equal("1", Logic.ResultObjsFlash[0].GetComponentsInChildren<TMP_Text>()[1].text);
        Assert.Contains("Score: Total score: 1", Run("show"));

        // A second game finished at once must start from zero totals and a reset first row.
        Run("click Achievements", "click Home", "click FlashAnzan", "click Start", "wait 6.2", "click Finish", "click Yes");
        Assert.Equal(0, Logic.totalCorrectFlashAAns);
        Assert.Equal("0", Logic.ResultObjsFlash[0].GetComponentsInChildren<TMP_Text>()[1].text);
        Assert.Equal("WrongAnswer", Logic.ResultObjsFlash[0].GetComponent<Image>().sprite.name);
        Assert.Contains("Score: Total score: 0", Run("show"));
        NoErrors();
    }
}
