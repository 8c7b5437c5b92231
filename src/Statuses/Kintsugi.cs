/*
 * Each time the unit's shield breaks, grants shield equal to the current stack count. The status
 * never reduces itself.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Kintsugi : HardcodedStatus {
    int nonce;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.ShieldBrokenTrigger.Add((_) => {
            self.GainShield(status.Stacks);
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        self.ShieldBrokenTrigger.Remove(nonce);
    }
}
