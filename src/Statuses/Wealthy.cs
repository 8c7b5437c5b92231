/*
 * On attach, sets the unit's maximum and current blood to 30 per floor, applies 10 block stacks
 * per floor, and adds a shard reward modifier of -9999. When the unit dies, that modifier is
 * replaced by a bonus of 20 shards per floor. For example, floor 3 gives 90 blood, 30 block and 60
 * shards. Detach only unregisters the dying hook.
 */
using System;
using Entities;
using UnityEngine;

namespace Statuses;

[Serializable]
public class Wealthy : HardcodedStatus {
    int dyingNonce;
    ShardRewardModifier fleeModifier;
    public override void Attach(RuntimeBattleUnit self) {
        int currentFloor = unitManager.battleManager.runData.currentFloor;
        self.maximumBlood = 30 * currentFloor;
        self.currentBlood = self.maximumBlood;
        self.view.UpdateBloodBar();
        self.ApplyStatus(AssetRegistry.Instance.blockStatus, 10 * currentFloor);
        fleeModifier = new() {
            addValue = new StaticValueGetter() {
                value = -9999
            }
        };
        unitManager.battleManager.shardRewardModifiers.Add(fleeModifier);
        dyingNonce = self.UnitDyingTrigger.Add((UnitDyingTriggerArgs args) => {
            unitManager.battleManager.shardRewardModifiers.Remove(fleeModifier);
            unitManager.battleManager.shardRewardModifiers.Add(new() {
                addValue = new StaticValueGetter() {
                    value = currentFloor * 20,
                },
            });
        });
    }
    public override void Detach(RuntimeBattleUnit self) {
        self.UnitDyingTrigger.Remove(dyingNonce);
    }
}
