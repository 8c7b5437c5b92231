/*
 * Each time the unit deals damage, takes up to seven blood shards from the run data without going
 * below zero. For example, 10 shards become 3 and 4 shards become 0.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class QuickFingers : HardcodedStatus {
    int nonce;

    public override void Attach(RuntimeBattleUnit self) {
        nonce = self.DealDamageTrigger.Add((args) => {
            RunData runData = unitManager.battleManager.runData;
            int removal = Math.Min(7, runData.bloodShards);
            if(removal > 0) {
                runData.bloodShards -= removal;
            }
        });
    }

    public override void Detach(RuntimeBattleUnit self) {
        self.DealDamageTrigger.Remove(nonce);
    }
}
