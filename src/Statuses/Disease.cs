/*
 * At each turn end, drains blood equal to the stack count under a Disease damage source, then adds
 * one stack if blood remains, so the drain grows every turn.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Disease : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TurnEndingTrigger.Add((TurnEndingTriggerArgs _) => {
            self.lastDamageSource = new(DamageCategory.Status, "Disease");
            self.ModifyBlood(-status.Stacks);
            if (self.currentBlood > 0) {
                self.ApplyStatus(status, 1);
            }
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.TurnEndingTrigger.Remove(nonce);
    }
}
