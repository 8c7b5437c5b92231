/*
 * Hooks the player's PlayingCardTrigger rather than this unit's, so every card the player plays
 * applies one stack of appliedStatus to this unit.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class PhasedIn : HardcodedStatus {
    int nonce;
    public Status appliedStatus;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = unitManager.player.PlayingCardTrigger.Add((_) => {
            self.ApplyStatus(appliedStatus, 1);
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        unitManager.player.PlayingCardTrigger.Remove(nonce);
    }
}
