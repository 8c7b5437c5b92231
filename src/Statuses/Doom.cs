/*
 * Status that adds its stack count, read from the target unit by a stacks getter, to the damage
 * this unit takes. Detach removes the modifier by source.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Doom : HardcodedStatus {
    public override void Attach(RuntimeBattleUnit self) {
        DamageTakenUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target
            },
            source = this,
        };
        self.AddModifier(mod);
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
    }
}
