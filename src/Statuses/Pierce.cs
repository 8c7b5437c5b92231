/*
 * Status that sets pierceShield while attached and is spent through attacks. An enemy reduces it
 * by one at each turn end whose current intention is an attack. A player records a stack snapshot
 * when a card starts playing and spends it when the card finishes.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Pierce : HardcodedStatus {
    int triggerNonce, playingCardNonce;
    public override void Attach(RuntimeBattleUnit self) {
        self.pierceShield = true;
        if (self.template.isEnemy) {
            triggerNonce = self.TurnEndingTrigger.Add((_) => {
                if (self.enemy.CurrentIntention.PrimaryKind == EnemyIntentionKind.Attack) {
                    self.ReduceStatus(status, 1);
                }
            });
        } else {
            // Captured by both player handlers, so the value set at card start is the one read at
            // card finish.
            int snapshotStacks = 0;
            playingCardNonce = self.PlayingCardTrigger.Add((args) => {
                //if it's an attack, record the stacks and use up at the end.
                if (args.CardInPlay.runtimeCard.template.Type.Matches(CardType.Attack)) {
                    // The snapshot is capped at one, so each attack card spends at most one stack.
                    // With 3 stacks the snapshot is 1 and 2 stacks remain. With 0 stacks nothing
                    // is spent.
                    snapshotStacks = Mathf.Min(status.Stacks, 1);
                } else{
                    snapshotStacks = 0;
                }
            });
            triggerNonce = self.CardFinishedPlayingTrigger.Add((args) => {
                if (snapshotStacks > 0) {
                    self.ReduceStatus(status, snapshotStacks);
                }
            });
        }
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.pierceShield = false;
        if (self.template.isEnemy) {
            self.TurnEndingTrigger.Remove(triggerNonce);
        } else {
            self.PlayingCardTrigger.Remove(playingCardNonce);
            self.CardFinishedPlayingTrigger.Remove(triggerNonce);
        }
    }
}
