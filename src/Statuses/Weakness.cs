/*
 * Status that lowers damage dealt by its stack count and ends after an attack. An enemy loses it
 * at a turn end whose intention is an attack. A player records the stack count as each card
 * starts; if that card was an attack with stacks above zero, the whole status is removed when the
 * card finishes.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Weakness : HardcodedStatus {
    int triggerNonce, playingCardNonce;
    public override void Attach(RuntimeBattleUnit self) {
        DamageDealtUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target,
                negate = true
            },
            source = this,
        };
        self.AddModifier(mod);
        if (self.template.isEnemy) {
            triggerNonce = self.TurnEndingTrigger.Add((_) => {
                if (self.enemy.CurrentIntention.PrimaryKind == EnemyIntentionKind.Attack) {
                    self.RemoveStatus(status);
                }
            });
        } else {
            // Shared by both player handlers. Only whether it is above zero matters, because the
            // finish handler removes the status instead of reducing it by this amount.
            int snapshotStacks = 0;
            playingCardNonce = self.PlayingCardTrigger.Add((args) => {
                //if it's an attack, record the stacks and use up at the end.
                if (args.CardInPlay.runtimeCard.template.Type.Matches(CardType.Attack)) {
                    snapshotStacks = status.Stacks;
                } else {
                    snapshotStacks = 0;
                }
            });
            triggerNonce = self.CardFinishedPlayingTrigger.Add((args) => {
                if (snapshotStacks > 0) {
                    self.RemoveStatus(status);
                }
            });
        }
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
        // Detach follows the same isEnemy branch as Attach, so each nonce is removed from the
        // trigger it was added to.
        if (self.template.isEnemy) {
            self.TurnEndingTrigger.Remove(triggerNonce);
        } else {
            self.PlayingCardTrigger.Remove(playingCardNonce);
            self.CardFinishedPlayingTrigger.Remove(triggerNonce);
        }
    }
}
