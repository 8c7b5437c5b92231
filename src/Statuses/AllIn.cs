/*
 * Status that doubles the unit's damage dealt, turns on liquefyAttacks, and adds the registry's
 * liquefy-for-turn modifier to every attack card the card manager enumerates. It removes itself at
 * the end of the unit's turn. Attach and Detach share detacherNonce so that Detach can unregister
 * the turn-ending hook.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class AllIn : HardcodedStatus {
    int detacherNonce;
    public override void Attach(RuntimeBattleUnit self) {
        DamageDealtUnitModifier mod = new() {
            multValue = 2,
            source = this,
        };
        self.AddModifier(mod);
        self.liquefyAttacks = true;
        CardModifier cardModifier = AssetRegistry.Instance.liquefyForTurnModifier;
        foreach(CardView cardView in cardManager.EnumerateAllCards()) {
            if (cardView.runtimeCard.template.Type.Matches(CardType.Attack))
                cardView.runtimeCard.AddModifier(cardModifier);
        }
        // AddWithNonce passes the new registration's nonce into the factory, so the handler can
        // record its own nonce before it calls RemoveStatus.
        detacherNonce = self.TurnEndingTrigger.AddWithNonce((turnEndingNonce) => {
            return (TurnEndingTriggerArgs _) => {
                detacherNonce = turnEndingNonce;
                self.RemoveStatus(status);
            };
        });
    }
    /// <summary>
    /// Clears the liquefy flag and the doubling modifier, and unregisters the turn-ending hook
    /// whether or not it has fired.
    /// </summary>
    public override void Detach(RuntimeBattleUnit self) {
        self.liquefyAttacks = false;
        self.RemoveModifiersBySource(this);
        self.TurnEndingTrigger.Remove(detacherNonce);
    }
}
