/*
 * Resolves the blood bar rect on the player's view or, when isEnemy is set, on the first enemy's
 * view.
 */
using UnityEngine;

[System.Serializable]
public class BloodBarSelector : AbstractHighlightSelector
{
    public bool isEnemy;

    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        RuntimeBattleUnit unit = isEnemy ? bm.unitManager.enemies[0] : bm.unitManager.player;
        return unit.view.bloodBar.GetComponent<RectTransform>();
    }
}
