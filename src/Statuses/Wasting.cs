/*
 * Status that lowers the damage the unit deals by its stack count through a negated stacks getter.
 * For example, 2 stacks turn 6 damage into 4 when nothing else applies. Detach removes the
 * modifier by source.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Wasting : HardcodedStatus {
    public override void Attach(RuntimeBattleUnit self) {
        DamageDealtUnitModifier mod = new() {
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
