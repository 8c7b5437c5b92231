/*
 * For a player unit, each played card gets one extra DoTimes and costs one stack. For an enemy,
 * the same happens on each performed enemy action. Detach branches on the same isEnemy flag, so
 * the nonce is removed from the trigger it came from.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Echo : HardcodedStatus {
    int nonce;
    public override void Attach(RuntimeBattleUnit self) {
        if (!self.template.isEnemy) {
            nonce = self.PlayingCardTrigger.Add((args) => {
                args.DoTimes++;
                self.ReduceStatus(status, 1);
            });
        } else {
            nonce = self.PerformingEnemyActionTrigger.Add((args) => {
                args.DoTimes++;
                self.ReduceStatus(status, 1);
            });
        }
    }
    public override void Detach(RuntimeBattleUnit self) {
        if (!self.template.isEnemy) {
            self.PlayingCardTrigger.Remove(nonce);
        } else {
            self.PerformingEnemyActionTrigger.Remove(nonce);
        }
    }
}
