/*
 * At each turn start, applies surgeStatus with as many stacks as this status has. surgeStatus is a
 * public field that is not assigned here.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Hemogenesis : HardcodedStatus {
    public Status surgeStatus;
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.TurnStartingTrigger.Add(_ => {
            self.ApplyStatus(surgeStatus, status.Stacks);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.TurnStartingTrigger.Remove(nonce);
    }
}
