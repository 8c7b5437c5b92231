/*
 * Status that adds its stack count to each shield gain through a modifier tagged with this
 * instance. For example, 2 stacks turn 5 shield into 7. Detach removes the modifier by source.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Toughness : HardcodedStatus {
    public override void Attach(RuntimeBattleUnit self) {
        ShieldGainedUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target,
            },
            source = this,
        };
        self.AddModifier(mod);
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
    }
}
