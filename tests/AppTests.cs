// Jobs of the app's shared screens: splash, menu, settings, countdown, confirmation, results,
// instructions, special access, languages, the 16:9 window and the top bar.
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class AppTests : GameTest
{
    [Fact]
    public void SplashGivesWayToTheMainMenu()
    {
        UnityEngine.SceneManagement.SceneManager.Open(1);
        host.Wait(1);
        Assert.Null(host.Find("Addition"));
        host.Wait(2.5f);
        Assert.NotNull(host.Find("Addition"));
        Assert.Equal(0f, Get<Image>("SplashBackground").color.a);
        Assert.Contains("top bar: [BlueLogo]", host.Show());
        NoErrors();
    }

    [Fact]
    public void LanguageChoiceSwitchesFontsAndComesBackAfterARestart()
    {
        OpenApp();
        Run("click Chinese");
        Assert.Equal("Chinese", LocalizationSettings.SelectedLocale.name);
        Assert.Equal("ChineseFont", Get<TextMeshProUGUI>("AdditionLabel").font.name);
        OpenApp();
        Assert.Equal(5, Object.FindObjectOfType<LanguageManager>().SelectedLanguage);
        Assert.Equal("ChineseFont", Get<TextMeshProUGUI>("AdditionLabel").font.name);
        Run("click Italian");
        Assert.Equal("Italian", LocalizationSettings.SelectedLocale.name);
        Assert.Equal("PoppinsRegular", Get<TextMeshProUGUI>("AdditionLabel").font.name);
        NoErrors();
    }

    [Fact]
    public void WindowIsPulledBackToSixteenByNine()
    {
        OpenApp();
        Assert.Equal("window 1280x720", Run("resize 1280 1000"));
        Assert.Equal("window 1000x562", Run("resize 1000 1000"));
    }

    [Fact]
    public void OnlyTheCodesPasskeyUnlocksTheBigCalendar()
    {
        OpenApp();
        Run("click DateButton");
        Assert.Equal("Passkey", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        Run("type Pass", "click Unlock");
        Assert.Equal("BigCalendar is not interactable", Run("click BigCalendar"));
        Assert.NotNull(host.Find("BlockButton"));
        Run("click Passkey", "type pass", "click Unlock");
        Assert.Null(host.Find("SpecialAccess"));
        Assert.Null(host.Find("BlockButton"));
        Assert.True(Get<Button>("BigCalendar").interactable);
        NoErrors();
    }
}
