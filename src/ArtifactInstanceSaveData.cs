/*
 * Converts a runtime artifact to a serializable pair of template GUID and stack count, and
 * rebuilds the runtime artifact by looking the GUID up through AssetLookup.
 */
using UnityEngine;
using System;

[Serializable]
public class ArtifactInstanceSaveData
{
    public string artifactGuid;
    public int stacks;

    public static ArtifactInstanceSaveData FromRuntimeArtifact(RuntimeArtifact instance)
    {
        return new ArtifactInstanceSaveData
        {
            artifactGuid = instance.template.guid,
            stacks = instance.stacks,
        };
    }



    public RuntimeArtifact ToRuntimeArtifact()
    {
        Artifact baseArtifact = AssetLookup.GetArtifactByGuid(artifactGuid);
        if (baseArtifact == null)
        {
            // An unknown GUID throws here instead of returning null, so the caller gets an
            // exception rather than a missing artifact.
            throw new InvalidOperationException("Failed to find artifact with guid: " + artifactGuid);
        }
        return new RuntimeArtifact(baseArtifact, stacks);
    }


}
