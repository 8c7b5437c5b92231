/*
 * Status that nullifies the damage the unit takes and, on each hit, reduces itself by one.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Block : HardcodedStatus {
    int triggerNonce;
    public override void Attach(RuntimeBattleUnit self) {
        DamageTakenUnitModifier mod = new() {
            nullifyValue = true,
            source = this,
        };
        self.AddModifier(mod);
        triggerNonce = self.TakeDamageTrigger.Add((args) => {
            // A hit from an undeniable attacker uses up no stack.
            if (args.attacker.undeniable) {
                return;
            }
            self.ReduceStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
        self.TakeDamageTrigger.Remove(triggerNonce);
    }
}
