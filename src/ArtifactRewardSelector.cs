/*
 * Highlight selector that returns the first child of the battle rewards' artifact container. It
 * returns null when no battle manager exists or the container is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class ArtifactRewardSelector : AbstractHighlightSelector
{
    public override RectTransform Resolve()
    {
        var battleManager = UnityEngine.Object.FindFirstObjectByType<BattleManager>();
        if (battleManager == null)
            return null;

        var artifactContainer = battleManager.rewardsManager.artifactContainer;
        if (artifactContainer.childCount == 0)
            return null;

        return artifactContainer.GetChild(0) as RectTransform;
    }
}
