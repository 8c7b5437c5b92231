using System.Linq;
using Xunit;

/// <summary>
/// Rules the menu jobs rest on: the menu keys and the collection's artifact groups.
/// </summary>
public class MenuRuleTests
{
    const string Menu = "Canvas/Menu/MainMenu/";
    const string Collection = Menu + "Collection/";

    [Fact]
    public void MenuKeysWaitForTheIntroThenOpenAndCloseWindows()
    {
        TestGame.Start();
        Assert.DoesNotContain("SettingsWindow", TestGame.Do("key O"));

        TestGame.Do("click Canvas/Menu/DemoIntro/OkButton");
        Assert.Contains("SettingsWindow(Clone)/CloseButton", TestGame.Do("key O"));
        Assert.DoesNotContain("SettingsWindow", TestGame.Do("key Escape"));

        Assert.Contains(Collection + "Tabs/Cards  [-]", TestGame.Do("key C"));
        string screen = TestGame.Do("key Alpha3");
        Assert.Equal(new[] { "Minor", "Major", "Boss", "Event", "Class" }, Texts(screen, Collection + "Content/Label(Clone)"));

        screen = TestGame.Do("key Escape");
        Assert.DoesNotContain("Collection/", screen);
        Assert.Contains(Menu + "MainButtons/PlayButton  [*]", screen);
    }

    /// <summary>
    /// The texts of the screen lines whose path contains a part, in screen order.
    /// </summary>
    static string[] Texts(string screen, string pathPart) =>
        screen.Split('\n').Where(l => l.Split("  ")[0].Contains(pathPart) && l.Contains('"')).Select(l => l.Split('"')[1]).ToArray();
}
