/*
 * Checks AnnotatedTextProcessor markup: {k:Name}text{/k} and {k}Name{/k} become bold links keyed
 * Keyword:Name, with a colour added for Consume. Each key gets one tooltip. Collecting from {s}
 * markup gives sprite-tagged titles.
 */
using System.Collections.Generic;
using System.Linq;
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

        var result = AnnotatedTextProcessor.ProcessForContainer("Gain {k:Consume}consumed{/k} and {k}Liquefy{/k}.");

        Assert.Equal("Gain <link=\"Keyword:Consume\"><color=#D93333FF><b>consumed</b></color></link> and "
            + "<link=\"Keyword:Liquefy\"><b>Liquefy</b></link>.", result.StyledText);
        Assert.Equal(new[] { "Keyword:Consume", "Keyword:Liquefy" }, result.LinkTooltips.Keys.OrderBy(k => k));

        var tooltips = AnnotatedTextProcessor.CollectTooltipsRecursive("{s}All In{/s}, {s}Unquenchable{/s}", new HashSet<string>());
        // Liquefy is collected once, between the two sprite titles, even though the input never
        // names it.
        Assert.Equal(new[] { "<sprite name=\"All In\"> All In", "Liquefy", "<sprite name=\"Unquenchable\"> Unquenchable" },
            tooltips.Cast<TextTooltipContent>().Select(t => t.Title));
    }
}
