/*
 * At each turn start the unit heals itself by the current stack count. The status does not reduce
 * itself.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Regen : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TurnStartingTrigger.Add((_) => {
            self.Heal(self, status.Stacks);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.TurnStartingTrigger.Remove(nonce);
    }
}
