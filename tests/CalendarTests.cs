// Jobs of the calendar and the big calendar: the board in every date format, answers by day button
// and digit key, moving through the tiles, the confirmation after the last answer, results against
// the real weekday, and the big calendar behind special access.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game logic's private fields are read by name through Field, so what the board shows can be
/// checked against the stored dates, expected days and given answers.
/// </summary>
public class CalendarTests : GameTest
{
    /// <summary>
    /// The order matches the QuestionFormat options; strings are parsed with the invariant culture,
    /// so MMM stands for English month abbreviations.
    /// </summary>
    static readonly string[] Formats = { "dd - MM - yyyy", "dd - MMM - yyyy", "MM - dd - yyyy", "MMM - dd - yyyy", "yyyy - MM - dd", "yyyy - MMM - dd", "yyyy - dd - MM", "yyyy - dd - MMM" };
    /// <summary>
    /// Week is in DayOfWeek order with Sunday at 0, so Week[(int)date.DayOfWeek] gives the label a
    /// date should have.
    /// </summary>
    static readonly string[] Week = { "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };

    MentalCalendarLogic Logic => Get<MentalCalendarLogic>("MentalCalendarLogic");
    /// <summary>
    /// Zero-based index of the current tile; tile and Day button names count from 1.
    /// </summary>
    int Selected => Field<int>(Logic, "currentSelectedSum");
    string[] Dates => Field<string[]>(Logic, "storedDate");
    string[] Expected => Field<string[]>(Logic, "storedDatesDays");
    string[] Given => Field<string[]>(Logic, "userGivenAnswers");
    string Sprite(string name) => Get<Image>(name).sprite.name;

    /// <summary>
    /// Opens the mode, applies any settings, starts, then waits 4.1 seconds so the concentration
    /// countdown is over before the first answer.
    /// </summary>
    void Play(string mode, params string[] settings)
    {
        Run("click " + mode);
        Run(settings);
        Run("click Start", "wait 4.1");
    }

    /// <summary>Answers every tile from the current one with the day buttons (leftmost key Sunday):
    /// right where right(i) holds, else the next day.</summary>
    void AnswerAll(Func<int, bool> right)
    {
        // Starts at Selected instead of 0, so it carries on after earlier answers; each click is
        // expected to move on one tile.
        for (int i = Selected; i < Logic.maxSumCount; i++)
        {
            int day = Array.IndexOf(Week, Expected[i]);
            // With Sunday on the leftmost key, Day buttons 1 to 7 map to Sunday to Saturday; a
            // wrong answer is the next day, wrapping with % 7, e.g. expected SAT is index 6,
            // giving (6+1)%7 = 0 and so Day1.
            Run($"click Day{(right(i) ? day : (day + 1) % 7) + 1}");
        }
    }

    [Fact]
    public void EachFormatShowsRealDatesAndAnAnswerMovesOn()
    {
        OpenApp();
        for (int f = 0; f < Formats.Length; f++)
        {
            Play("Calendar", $"choose QuestionFormat {f}");
            // Every game has 130 dates; each must parse in the chosen format, fall between
            // 1600-01-01 and 2100-12-30, and carry its real weekday as the expected answer.
            Assert.Equal(130, Dates.Length);
            for (int i = 0; i < 130; i++)
            {
                var date = DateTime.ParseExact(Dates[i], Formats[f], CultureInfo.InvariantCulture);
                Assert.InRange(date, new DateTime(1600, 1, 1), new DateTime(2100, 12, 30));
                Assert.Equal(Week[(int)date.DayOfWeek], Expected[i]);
            }
            Assert.Equal(Dates[0], Shown("Question"));
            Assert.Equal(Dates[129], Shown("Date130/DateBox/Date"));
            Assert.Equal("CalendarHighlightedOrange", Get<Button>("Date1").spriteState.selectedSprite.name);

            // Day1 answers tile 1 with SUN, key 2 answers tile 2 with TUE (digits count days from
            // Sunday by default), and Skip leaves tile 3 empty, so the selection lands on index 3,
            // tile 4.
            Run("click Day1", "key 2", "click Skip");
            Assert.Equal(new[] { "SUN", "TUE", "" }, Given.Take(3));
            Assert.Equal("TUE", Shown("Date2/AnswerBox/Answer"));
            Assert.Equal(3, Selected);
            Assert.Equal(Dates[3], Shown("Question"));
            Assert.Equal("Date4", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);

            // Only the first two tiles were answered, so the wrong count is 2 minus right; the
            // skipped tile is not counted as wrong.
            int right = Enumerable.Range(0, 2).Count(i => Given[i] == Expected[i]);
            Run("wait 2.1", "click Finish", "click Yes", "click Achievements");
            Assert.Equal(right.ToString(), Shown("RightAnswers"));
            Assert.Equal((2 - right).ToString(), Shown("WrongAnswers"));
            Run("click Home");
        }
        NoErrors();
    }

    [Fact]
    public void RightDaysScoreUnderACultureWithOtherDayNames()
    {
        // Under a culture with other day abbreviations, the results must still show the English
        // labels from Week and mark the right day correct.
        UseCulture(c => c.DateTimeFormat.AbbreviatedDayNames = new[] { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa" });
        OpenApp();
        // AbbreviationDays option 0 gives three letters and option 1 two, so letters runs 3 then
        // 2, e.g. "WED"[..2] = "WE".
        for (int letters = 3; letters >= 2; letters--)
        {
            Play("Calendar", $"choose AbbreviationDays {3 - letters}");
            var day = DateTime.ParseExact(Dates[0], Formats[0], CultureInfo.InvariantCulture).DayOfWeek;
            Run($"click Day{(int)day + 1}", "wait 2.1", "click Finish", "click Yes");
            Assert.Equal(Week[(int)day][..letters], Shown("DateResult1/DayBox/Day"));
            Assert.Equal("CalendarCorrect", Sprite("DateResult1"));
            Run("click Achievements", "click Home");
        }
        NoErrors();
    }

    [Fact]
    public void LabelsAndKeysFollowTheLeftmostAndZerothKeys()
    {
        OpenApp();
        // LeftmostKey 2 puts Tuesday on Day1, so the labels run TU to MO; Timer 1 removes the game
        // timer.
        Play("Calendar", "choose LeftmostKey 2", "choose ZerothKey 3", "choose AbbreviationDays 1", "choose Timer 1");
        Assert.Equal(new[] { "TU", "WE", "TH", "FR", "SA", "SU", "MO" }, Enumerable.Range(1, 7).Select(i => Shown($"Day{i}/Day{i}Label")));
        Assert.Null(host.Find("GameTimer"));
        Assert.All(Expected, d => Assert.Contains(d, Week.Select(w => w.Substring(0, 2))));

        // ZerothKey 3 makes digit 0 mean Wednesday, day 3 from Sunday, and digit d mean (3 + d) %
        // 7: key 3 gives SA (Day5 greys), key 7 wraps back to WE, keypad 1 gives TH.
        Run("click Day1", "key 3");
        Assert.Equal(Color.gray, Get<Image>("Day5").color);
        Run("key 7", "key 0", "key Keypad1", "key Keypad7");
        Assert.Equal(new[] { "TU", "SA", "WE", "WE", "TH", "WE" }, Given.Take(6));
        Assert.Equal("CalendarSolved", Sprite("Date6"));
        Assert.Equal("CalendarUnsolved", Sprite("Date7"));
        Assert.Equal(Color.white, Get<Image>("Day5").color);

        // Keys 9, A and 8 answer nothing: the selection stays at 6 and tile 7 stays empty.
        Run("key 9", "key A", "key 8");
        Assert.Equal(6, Selected);
        Assert.Equal("", Given[6]);

        int right = Enumerable.Range(0, 6).Count(i => Given[i] == Expected[i]);
        bool firstRight = Given[0] == Expected[0];
        Assert.Equal("clicked No", Run("wait 2.1", "click Finish", "click No"));
        Run("wait 2.1", "click Finish", "click Yes");
        // The unanswered tile shows "-" and a wrong mark, yet only the 6 answered tiles count as
        // attempted, so the wrong count is 6 minus right.
        Assert.Equal("-", Shown("DateResult7/AnswerBox/Answer"));
        Assert.Equal("CalendarWrong", Sprite("DateResult7"));
        Assert.Equal(firstRight ? "CalendarCorrect" : "CalendarWrong", Sprite("DateResult1"));
        Assert.Equal(6, Logic.totalSumsAttemptedCalendar);
        Run("click Achievements");
        Assert.Equal(right.ToString(), Shown("RightAnswers"));
        Assert.Equal((6 - right).ToString(), Shown("WrongAnswers"));
        NoErrors();
    }

    [Fact]
    public void ReturnSpaceDownUpAndSkipMoveAsTheScriptSays()
    {
        OpenApp();
        Play("Calendar");
        // Three Day1 clicks answer tiles 1 to 3 and Up goes back to index 2; an Up sent straight
        // after it leaves the tile unchanged, so later presses are spaced by 0.1-second waits.
        Run("click Day1", "click Day1", "click Day1", "key UpArrow");
        Assert.Equal(2, Selected);
        Run("key UpArrow");
        Assert.Equal(2, Selected);
        Run("wait 0.1", "key UpArrow", "wait 0.1", "key DownArrow");
        Assert.Equal(3, Selected);
        // Return and Space each move on one tile and Skip one more, taking index 3 to 6.
        Run("wait 0.1", "key Return", "wait 0.1", "key Space", "click Skip");
        Assert.Equal(6, Selected);
        // Clicking a tile jumps back to it, and answering it returns the selection to index 6,
        // where it was.
        Run("click Date2");
        Assert.Equal(1, Selected);
        Assert.Equal(Dates[1], Shown("Question"));
        Run("click Day3");
        Assert.Equal("TUE", Given[1]);
        Assert.Equal(6, Selected);

        // Seven Up presses from index 6 stop at 0 and go no lower.
        for (int i = 0; i < 7; i++) Run("wait 0.1", "key UpArrow");
        Assert.Equal(0, Selected);
        // Holding Down repeats the step, covering 14 to 17 tiles in one second.
        Run("hold DownArrow", "wait 1", "release DownArrow");
        Assert.InRange(Selected, 14, 17);
        Run("click Date100");
        Assert.Equal(0.4852187f, Field<Scrollbar>(Logic, "scrollBar").value);
        Run("click Date120");
        Assert.Equal(0.9798587f, Field<Scrollbar>(Logic, "scrollBar").value);
        NoErrors();
    }

    [Fact]
    public void LastAnswerOpensTheConfirmationAndResultsCheckTheRealWeekday()
    {
        OpenApp();
        Play("Calendar");
        // Even tiles below 129 are answered right: indexes 0 to 128 hold 65 even numbers, so 65
        // right and 65 wrong out of 130; the last answer opens the confirmation with Yes focused.
        AnswerAll(i => i % 2 == 0 && i < 129);
        Assert.Equal("Yes", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        Assert.Contains("Submit your answers?", host.Show());
        Run("key Return");
        for (int i = 0; i < 130; i++)
        {
            var date = DateTime.ParseExact(Host.Plain(Shown($"DateResult{i + 1}/DateBox/Date")), Formats[0], CultureInfo.InvariantCulture);
            // Each result row shows the real weekday of its date, whatever answer was given.
            Assert.Equal(Week[(int)date.DayOfWeek], Shown($"DateResult{i + 1}/DayBox/Day"));
            Assert.Equal(i % 2 == 0 && i < 129 ? "CalendarCorrect" : "CalendarWrong", Sprite($"DateResult{i + 1}"));
        }
        // A normal calendar game builds no big result view.
        Assert.Null(host.Find("BigDateResultView"));
        Run("click Achievements");
        Assert.Equal("65", Shown("RightAnswers"));
        Assert.Equal("65", Shown("WrongAnswers"));
        NoErrors();
    }

    [Fact]
    public void BigCalendarOpensWithThePasskeyAndPlaysTwoHundredDates()
    {
        OpenApp();
        // BigCalendar is locked until special access succeeds, and a wrong passkey keeps it
        // locked.
        Assert.Equal("BigCalendar is not interactable", Run("click BigCalendar"));
        Run("click DateButton", "type wrong", "click Unlock");
        Assert.Equal("BigCalendar is not interactable", Run("click BigCalendar"));
        // The passkey is read from the UIPanelManager field rather than written out here.
        var passkey = Field<string>(UnityEngine.Object.FindObjectOfType<UIPanelManager>(), "SPECIAL_ACCESS_PASSKEY");
        Run("click Passkey", "type " + passkey, "click Unlock");
        Assert.Null(host.Find("SpecialAccess"));
        Assert.Null(host.Find("BlockButton"));

        // QuestionHighlight 1 switches the highlight sprite; the big calendar has 200 tiles named
        // BigDate, and none named Date.
        Play("BigCalendar", "choose QuestionHighlight 1");
        Assert.Contains("top bar: [BlueLogo] Big Calendar", host.Show());
        Assert.Equal(200, Logic.maxSumCount);
        Assert.Null(host.Find("Date1"));
        Assert.Equal("BigCalendarUnsolved", Sprite("BigDate200"));
        Assert.Equal("BigCalendarHighlighted", Get<Button>("BigDate1").spriteState.selectedSprite.name);
        // For i from 0 to 199, i % 4 == 0 holds 50 times, giving 50 right and 150 wrong.
        AnswerAll(i => i % 4 == 0);
        Assert.Equal("BigCalendarSolved", Sprite("BigDate200"));
        Assert.Equal(0.9923851f, Field<Scrollbar>(Logic, "scrollBar").value);
        Run("wait 0.1", "key Return");

        Assert.Null(host.Find("DateResult1"));
        Assert.Equal("200", Shown("BigDateResult200/NumberBox/Number"));
        Assert.Equal("CalendarCorrect", Sprite("BigDateResult1"));
        Assert.Equal("CalendarWrong", Sprite("BigDateResult2"));
        Assert.Equal(200, Logic.totalSumsAttemptedCalendar);
        Run("click Achievements");
        Assert.Equal("50", Shown("RightAnswers"));
        Assert.Equal("150", Shown("WrongAnswers"));
        NoErrors();
    }
}
