using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Event effect: the run loses an artifact, chosen by mode: the given artifact, the artifact whose
/// guid a context variable holds, or a random held artifact that is not a class artifact. Nothing
/// happens when the run does not hold it.
/// </summary>
[Serializable]
public class RemoveArtifactEffect : IEventEffect
{
    public RemoveArtifactMode mode;
    /// <summary>
    /// The artifact removed in Direct mode.
    /// </summary>
    public Artifact artifact;
    /// <summary>
    /// In FromVar mode, the context variable that holds the artifact's guid.
    /// </summary>
    public string variable;

    public void Execute(EventExecutionContext ctx)
    {
        RunData runData = ctx.runData;
        RuntimeArtifact instance = null;
        switch (mode)
        {
            case RemoveArtifactMode.Direct:
                instance = runData.GetArtifactInstance(artifact);
                break;
            case RemoveArtifactMode.FromVar:
                instance = runData.GetArtifactInstance(AssetLookup.GetArtifactByGuid(ctx.variables[variable]));
                break;
            case RemoveArtifactMode.Random:
                List<RuntimeArtifact> pool = runData.artifacts.Where(a => a.template.Type != ArtifactType.Class).ToList();
                if (pool.Count > 0)
                    instance = pool[RNGManager.Instance.Events.Next(pool.Count)];
                break;
        }
        if (instance != null)
            runData.RemoveArtifact(instance);
    }
}
