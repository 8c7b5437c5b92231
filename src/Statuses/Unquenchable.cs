/*
 * Status that sets the unit's unquenchable flag while attached and grows at each turn start.
 * Detach clears the flag and drops the turn-start hook through triggerNonce.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Unquenchable : HardcodedStatus {
    int triggerNonce;
    public override void Attach(RuntimeBattleUnit self) {
        self.unquenchable = true;
        triggerNonce = self.TurnStartingTrigger.Add((_) => {
            // One more stack each turn, so this status keeps growing.
            self.ApplyStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.unquenchable = false;
        self.TurnStartingTrigger.Remove(triggerNonce);
    }
}
