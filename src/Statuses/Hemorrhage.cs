/*
 * At each turn start, drains blood equal to the current stacks under a Hemorrhage damage source,
 * then reduces the status by one. For example, 3 stacks drain 3, then 2, then 1.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Hemorrhage : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TurnStartingTrigger.Add(_ => {
            self.lastDamageSource = new(DamageCategory.Status, "Hemorrhage");
            self.ModifyBlood(-status.Stacks);
            self.ReduceStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.TurnStartingTrigger.Remove(nonce);
    }
}
