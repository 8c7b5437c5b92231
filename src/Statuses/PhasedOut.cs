/*
 * Each card the player plays applies one stack of appliedStatus to this unit. The hook lives on
 * unitManager.player, so Detach removes it there.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class PhasedOut : HardcodedStatus {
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
