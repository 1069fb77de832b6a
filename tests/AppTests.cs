// Jobs of the app's shared screens: splash, menu, settings, countdown, confirmation, results,
// instructions, special access, languages, the 16:9 window and the top bar.
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every fact drives the app with text commands through Run, looks into the scene with host.Find
/// and host.Show, and most end with NoErrors.
/// </summary>
public class AppTests : GameTest
{
    [Fact]
    public void SplashGivesWayToTheMainMenu()
    {
        // Scene 1 is opened directly rather than through OpenApp, so the splash is seen from its
        // start: Addition is still absent after 1 second and present after 3.5 seconds in all.
        UnityEngine.SceneManagement.SceneManager.Open(1);
        Assert.Null(host.Find("Addition"));
        host.Wait(1);
        Assert.Null(host.Find("Addition"));
        Assert.Contains("SplashBackground: [SplashBackground]", host.Show());
        host.Wait(2.5f);
        Assert.NotNull(host.Find("Addition"));
        // After the hand-over the splash background still exists at alpha 0, while Show no longer
        // lists anything named Splash.
        Assert.Equal(0f, Get<Image>("SplashBackground").color.a);
        Assert.Contains("top bar: [BlueLogo]", host.Show());
        Assert.DoesNotContain("Splash", host.Show());
        NoErrors();
    }

    [Fact]
    public void LanguageChoiceSwitchesFontsAndComesBackAfterARestart()
    {
        OpenApp();
        Run("click Chinese");
        Assert.Equal("Chinese", LocalizationSettings.SelectedLocale.name);
        Assert.Equal("ChineseFont", Get<TextMeshProUGUI>("AdditionLabel").font.name);
        // The second OpenApp acts as a restart: the language index 5 and the Chinese font must
        // come back from what was stored.
        OpenApp();
        Assert.Equal(5, Object.FindObjectOfType<LanguageManager>().SelectedLanguage);
        Assert.Equal("ChineseFont", Get<TextMeshProUGUI>("AdditionLabel").font.name);
        Run("click Italian");
        Assert.Equal("Italian", LocalizationSettings.SelectedLocale.name);
        // Italian goes back to PoppinsRegular, so the font switch works in both directions.
        Assert.Equal("PoppinsRegular", Get<TextMeshProUGUI>("AdditionLabel").font.name);
        NoErrors();
    }

    [Fact]
    public void WindowIsPulledBackToSixteenByNine()
    {
        OpenApp();
        // A 1280x1000 window keeps its width and gets 1280·9/16 = 720 rows; at 1000x1000 it gets
        // 1000·9/16 = 562.5, shown as 562; both stay windowed.
        Assert.Equal("window 1280x720 Windowed", Run("resize 1280 1000"));
        Assert.Equal("window 1000x562 Windowed", Run("resize 1000 1000"));
    }

    [Fact]
    public void OnlyTheCodesPasskeyUnlocksTheBigCalendar()
    {
        OpenApp();
        Run("click DateButton");
        // Opening special access focuses the passkey field, so typing goes straight into it.
        Assert.Equal("Passkey", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        // "Pass" with a capital letter is refused: BigCalendar stays locked and the block button
        // stays, so the passkey check tells case apart.
        Run("type Pass", "click Unlock");
        Assert.Equal("BigCalendar is not interactable", Run("click BigCalendar"));
        Assert.NotNull(host.Find("BlockButton"));
        // Passkey is clicked again to refocus the field before the second try; on success both the
        // dialog and the block button are gone.
        Run("click Passkey", "type pass", "click Unlock");
        Assert.Null(host.Find("SpecialAccess"));
        Assert.Null(host.Find("BlockButton"));
        Assert.True(Get<Button>("BigCalendar").interactable);
        NoErrors();
    }

    [Fact]
    public void ModeButtonOpensItsSettingsAndAChangeIsKeptAfterARestart()
    {
        OpenApp();
        Run("click Multiplication");
        var buttons = Object.FindObjectOfType<ButtonManager>();
        // Multiplication is mode 1 and not big-calendar mode; its settings open with the answer
        // type dropdown focused.
        Assert.Equal((1, false), (buttons.SelectedGameMode, buttons.isBigCalendarMode));
        Assert.StartsWith("top bar: [WhiteLogo] Mental Multiplication | Settings", host.Show());
        Assert.Equal("AnswerTypeDropdown", buttons.eventSystem.currentSelectedGameObject.name);
        // Option 3 of QuestionType reads "5 digits", and after the restart the dropdown still
        // holds 3, so the choice is stored.
        Assert.Equal("chose 5 digits", Run("choose QuestionType 3"));
        OpenApp();
        Run("click Multiplication");
        Assert.Equal(3, Get<TMP_Dropdown>("QuestionTypeDropdown").value);
        NoErrors();
    }

    [Fact]
    public void InstructionsShowTheModesPageAndGoBackToItsSettings()
    {
        OpenApp();
        Run("click Multiplication", "click Instructions");
        // The instruction text follows the mode whose settings were open.
        Assert.Contains("InstructionText: Multiply", host.Show());
        Run("click InstructionBack");
        Assert.Null(host.Find("InstructionGroup"));
        Assert.NotNull(host.Find("Settings1"));
        Run("click Instructions", "click Back");
        Assert.NotNull(host.Find("Multiplication"));
        Assert.Null(host.Find("InstructionText"));
        NoErrors();
    }

    [Fact]
    public void CountdownGameConfirmationResultsAchievementAndHome()
    {
        OpenApp();
        // Half a second after Start the concentration countdown shows 3; 3.7 seconds later the
        // competition phase has begun.
        Run("click Multiplication", "click Start", "wait 0.5");
        Assert.StartsWith("top bar: [BlueLogo] Mental Multiplication | Concentration", host.Show());
        Assert.Equal("3", Get<TMP_Text>("ConcentrationTimer").text);
        Run("wait 3.7");
        Assert.StartsWith("top bar: [BlueLogo] Mental Multiplication | Competition", host.Show());
        // Finish does nothing right after the game starts; after 2.2 seconds it opens the
        // confirmation, No closes it and play goes on, and a third try with Yes submits.
        Run("click Finish");
        Assert.Null(host.Find("Confirmation"));
        Run("wait 2.2", "click Finish", "click No");
        Assert.Null(host.Find("Confirmation"));
        Run("wait 2.2", "click Finish");
        Assert.Contains("ConfirmationText: Submit your answers?", host.Show());
        Run("click Yes");
        Assert.StartsWith("top bar: [BlueLogo] Mental Multiplication | Scoreboard", host.Show());
        // With nothing answered, the total score is 0 and the achievements show 0 right and 0
        // wrong.
        Assert.Contains("Score: Total score: 0", host.Show());
        Run("click Achievements");
        Assert.Equal(("0", "0"), (Get<TMP_Text>("RightAnswers").text, Get<TMP_Text>("WrongAnswers").text));
        Run("click Home");
        // Home clears the mode title, leaving only the separator after the logo.
        Assert.StartsWith("top bar: [BlueLogo]  | ", host.Show());
        Assert.NotNull(host.Find("Multiplication"));
        NoErrors();
    }
}
