/*
 * Counts card removals and, for each full set of three, upgrades one random upgradable card in the
 * run's deck.
 */
using System.Linq;

namespace Artifacts
{
    [System.Serializable]
    public class LotusPetal : HardcodedArtifact, IHandles<CardRemovedTriggerArgs>
    {
        public void Execute(CardRemovedTriggerArgs trigger)
        {
            stacks++;

            while (stacks >= 3)
            {
                // Each set uses up its 3 stacks even when no card can be upgraded, so stacks
                // always end below 3. For example, 2 stacks plus one removal gives 3, which
                // upgrades one card and leaves 0.
                stacks -= 3;
                var upgradable = runData.metaDeck.Where(c => c.template.UpgradedVersion != null).ToList();
                if (upgradable.Count == 0)
                    continue;
                var target = upgradable[RNGManager.Instance.Map.Next(0, upgradable.Count)];
                runData.UpgradeCard(target);
                Trigger();
            }
        }
    }
}
