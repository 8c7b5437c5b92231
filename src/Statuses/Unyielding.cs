/*
 * Makes the unit immune to damage while attached and reduces itself by one at each turn start.
 * Detach clears the flag and removes the hook.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Unyielding : HardcodedStatus {
    int detacherNonce;
    public override void Attach(RuntimeBattleUnit self) {
        self.immuneToDamage = true;
        detacherNonce = self.TurnStartingTrigger.Add((_) => {
            self.ReduceStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.immuneToDamage = false;
        self.TurnStartingTrigger.Remove(detacherNonce);
    }
}
