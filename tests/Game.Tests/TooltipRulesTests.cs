using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of AnnotatedTextProcessor: annotation markup becomes styled links and tooltips.
/// </summary>
public class TooltipRulesTests
{
    [Fact]
    public void AnnotationsGiveStyledLinksAndTooltipsWithoutRepeats()
    {
        TestGame.Reset();
        AddKeyword("Echo", "Repeats with {k}Ripple{/k}.", false);
        AddKeyword("Ripple", "Spreads like {k}Echo{/k}.", true);

        var result = AnnotatedTextProcessor.ProcessForContainer("Gain {k:Echo}echoes{/k} and {k}Ripple{/k}.");

        Assert.Equal("Gain <link=\"Keyword:Echo\"><b>echoes</b></link> and "
            + "<link=\"Keyword:Ripple\"><color=#FF0000FF><b>Ripple</b></color></link>.", result.StyledText);
        Assert.Equal(new[] { "Keyword:Echo", "Keyword:Ripple" }, result.LinkTooltips.Keys.OrderBy(k => k));

        var tooltips = AnnotatedTextProcessor.CollectTooltipsRecursive("{k}Echo{/k}, {k}Echo{/k}", new HashSet<string>());
        Assert.Equal(new[] { "Echo", "Ripple" }, tooltips.Cast<TextTooltipContent>().Select(t => t.Title));
    }

    static void AddKeyword(string name, string description, bool red)
    {
        var keyword = ScriptableObject.CreateInstance<Keyword>();
        keyword.Name = new LocalizedString { En = name };
        keyword.Description = new LocalizedString { En = description };
        keyword.useColorOverride = red;
        keyword.colorOverride = Color.red;
        Player.RegisterResource("Keywords/" + name, keyword);
    }
}
