/*
 * At each turn start the unit gains shield equal to the stack count, with no stack reduction.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Scabbing : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TurnStartingTrigger.Add(_ => {
            self.GainShield(status.Stacks);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.TurnStartingTrigger.Remove(nonce);
    }
}
