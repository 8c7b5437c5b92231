/*
 * Status that adds its stack count to shield gained and removes itself entirely at the unit's next
 * shield gain.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Endurance : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        ShieldGainedUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target
            },
            source = this,
        };
        self.AddModifier(mod);
        // RemoveStatus clears the whole status at once, so the stack count does not decide how
        // many gains trigger removal.
        nonce = self.GainingShieldTrigger.Add((GainingShieldTriggerArgs _) => {
            self.RemoveStatus(status);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
        self.GainingShieldTrigger.Remove(nonce);
    }
}
