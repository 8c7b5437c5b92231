/*
 * On the first turn of a battle, queues a continuation that gives the player five stacks of one
 * random non-special buff status.
 */
using System.Linq;

namespace Artifacts
{
    [System.Serializable]
    public class TeaSet : HardcodedArtifact, IHandles<TurnStartingTriggerArgs>
    {
        public void Execute(TurnStartingTriggerArgs trigger)
        {
            if (trigger.TurnNumber != 1)
                return;

            battleManager.playerTurnManager.AddContinuation(() =>
            {
                var candidates = AssetLookup.Statuses
                    .Where(s => s.Type == StatusType.Buff && !s.isSpecial)
                    .ToArray();
                // With no eligible buff, the continuation returns before Trigger, so no trigger is
                // shown.
                if (candidates.Length == 0)
                    return;
                var rng = RNGManager.Instance.Battle;
                // The upper bound of Next is exclusive here, so any index into the candidates can
                // be drawn.
                var status = candidates[rng.Next(0, candidates.Length)];
                Trigger();
                unitManager.player.ApplyStatus(status, 5);
            });
        }
    }
}
