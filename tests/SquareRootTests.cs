// Jobs of the square root drill (mode 5): the digits and their keys, Enter through the questions to
// the confirmation, and the results with their points.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SquareRootTests : GameTest
{
    /// <summary>
    /// Set only by Play, after the deal, so every helper that reads it needs Play to have run.
    /// </summary>
    MentalSquareRootLogic logic;

    void Play(params string[] settings)
    {
        OpenApp();
        Run("click SquareRoot");
        Run(settings);
        Run("click Start", "wait 4.5");
        logic = UnityEngine.Object.FindObjectOfType<MentalSquareRootLogic>();
    }

    string Selected => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
    /// <summary>
    /// The answer is a nine-character string with the point at index 3, e.g. "316.22777" for
    /// question 1.
    /// </summary>
    string Root(int question) => logic.totalGivenSums[question - 1].answer;
    /// <summary>
    /// Drops the point to give the eight digits typed in, e.g. "31622777".
    /// </summary>
    string Digits(int question) => Root(question).Replace(".", "");
    static bool Green(Graphic g) => g.color.g > 0.5f && g.color.r < 0.5f;
    static bool Red(Graphic g) => g.color.r > 0.5f && g.color.g < 0.5f;

    [Fact]
    public void DigitsFillTheBoxesLeftToRightUnderTheLayout()
    {
        Play();
        foreach (var sum in logic.totalGivenSums)
        {
            Assert.InRange(sum.randomGeneratedNumbers, 100000, 999999);
            // A six-digit number has a root from 316.2 to 999.9995, so the five-place answer
            // always has three digits before the point and fits the nine-place layout.
            Assert.Equal(Math.Round(Math.Sqrt(sum.randomGeneratedNumbers), 5).ToString("F5", CultureInfo.InvariantCulture), sum.answer);
        }
        Assert.Equal(logic.totalGivenSums[0].randomGeneratedNumbers.ToString(), Shown("Number"));
        Assert.Equal("Q1", Shown("SelectedQuestion"));

        // The point's place is skipped, so the fourth digit lands after it and the cursor moves to
        // Digit5, the fifth digit box.
        Run("type 1234");
        Assert.Equal("123.4____", Shown("Answer1"));
        Assert.Equal("Digit5", Selected);
        Run("type x");
        Assert.Equal("123.4____", Shown("Answer1"));
        Assert.Equal("Digit5", Selected);
        // The first Backspace on the empty box steps back without clearing, and the second clears
        // the fourth digit.
        Run("key Backspace", "key Backspace");
        Assert.Equal("123._____", Shown("Answer1"));
        // The stored answer keeps the shown form, underscores for blanks.
        Assert.Equal("123._____", logic.userGivenAnswers[0]);

        Run("click Digit1", "type 9");
        Assert.Equal("923._____", Shown("Answer1"));
        Run("key RightArrow");
        Assert.Equal("Digit3", Selected);
        // Three LeftArrows from Digit3 end on Digit1, so the arrow stops at the first box instead
        // of wrapping.
        Run("key LeftArrow", "key LeftArrow", "key LeftArrow");
        Assert.Equal("Digit1", Selected);
        NoErrors();
    }

    [Fact]
    public void RightToLeftFillsFromTheLastBoxAndIsKept()
    {
        Play("choose AnswerType 1");
        Assert.Equal(1, PlayerPrefs.GetInt("5_AnswerType"));
        // This answer type is saved under the mode-5 key, and the cursor starts on the last box.
        Assert.Equal("Digit8", Selected);
        Run("type 123");
        // Digits fill leftward from the last box, so typing 123 reads 321 at the end.
        Assert.Equal("___.__321", Shown("Answer1"));
        Assert.Equal("Digit5", Selected);
        Run("key Backspace");
        Assert.Equal("Digit6", Selected);
        Run("key Backspace");
        Assert.Equal("___.___21", Shown("Answer1"));
        NoErrors();
    }

    [Fact]
    public void QuestionAndCheckBoxKeys()
    {
        Play();
        Run("key KeypadMultiply", "wait 0.3", "key KeypadMultiply", "wait 0.3", "key KeypadDivide");
        Assert.Equal(new[] { true, false, false }, logic.checkBoxes.Take(3).Select(c => c.isOn));
        Assert.True(logic.checkBoxes[0].transform.GetChild(1).gameObject.activeSelf);
        Assert.False(logic.checkBoxes[1].transform.GetChild(1).gameObject.activeSelf);
        Run("wait 0.3", "hold LeftShift", "key *", "release LeftShift");
        Assert.True(logic.checkBoxes[1].isOn);
        Run("click Check5");
        Assert.True(logic.checkBoxes[4].transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("Digit1", Selected);

        Run("type 1", "hold LeftShift", "key =", "release LeftShift");
        Assert.Equal("Q2", Shown("SelectedQuestion"));
        Assert.Equal(logic.totalGivenSums[1].randomGeneratedNumbers.ToString(), Shown("Number"));
        // Moving to Q2 clears every check box and its marker.
        Assert.DoesNotContain(logic.checkBoxes, c => c.isOn || c.transform.GetChild(1).gameObject.activeSelf);
        Run("key KeypadPlus");
        Assert.Equal("Q3", Shown("SelectedQuestion"));
        Run("key KeypadMinus", "hold LeftShift", "key -", "release LeftShift", "wait 0.1");
        Assert.Equal("Q1", Shown("SelectedQuestion"));
        // Back on Q1, the typed 1 is kept and the cursor resumes after it.
        Assert.Equal("1", Get<TMP_InputField>("Digit1").text);
        Assert.Equal("Digit2", Selected);
        NoErrors();
    }

    [Fact]
    public void AFullLastBoxDropsTheCharactersOfTheKeysThatFollow()
    {
        Play();
        // All eight digits fill the last box; the characters from the shifted 8 and 7 are dropped,
        // while Shift+= still moves on to Q2.
        Run("type " + Digits(1), "hold LeftShift", "key 8", "key 7", "key =", "release LeftShift");
        Assert.Equal("Q2", Shown("SelectedQuestion"));
        Assert.Equal(Root(1), logic.userGivenAnswers[0]);
        Run("wait 2", "click Finish", "click Yes");
        Assert.Equal("36", Shown("Row1Points"));
        NoErrors();
    }

    [Fact]
    public void EnterWalksTheQuestionsAndOpensTheConfirmationAtTheEnd()
    {
        Play();
        Run("wait 2");
        for (int q = 1; q < 10; q++)
        {
            // Question 2 gets eight digits and is complete; every other question gets one digit
            // and stays incomplete.
            Run("type " + (q == 2 ? "22222222" : q.ToString()), "key Return");
            Assert.Equal("Q" + (q + 1), Shown("SelectedQuestion"));
        }
        // The last question is still blank: Enter wraps to the first question not complete, and
        // from there skips the complete second one.
        Run("key Return");
        Assert.Equal("Q1", Shown("SelectedQuestion"));
        Assert.Null(host.Find("Confirmation"));
        Run("key Return");
        Assert.Equal("Q3", Shown("SelectedQuestion"));

        Run("click Question10", "type 5", "key Return");
        Assert.NotNull(host.Find("Confirmation"));
        Assert.Equal("Yes", Selected);
        Run("key Return");
        Assert.NotNull(host.Find("Row10"));
        NoErrors();
    }

    [Fact]
    public void EnterOnTheLastOnlyConfirmsOnceEnterHasWalkedThere()
    {
        Play();
        Run("wait 2");
        // Every question gets one digit, so none is complete and Return from Q10 wraps to Q1
        // instead of confirming.
        for (int q = 1; q <= 10; q++) Run("click Question" + q, "type 7");
        Run("key Return");
        Assert.Null(host.Find("Confirmation"));
        Assert.Equal("Q1", Shown("SelectedQuestion"));
        for (int q = 1; q < 10; q++) Run("key Return");
        Assert.Equal("Q10", Shown("SelectedQuestion"));
        Run("key Return");
        Assert.NotNull(host.Find("Confirmation"));
        NoErrors();
    }

    [Fact]
    public void ResultsColourEachDigitAndPointsStopAtTheFirstWrongDigit()
    {
        Play();
        var wrong = Digits(2).ToCharArray();
        // Digit index 4 sits at character index 5 of the root, after the point, so the sixth typed
        // cell of row 2 turns red.
        wrong[4] = wrong[4] == '0' ? '1' : '0';
        Run("type " + Digits(1), "key Return", "type " + new string(wrong), "key Return", "wait 2", "click Finish", "click Yes");

        Assert.Equal(logic.totalGivenSums[0].randomGeneratedNumbers.ToString(), Shown("Row1Number"));
        Assert.Equal(Root(1), Shown("Row1Root"));
        for (int j = 1; j <= 9; j++)
        {
            Assert.Equal(Root(1)[j - 1].ToString(), Shown("Row1Typed" + j));
            Assert.True(Green(Get<TextMeshProUGUI>("Row1Typed" + j)));
            Assert.True(j == 6 ? Red(Get<TextMeshProUGUI>("Row2Typed" + j)) : Green(Get<TextMeshProUGUI>("Row2Typed" + j)));
            // The unanswered question shows blanks with the point in the fourth place.
            Assert.Equal(j == 4 ? "." : "_", Shown("Row3Typed" + j));
        }
        Assert.Equal(("8", "36"), (Shown("Row1CorrectDigits"), Shown("Row1Points")));
        // The correct-digit count includes digits after the wrong one, but points stop there: the
        // four digits before it score 10, against 36 for all eight.
        Assert.Equal(("7", "10"), (Shown("Row2CorrectDigits"), Shown("Row2Points")));
        Assert.Equal(("0", "0"), (Shown("Row3CorrectDigits"), Shown("Row3Points")));
        Assert.Equal("RightAnswer", Get<Image>("Row1Mark").sprite.name);
        Assert.Contains("CorrectAns", Get<Animator>("Row1").triggers);
        Assert.Equal("WrongAnswer", Get<Image>("Row2Mark").sprite.name);
        Assert.Empty(Get<Animator>("Row2").triggers);
        // 36 + 10 = 46.
        Assert.Equal("Total score: 46", Shown("Score"));

        Run("click Achievements");
        Assert.Equal(("1", "1"), (Shown("RightAnswers"), Shown("WrongAnswers")));
        NoErrors();
    }

    [Fact]
    public void TenRightAnswersScoreThePointsWithTheTimeBonus()
    {
        Play();
        Run("wait 2");
        for (int q = 1; q <= 10; q++)
        {
            Run("type " + Digits(q));
            Assert.Equal("QuestionSolved", logic.totalGivenSums[q - 1].SumStateImage.sprite.name);
            Run("key Return");
        }
        // The loop's last Return opens the confirmation, and this Return confirms it with Yes
        // focused.
        Run("key Return");

        float used = Field<float>(UnityEngine.Object.FindObjectOfType<UIPanelManager>(), "VisualGameplayTimer");
        // The score scales 360 points by 600 over the private used time: 120 seconds gives 1800,
        // shown without decimals, and other values are shown to three places.
        float score = 600f * 360 / used;
        Assert.Equal(360, logic.totalPoints);
        Assert.Equal("Total score: " + (score % 1 == 0 ? score.ToString() : score.ToString("F3")), Shown("Score"));
        Run("click Achievements");
        Assert.Equal(("10", "0"), (Shown("RightAnswers"), Shown("WrongAnswers")));
        NoErrors();
    }
}
