/*
 * Artifact keeping stacks at half the run's maximum blood via OnMaxBloodChanged, healing the
 * player by 1 whenever a blood loss in battle would drop current blood below stacks.
 */
using System;

[Serializable]
public class SecondWind : HardcodedArtifact, IHandles<LosingBloodTriggerArgs>
{
    public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
    {
        base.OnAcquired(runData);
        runData.OnMaxBloodChanged += UpdateStacks;
        UpdateStacks();
    }

    public override void OnRemoved()
    {
        runData.OnMaxBloodChanged -= UpdateStacks;
        base.OnRemoved();
    }

    private void UpdateStacks()
    {
        // Rounds down: maximum blood 15 gives 7.
        stacks = runData.maximumBlood / 2;
    }

    public void Execute(LosingBloodTriggerArgs trigger)
    {
        if (!IsInBattle) return;
        if (trigger.unit != unitManager.player) return;
        if (trigger.runData.currentBlood - trigger.amount < stacks)
        {
            Trigger();
            trigger.unit.Heal(trigger.unit, 1);
        }
    }
}
