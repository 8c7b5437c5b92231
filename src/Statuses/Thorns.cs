/*
 * Each time the unit takes damage, marks Thorns as the attacker's last damage source and deals
 * damage equal to the stack count back to that attacker.
 */
using System;
using Entities;
using Extensions;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Thorns : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TakeDamageTrigger.Add((args) => {
            args.attacker.lastDamageSource = new(DamageCategory.Status, "Thorns");
            self.DealDamage(args.attacker, status.Stacks, false);
        });    
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.TakeDamageTrigger.Remove(nonce);
    }
}
