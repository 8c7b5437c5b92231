using UnityEngine;
using Xunit;

/// <summary>
/// Rules of LocalizedString: language fallback, value equality and string conversion.
/// </summary>
public class LocalizationRulesTests
{
    [Fact]
    public void TextFallsBackToEnglishAndConverts()
    {
        TestGame.Reset();
        PlayerSettingsManager.Instance.Load();
        LocalizationSettings.SetLanguage(Language.De);
        var text = new LocalizedString { En = "Strike", De = "" };

        Assert.Equal("Strike", (string)text);
        text.De = "Schlag";
        Assert.Equal("Schlag", (string)text);
        Assert.Equal("Schl-g", text.Replace("a", "-"));
        Assert.Null((string)(LocalizedString)null);
    }

    [Fact]
    public void SeparateInstancesCompareByEveryLanguage()
    {
        var text = new LocalizedString { En = "Strike", Ru = "Удар" };

        Assert.True(text == new LocalizedString { En = "Strike", Ru = "Удар" });
        Assert.True(text != new LocalizedString { En = "Strike", Ru = "Выпад" });
        Assert.False(text == null);
    }
}
