/*
 * Highlight selector that finds the player resources display and returns the child of its
 * artifacts container at the configured index. It returns null when no display exists or the index
 * is past the last child.
 */
using System;
using UnityEngine;

[Serializable]
public class ArtifactHighlighter : AbstractHighlightSelector
{
    public int artifactIndex;

    public override RectTransform Resolve()
    {
        var resourcesDisplay = UnityEngine.Object.FindFirstObjectByType<PlayerResourcesDisplay>();
        if (resourcesDisplay == null)
            return null;

        var artifactsContainer = resourcesDisplay.artifactsContainer;
        if (artifactIndex >= artifactsContainer.childCount)
            return null;

        return artifactsContainer.GetChild(artifactIndex) as RectTransform;
    }
}
