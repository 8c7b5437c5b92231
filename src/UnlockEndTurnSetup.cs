/*
 * Battle setup step that unlocks ending the turn by clearing the turn manager's lock flag and
 * re-enabling the end turn button.
 */
using UnityEngine.UI;
using UnityEngine;
using System;


[Serializable]
public class UnlockEndTurnSetup : AbstractBattleSetup
{
    public override void Setup(TutorialHooks hooks, RunData runData)
    {
        var battleManager = UnityEngine.Object.FindFirstObjectByType<BattleManager>();
        battleManager.playerTurnManager.endTurnLocked = false;
        battleManager.playerTurnManager.endTurnButton.interactable = true;
    }
}
