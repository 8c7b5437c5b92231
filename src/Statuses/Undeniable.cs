using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Undeniable : HardcodedStatus {
    int triggerNonce;
    public override void Attach(RuntimeBattleUnit self) {
        self.undeniable = true;
        triggerNonce = self.TurnStartingTrigger.Add((_) => {
            // One more stack each turn, so this status grows rather than expires.
            self.ApplyStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.undeniable = false;
        self.TurnStartingTrigger.Remove(triggerNonce);
    }
}
