/*
 * Status that adds its stack count to damage dealt and is used up by attacking. An enemy loses the
 * whole status at a turn end whose intention is an attack. A player records the full stack count
 * when an attack card starts and reduces the status by that amount when the card finishes, so one
 * attack spends it.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Surge : HardcodedStatus {
    int triggerNonce, playingCardNonce;
    public override void Attach(RuntimeBattleUnit self) {
        DamageDealtUnitModifier mod = new() {
            addValue = new GetStatusStacksGetter() {
                status = status,
                source = UnitSource.Target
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
            // Shared by both player handlers. A non-attack card resets it to zero, so finishing
            // that card spends nothing.
            int snapshotStacks = 0;
            playingCardNonce = self.PlayingCardTrigger.Add((args) => {
                //if it's an attack, record the stacks and remove at the end.
                if (args.CardInPlay.runtimeCard.template.Type.Matches(CardType.Attack)) {
                    snapshotStacks = status.Stacks;
                } else {
                    snapshotStacks = 0;
                }
            });
            triggerNonce = self.CardFinishedPlayingTrigger.Add((args) => {
                if (snapshotStacks > 0) {
                    // Reducing by the snapshot instead of the live count keeps any stacks gained
                    // during the card. For example, a snapshot of 3 with 5 stacks now leaves 2.
                    self.ReduceStatus(status, snapshotStacks);
                }
            });
        }
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.RemoveModifiersBySource(this);
        if (self.template.isEnemy) {
            self.TurnEndingTrigger.Remove(triggerNonce);
        } else {
            self.PlayingCardTrigger.Remove(playingCardNonce);
            self.CardFinishedPlayingTrigger.Remove(triggerNonce);
        }
    }
}
