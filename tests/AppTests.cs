// Jobs of the app's shared screens: splash, menu, settings, countdown, confirmation, results,
// instructions, special access, languages, the 16:9 window and the top bar.
using TMPro;
using UnityEngine;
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
}
