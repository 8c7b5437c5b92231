/*
 * Status that adds its stack count to the damage the unit takes. On the first hit it records the
 * attacker and hooks that attacker's next finish: the turn end for an enemy, or the end of a
 * played card for a player. Either one removes this status. subscribedAttacker serves as the
 * already-subscribed guard and also tells Detach which of the attacker's triggers to clean up.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Fright : HardcodedStatus {
    int takeDamageTriggerNonce;
    RuntimeBattleUnit subscribedAttacker;
    int attackFinishNonce;
    public override void Attach(RuntimeBattleUnit self) {
        DamageTakenUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target
            },
            source = this,
        };
        self.AddModifier(mod);
        takeDamageTriggerNonce = self.TakeDamageTrigger.Add((args) => {
            // Later hits are ignored while subscribed, so at most one hook is placed on an
            // attacker.
            if (subscribedAttacker != null) {
                return;
            }
            subscribedAttacker = args.attacker;
            if (subscribedAttacker.template.isEnemy) {
                attackFinishNonce = subscribedAttacker.TurnEndingTrigger.Add((_) => {
                    self.RemoveStatus(status);
                });
            } else {
                attackFinishNonce = subscribedAttacker.CardFinishedPlayingTrigger.Add((_) => {
                    self.RemoveStatus(status);
                });
            }
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
        self.TakeDamageTrigger.Remove(takeDamageTriggerNonce);
        // Checks the same isEnemy flag as Attach, so the nonce is removed from the trigger it was
        // added to. Clearing the field lets a later Attach subscribe again.
        if (subscribedAttacker != null) {
            if (subscribedAttacker.template.isEnemy) {
                subscribedAttacker.TurnEndingTrigger.Remove(attackFinishNonce);
            } else {
                subscribedAttacker.CardFinishedPlayingTrigger.Remove(attackFinishNonce);
            }
            subscribedAttacker = null;
        }
    }
}
