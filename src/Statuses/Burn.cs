/*
 * Status that lowers the unit's maximum blood by its stack count and keeps that reduction in step
 * as stacks grow. appliedReduction records how much was taken, so Detach returns exactly that
 * amount.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Burn : HardcodedStatus {
    int appliedReduction;
    int gainedStatusNonce;
    public override void Attach(RuntimeBattleUnit self) {
        appliedReduction = status.Stacks;
        self.ModifyMaxBlood(-appliedReduction);
        gainedStatusNonce = self.GainedStatusTrigger.Add((args) => {
            if (args.status.Name != status.Name) {
                return;
            }
            // Only growth is applied. For example, with 3 applied and stacks now at 5, the
            // reduction is 2 and appliedReduction becomes 5. A drop in stacks changes nothing.
            int reduction = status.Stacks - appliedReduction;
            if (reduction > 0) {
                appliedReduction = status.Stacks;
                self.ModifyMaxBlood(-reduction);
            }
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.GainedStatusTrigger.Remove(gainedStatusNonce);
        if (appliedReduction > 0) {
            self.ModifyMaxBlood(appliedReduction);
        }
    }
    public override int GetSavedMaxBloodOffset() {
        return appliedReduction;
    }
}
