/*
 * Battle setup step that locks ending the turn by setting the turn manager's lock flag and
 * disabling the end turn button.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

[Serializable]
public class LockEndTurnSetup : AbstractBattleSetup
{
    public override void Setup(TutorialHooks hooks, RunData runData)
    {
        var battleManager = UnityEngine.Object.FindFirstObjectByType<BattleManager>();
        battleManager.playerTurnManager.endTurnLocked = true;
        battleManager.playerTurnManager.endTurnButton.interactable = false;
    }
}
