/*
 * Resolves the rect of the intention view on the first enemy in battle, or null without a
 * BattleManager.
 */
using UnityEngine;

[System.Serializable]
public class IntentionHighlighter : AbstractHighlightSelector
{
    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        return bm.unitManager.enemies[0].view.intentionView.GetComponent<RectTransform>();
    }
}
