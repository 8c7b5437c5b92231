/*
 * Status that nullifies the damage the unit deals through a modifier tagged with this instance,
 * and calls ReduceStatus by one at each turn end. Detach removes both, using the stored nonce for
 * the hook.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Blind : HardcodedStatus {
    int turnEndNonce;
    public override void Attach(RuntimeBattleUnit self) {
        DamageDealtUnitModifier mod = new() {
            nullifyValue = true,
            source = this,
        };
        self.AddModifier(mod);
        turnEndNonce = self.TurnEndingTrigger.Add((TurnEndingTriggerArgs _) => {
            self.ReduceStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
        self.TurnEndingTrigger.Remove(turnEndNonce);
    }
}
