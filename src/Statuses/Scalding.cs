/*
 * When a resolved damage event reports blood damage above zero, applies the registry's burn status
 * to that target with stacks equal to the blood damage. For example, 4 blood damage gives 4 burn.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Scalding : HardcodedStatus {
    int nonce;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.DamageResolvedTrigger.Add((args) => {
            if (args.bloodDamage > 0) {
                args.target.ApplyStatus(AssetRegistry.Instance.burnStatus, args.bloodDamage);
            }
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        self.DamageResolvedTrigger.Remove(nonce);
    }
}
