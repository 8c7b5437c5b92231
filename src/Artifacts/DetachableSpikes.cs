/*
 * Hits back at an attacker for 3 damage whenever that attacker damages the player's shield.
 */
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class DetachableSpikes : HardcodedArtifact, IHandles<TotalDamageAftereffectsTriggerArgs>
    {
        public void Execute(TotalDamageAftereffectsTriggerArgs args)
        {
            if (args.target != unitManager.player)
                return;
            // Only hits that took off some shield count, so a hit that lands purely on blood does
            // nothing.
            if (args.shieldDamage <= 0)
                return;

            Trigger();
            args.attacker.TakeDamage(unitManager.player, 3, false);
        }
    }
}
