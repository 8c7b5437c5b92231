/*
 * Reduces itself by one on each hit the unit takes. Detach also refreshes the intention through
 * self.enemy.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Timeout : HardcodedStatus {
    int nonce;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TakeDamageTrigger.Add((args) => {
            self.ReduceStatus(status, 1);
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        self.TakeDamageTrigger.Remove(nonce);
        self.enemy.RefreshIntention();
    }
}
