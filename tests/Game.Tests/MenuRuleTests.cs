using System.Linq;
using TMPro;
using Xunit;

/// <summary>
/// Rules the menu jobs rest on: the menu keys and the collection's class and rarity filters and
/// artifact groups.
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

    [Fact]
    public void CollectionClassPickAndClassOrRarityFiltersNarrowTheCards()
    {
        TestGame.Start();
        TestGame.Do("click Canvas/Menu/DemoIntro/OkButton", $"click {Menu}MainButtons/CollectionButton", $"click {Collection}Tabs/Classes");

        string screen = TestGame.Do($"click {Collection}Content/Label(Clone)#2");
        Assert.Contains(Collection + "Toolbar/ClassFilter  <Wrath>", screen);
        Assert.Equal(new[] { "Frenzy", "Rend" }, Texts(screen, "/Name"));

        Dropdown("ClassFilter").value = (int)ClassFilter.Classless;
        Assert.Contains(Collection + "Toolbar/Count  \"7 / 9 cards\"", TestGame.Do("screen"));
        Assert.DoesNotContain("Rend", TestGame.Do("screen"));

        Dropdown("ClassFilter").value = (int)ClassFilter.Any;
        Dropdown("RarityFilter").value = (int)RarityFilter.Rare;
        Assert.Equal(new[] { "Duality", "Rend" }, Texts(TestGame.Do("screen"), "/Name"));
    }

    static TMP_Dropdown Dropdown(string name) => GameHost.Find(Collection + "Toolbar/" + name).GetComponent<TMP_Dropdown>();

    /// <summary>
    /// The texts of the screen lines whose path contains a part, in screen order.
    /// </summary>
    static string[] Texts(string screen, string pathPart) =>
        screen.Split('\n').Where(l => l.Split("  ")[0].Contains(pathPart) && l.Contains('"')).Select(l => l.Split('"')[1]).ToArray();
}
