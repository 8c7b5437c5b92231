/*
 * Each time a blood price is paid, deals damage equal to that price to one enemy chosen at random
 * with the battle RNG.
 */
namespace Artifacts
{
    [System.Serializable]
    public class ToxicBlood : HardcodedArtifact, IHandles<BloodPricePaidTriggerArgs>
    {
        public void Execute(BloodPricePaidTriggerArgs args)
        {
            var enemies = unitManager.enemies;
            var index = RNGManager.Instance.Battle.Next(0, enemies.Count);
            var target = enemies[index];
            Trigger();
            target.TakeDamage(unitManager.player, args.amount, false);
        }
    }
}
