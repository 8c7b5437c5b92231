/*
 * Whenever a resolved damage event on this unit reports blood damage above zero, applies three
 * Disease stacks, looked up by name, to that event's target.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Infected : HardcodedStatus {
    int nonce;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.DamageResolvedTrigger.Add((args) => {
            if (args.bloodDamage > 0) {
                args.target.ApplyStatus(AssetLookup.GetStatus("Disease"), 3);
            }
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        self.DamageResolvedTrigger.Remove(nonce);
    }
}
