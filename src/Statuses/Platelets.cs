/*
 * Whenever the unit receives damage with blood damage above zero, applies three stacks of the
 * registry's scabbing status. Damage that causes no blood loss adds nothing.
 */
using System;
using Entities;
using Extensions;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Platelets : HardcodedStatus {
    int nonce;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.ReceivedDamageTrigger.Add((args) => {
            if (args.bloodDamage <= 0) {
                return;
            }
            self.ApplyStatus(AssetRegistry.Instance.scabbingStatus, 3);
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        self.ReceivedDamageTrigger.Remove(nonce);
    }
}
