/*
 * Highlights the blood price text on cards in hand: Resolve returns the first card's text, while
 * GetWorldRect returns one axis-aligned box around the texts of all cards.
 */
using UnityEngine;

[System.Serializable]
public class BloodPriceSelector : AbstractHighlightSelector
{
    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        // The loop returns on its first item, so this yields the first card in hand, or falls
        // through to null when the hand is empty.
        foreach (var c in bm.cardManager.hand)
            return (RectTransform)c.bloodPriceText.transform;

        return null;
    }

    /// <summary>
    /// Uses text bounds aggregated across all cards in hand.
    /// </summary>
    public override void GetWorldRect(out Vector2 center, out Vector2 halfSize, out float angleDeg)
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();

        // Min and max start at opposite extremes, so the first corner replaces both; with no
        // BattleManager or an empty hand they stay there.
        Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 max = new Vector2(float.MinValue, float.MinValue);
        angleDeg = 0f;

        if (bm != null)
        {
            Vector3[] corners = new Vector3[4];
            foreach (var c in bm.cardManager.hand)
            {
                ((RectTransform)c.bloodPriceText.transform).GetWorldCorners(corners);
                for (int i = 0; i < 4; i++)
                {
                    min = Vector2.Min(min, corners[i]);
                    max = Vector2.Max(max, corners[i]);
                }
            }
        }

        center = (min + max) * 0.5f;
        halfSize = (max - min) * 0.5f;
    }
}
