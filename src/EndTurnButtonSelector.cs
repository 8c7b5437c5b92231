/*
 * Resolves the end-turn button's rect from the player turn manager, or null while no BattleManager
 * exists.
 */
using UnityEngine;

[System.Serializable]
public class EndTurnButtonSelector : AbstractHighlightSelector
{
    public override RectTransform Resolve()
    {
        BattleManager bm = Object.FindFirstObjectByType<BattleManager>();
        if (bm == null)
            return null;

        return bm.playerTurnManager.endTurnButton.GetComponent<RectTransform>();
    }
}
