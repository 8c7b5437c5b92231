/*
 * Resolves the first child of the rewards manager's transform as the rect to highlight.
 */
using UnityEngine;

[System.Serializable]
public class RewardsScreenSelector : AbstractHighlightSelector
{
    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        return bm.rewardsManager.transform.GetChild(0) as RectTransform;
    }
}
