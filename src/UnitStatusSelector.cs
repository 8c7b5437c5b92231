/*
 * Highlights the first enemy's status area: Resolve returns the status container, while
 * GetWorldRect returns one box spanning the status and testament containers.
 */
using UnityEngine;

[System.Serializable]
public class UnitStatusSelector : AbstractHighlightSelector
{
    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        return bm.unitManager.enemies[0].view.statusContainer.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Spans both the status and testament containers.
    /// </summary>
    public override void GetWorldRect(out Vector2 center, out Vector2 halfSize, out float angleDeg)
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        BattleUnitView view = bm.unitManager.enemies[0].view;

        Vector3[] c = new Vector3[4];
        view.statusContainer.GetComponent<RectTransform>().GetWorldCorners(c);
        // Corners 0 and 2 are bottom-left and top-right; uniting them with the testament
        // container's corners gives one box, so x spans 0..100 and 80..200 give 0..200.
        Vector2 min = c[0], max = c[2];

        view.testamentContainer.GetComponent<RectTransform>().GetWorldCorners(c);
        min = Vector2.Min(min, c[0]);
        max = Vector2.Max(max, c[2]);

        center = (min + max) * 0.5f;
        halfSize = (max - min) * 0.5f;
        angleDeg = 0f;
    }
}
