using System;

/// <summary>
/// Choice requirement: the run holds the given artifact.
/// </summary>
[Serializable]
public class HasArtifactRequirement : IChoiceRequirement
{
    public Artifact artifact;

    public bool CanChoose(RunData runData)
    {
        return runData.GetArtifactInstance(artifact) != null;
    }
}
