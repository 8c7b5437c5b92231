/*
 * Artifact giving the player 1 shield each time a card is discarded.
 */
using System;

[Serializable]
public class PapierMache : HardcodedArtifact, IHandles<CardDiscardedTriggerArgs>
{
    public void Execute(CardDiscardedTriggerArgs trigger)
    {
        Trigger();
        unitManager.player.GainShield(1);
    }
}
