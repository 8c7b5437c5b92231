/*
 * Heals the player by 3 whenever a card that carries the Consume keyword finishes playing.
 */
namespace Artifacts
{
    [System.Serializable]
    public class Sauce : HardcodedArtifact, IHandles<CardFinishedPlayingTriggerArgs>
    {
        public void Execute(CardFinishedPlayingTriggerArgs trigger)
        {
            // The flags are read from the runtime card rather than the template.
            if (trigger.RuntimeCard.GetKeywordFlags().HasFlag(KeywordFlags.Consume))
            {
                Trigger();
                unitManager.player.Heal(unitManager.player, 3);
            }
        }
    }
}
