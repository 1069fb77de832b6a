// The calendar's part of scene 1: its settings rows, its gameplay screen (the question, the seven day
// buttons, the skip button and the scroll view with 130 small and 200 large date tiles) and its result
// tiles. The big calendar (menu number 4) is played on the same objects.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Designer;

public partial class AppScene
{
    /// <summary>
    /// Sunday comes first, and index i becomes button Day(i + 1), so SUN is Day1 and SAT is Day7.
    /// </summary>
    static readonly string[] CalendarDays = { "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };

    partial void BuildCalendar()
    {
        // The calendar uses index 3 of the settings, gameplay and result arrays; the big calendar
        // reuses these same objects rather than having its own.
        var rows = settingsRows[3];
        Set(calendar, "_abbreviationDaysDD", Dropdown("AbbreviationDays", rows, calendar._OnAbbDaysChanged));
        Set(calendar, "_leftmostKeyDD", Dropdown("LeftmostKey", rows, calendar._OnLeftmostKeyChanged));
        Set(calendar, "_zerothKeyDD", Dropdown("ZerothKey", rows, calendar._OnZerothKeyChanged));
        Set(calendar, "_questionHighligteDD", Dropdown("QuestionHighlight", rows, calendar._OnQuestionHighlightChanged));
        Set(calendar, "_questionFormatDD", Dropdown("QuestionFormat", rows, calendar._OnQuestionFormatChanged));
        Set(calendar, "_timerDD", Dropdown("Timer", rows, calendar._OnTimerSettingChanged));
        Set(calendar, "_concentrationDD", Dropdown("ConcentrationTime", rows, calendar._OnConcentrationTimerChanged));
        Set(calendar, "AbbreviationDaysString", "Abbreviation of days");
        Set(calendar, "LeftmostKeyString", "Leftmost key");
        Set(calendar, "ZerothKeyString", "Zeroth key");
        Set(calendar, "QuestionHighlightString", "Question highlight");
        Set(calendar, "QuestionFormatString", "Question format");
        Set(calendar, "TimerEnableString", "Timer");
        Set(calendar, "ConsentrationTimeString", "Concentration time");
        Set(calendar, "ConsentrationTime", new[] { "3", "5", "10" });
        calendar.maxTimerTime = 600;
        // The calendar gets a sumSwitchDelayTime of 0.1, which the other modes in this scene don't
        // set.
        Set(calendar, "sumSwitchDelayTime", 0.1f);

        var board = gameplayPanels[3];
        Set(calendar, "questionDisplayText", Text("Question", board));
        var days = Obj("Days", board);
        // The day buttons are made with a null handler, so a click does nothing until the calendar
        // logic adds its own; each label is the day's abbreviation.
        Set(calendar, "daysButtons", CalendarDays.Select((d, i) => Button("Day" + (i + 1), days, null, d)).ToArray());
        Set(calendar, "skipButton", Button("Skip", board, null, "Skip"));
        var scroll = Make<ScrollRect>("DateScroll", board);
        var scrollBar = Make<Scrollbar>("DateScrollbar", board);
        // The scrollbar is made a sibling of the scroll view, not a child, and is linked as its
        // verticalScrollbar, so dragging either one moves the other.
        scroll.verticalScrollbar = scrollBar;
        Set(calendar, "contentHolderScrollRect", scroll);
        Set(calendar, "scrollBar", scrollBar);
        var small = Obj("SmallDates", scroll.gameObject);
        // SmallDates and BigDates both sit under the scroll view, but only BigDates is made with
        // false, so the two start in different states.
        var large = Obj("BigDates", scroll.gameObject, false);
        Set(calendar, "smallContentGameobject", small);
        Set(calendar, "largeContentGameobject", large);
        // There are 130 small tiles and 200 large ones, and each keeps the tile's GameObject
        // rather than its Button; the counts must match the result tiles below.
        calendar.smallModeSums = Enumerable.Range(1, 130).Select(n => CalendarTile(Button("Date" + n, small).gameObject, "Number", "Date", "Answer")).ToArray();
        calendar.largeModeSums = Enumerable.Range(1, 200).Select(n => CalendarTile(Button("BigDate" + n, large).gameObject, "Number", "Date", "Answer")).ToArray();

        // Each state has a small and a big-mode sprite, and each highlight has a coloured and a
        // plain one, ten sprites in all.
        Set(calendar, "unsolvedColourOne", Art("CalendarUnsolved"));
        Set(calendar, "unsolvedColourTwo", Art("BigCalendarUnsolved"));
        Set(calendar, "highlightedColour", Art("CalendarHighlightedOrange"));
        Set(calendar, "highlightedColourNonOrange", Art("CalendarHighlighted"));
        Set(calendar, "highlightedColourBigMode", Art("BigCalendarHighlightedGreen"));
        Set(calendar, "highlightedColourBigModeNonGreen", Art("BigCalendarHighlighted"));
        Set(calendar, "solvedColour", Art("CalendarSolved"));
        Set(calendar, "solvedColourBigMode", Art("BigCalendarSolved"));
        Set(calendar, "wrongAnsColour", Art("CalendarWrong"));
        Set(calendar, "correctAnsColour", Art("CalendarCorrect"));

        var results = resultPanels[3];
        var smallResults = Obj("SmallDateResults", results);
        // BigDateResults sits inside BigDateResultView, which is the one made with false;
        // LargeResultContentGameobject points at the inner object, not at the view.
        var largeResults = Obj("BigDateResults", Obj("BigDateResultView", results, false));
        Set(calendar, "smallResultContentGameobject", smallResults);
        Set(calendar, "LargeResultContentGameobject", largeResults);
        // Result tiles have a fourth part, Day, after the three that the playing tiles have, and
        // they are Images rather than Buttons.
        calendar.smallModeResult = Enumerable.Range(1, 130).Select(n => CalendarTile(Image("DateResult" + n, smallResults).gameObject, "Number", "Date", "Answer", "Day")).ToArray();
        calendar.largeModeResult = Enumerable.Range(1, 200).Select(n => CalendarTile(Image("BigDateResult" + n, largeResults).gameObject, "Number", "Date", "Answer", "Day")).ToArray();
    }

    /// <summary>A tile's children, each a box holding its text, in the order the script reads them.</summary>
    static GameObject CalendarTile(GameObject tile, params string[] parts)
    {
        // Each part gets a box named after it with "Box" added and a text inside named after the
        // part, all in argument order; for example ("Number", "Date") makes NumberBox with text
        // Number, then DateBox with Date. With no parts, the tile comes back with no children
        // added.
        foreach (var part in parts) Text(part, Obj(part + "Box", tile));
        return tile;
    }
}
