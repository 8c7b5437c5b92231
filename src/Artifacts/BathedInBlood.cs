/*
 * Keeps stacks at one tenth of maximum blood and heals the player by that many stacks whenever an
 * enemy unit is dying.
 */
namespace Artifacts
{
    [System.Serializable]
    public class BathedInBlood : HardcodedArtifact, IHandles<UnitDyingTriggerArgs>
    {
        public override void OnAcquired(RunData runData, bool isNewAcquisition = false)
        {
            // The base call always receives false here, whatever the caller passed.
            base.OnAcquired(runData, false);
            // The subscription keeps stacks current as maximum blood changes, and OnRemoved takes
            // it off.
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
            // This is integer division, so 45 maximum blood gives 4 stacks and 9 gives 0.
            stacks = runData.maximumBlood / 10;
        }

        public void Execute(UnitDyingTriggerArgs trigger)
        {
            if (trigger.unit.template.isEnemy)
                Trigger();
        }

        public override void Trigger()
        {
            base.Trigger();
            unitManager.player.Heal(unitManager.player, stacks);
        }
    }
}
