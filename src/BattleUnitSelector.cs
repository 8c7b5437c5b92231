using UnityEngine;

[System.Serializable]
public class BattleUnitSelector : AbstractHighlightSelector
{
    public bool isEnemy;

    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        // Only the first enemy is used; with an empty enemies list there is nothing to resolve.
        if (isEnemy && bm.unitManager.enemies.Count == 0)
            return null;
        RuntimeBattleUnit unit = isEnemy ? bm.unitManager.enemies[0] : bm.unitManager.player;
        return unit.view.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Uses the view's bounds united with the bounds of all its child rects.
    /// </summary>
    public override void GetWorldRect(out Vector2 center, out Vector2 halfSize, out float angleDeg)
    {
        // Resolve may return null when no BattleManager exists, and this method does not guard
        // against it.
        RectTransform vt = Resolve();
        Vector3[] c = new Vector3[4];
        vt.GetWorldCorners(c);
        // Corners come in the order bottom-left, top-left, top-right, bottom-right, so index 0 and
        // 2 give the axis-aligned min and max.
        Vector2 min = c[0], max = c[2];

        // Union with all children so the rect covers the whole unit
        for (int i = 0; i < vt.childCount; i++)
        {
            RectTransform child = vt.GetChild(i) as RectTransform;
            if (child == null) continue;
            child.GetWorldCorners(c);
            min = Vector2.Min(min, c[0]);
            max = Vector2.Max(max, c[2]);
        }

        // Example: min (0,0) and max (200,100) give center (100,50) and halfSize (100,50).
        center = (min + max) * 0.5f;
        halfSize = (max - min) * 0.5f;
        angleDeg = 0f;
    }
}
