/*
 * Status that lowers shield gained by its stack count through a negated stacks getter. For
 * example, 3 stacks turn a 10-shield gain into 7 when no other modifier applies.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Shatter : HardcodedStatus {
    public override void Attach(RuntimeBattleUnit self) {
        ShieldGainedUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target,
                negate = true
            },
            source = this,
        };
        self.AddModifier(mod);
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
    }
}
