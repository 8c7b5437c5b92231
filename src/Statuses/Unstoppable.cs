/*
 * Status that draws one card each time the unit finishes playing a card and gains one stack of
 * itself at each turn start. Two nonces are kept so that Detach can remove both hooks.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Unstoppable : HardcodedStatus {
    int cardTriggerNonce;
    int turnTriggerNonce;
    public override void Attach(RuntimeBattleUnit self) {
        cardTriggerNonce = self.CardFinishedPlayingTrigger.Add((_) => {
            cardManager.DrawCards(1, null);
        });
        turnTriggerNonce = self.TurnStartingTrigger.Add((_) => {
            self.ApplyStatus(status, 1);
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.CardFinishedPlayingTrigger.Remove(cardTriggerNonce);
        self.TurnStartingTrigger.Remove(turnTriggerNonce);
    }
}
