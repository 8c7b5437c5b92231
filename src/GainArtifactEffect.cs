using System;

/// <summary>
/// Event effect: the run gains an artifact, optionally with a number of stacks, and a result line
/// says so. Its tooltip shows the artifact.
/// </summary>
[Serializable]
public class GainArtifactEffect : IEventEffect, ITooltipProvider
{
    public Artifact artifact;
    /// <summary>
    /// 0 keeps the stacks the artifact sets itself when acquired.
    /// </summary>
    public int stacks;

    /// <summary>
    /// The result formats take the artifact name as {0} and the stacks as {1}.
    /// </summary>
    public void Execute(EventExecutionContext ctx)
    {
        ctx.runData.AddArtifact(artifact);
        UIStringsConfig ui = SharedConfig.Instance.UIStrings;
        if (stacks > 0)
        {
            // The newest RuntimeArtifact of a template is the one its hardcoded behaviour points at.
            artifact.hardcodedArtifact.stacks = stacks;
            ctx.resultLines.Add(string.Format(ui.GainArtifactWithStacksResultFormat, (string)artifact.Name, stacks));
        }
        else
        {
            ctx.resultLines.Add(string.Format(ui.GainArtifactResultFormat, (string)artifact.Name));
        }
    }

    public ITooltipContent[] GetTooltipContent()
    {
        return new ITooltipContent[] { new ArtifactTooltipContent { Artifact = artifact, Stacks = stacks > 0 ? stacks : (int?)null } };
    }
}
