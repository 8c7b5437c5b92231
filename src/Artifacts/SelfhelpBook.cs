/*
 * After each battle, upgrades one randomly chosen upgradable card in the run's deck, drawn with
 * the map RNG.
 */
using System.Linq;

namespace Artifacts
{
    [System.Serializable]
    public class SelfhelpBook : HardcodedArtifact
    {
        public override void OnBattleEnd()
        {
            var upgradable = runData.metaDeck.Where(c => c.template.UpgradedVersion != null).ToList();
            // With no upgradable cards, nothing happens and the artifact does not show a trigger.
            if (upgradable.Count > 0)
            {
                var target = upgradable[RNGManager.Instance.Map.Next(0, upgradable.Count)];
                runData.UpgradeCard(target);
                Trigger();
            }
            base.OnBattleEnd();
        }
    }
}
