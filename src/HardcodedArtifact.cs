/*
 * Base class for code-driven artifact behaviour. OnAcquired stores the run data and registers the
 * object with the run's triggers, and OnRemoved undoes both. OnBattleStart and OnBattleEnd set and
 * clear the battle manager that the unitManager and cardManager shortcuts read. Stacks are stored
 * on the runtime artifact instance, and setting them refreshes its view.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class HardcodedArtifact
{
    [HideInInspector]
    public RunData runData;
    [HideInInspector]
    public BattleManager battleManager;
    [HideInInspector]
    public Artifact artifact;
    [HideInInspector]
    public RuntimeArtifact artifactInstance;
    /// <summary>
    /// These throw outside a battle, because battleManager is null then; IsInBattle tells the two
    /// states apart.
    /// </summary>
    public BattleUnitManager unitManager => battleManager.unitManager;
    public BattleCardManager cardManager => battleManager.cardManager;
    public bool IsInBattle => battleManager != null;

    public int stacks
    {
        get => artifactInstance.stacks;
        set
        {
            artifactInstance.stacks = value;
            artifactInstance.UpdateView();
        }
    }

    public virtual void OnAcquired(RunData runData, bool isNewAcquisition = false)
    {
        this.runData = runData;
        runData.triggers.Register(this);
    }
    
    public virtual void OnRemoved()
    {
        // Unregister runs before runData is cleared, because the triggers collection is reached
        // through it.
        runData.triggers.Unregister(this);
        runData = null;
    }
    
    public virtual void Trigger()
    {
        // Nothing plays without a view or in headless mode. With an active animation manager, the
        // animation is handed to its DeferVisual so it plays with the queued visuals rather than
        // immediately.
        if (artifactInstance.View == null || AnimationManager.Headless) return;
        if (AnimationManager.Active != null)
        {
            AnimationManager.Active.DeferVisual(() =>
            {
                artifactInstance.View.PlayTriggerAnimation();
            });
        }
        else
        {
            artifactInstance.View.PlayTriggerAnimation();
        }
    }
    
    public virtual void OnBattleStart(BattleManager battleManager)
    {
        this.battleManager = battleManager;
    }

    public virtual void OnBattleEnd()
    {
        battleManager = null;
    }
}
