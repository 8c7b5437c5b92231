/*
 * On the first visit to a shop only, generates a card reward from the shop RNG and puts it into
 * the trigger as pending.
 */
using System;
using UnityEngine;

namespace Artifacts
{
    [System.Serializable]
    public class FreeSample : HardcodedArtifact, IHandles<EnteringShopTriggerArgs>
    {
        public void Execute(EnteringShopTriggerArgs trigger)
        {
            // Revisits return early, so the reward is offered once for each shop.
            if (trigger.isRevisit)
                return;

            var rewardsConfig = GameManager.Instance.Config.Rewards;
            var shopRandom = RNGManager.Instance.Shop;
            trigger.pendingCardReward = RewardsManager.GenerateCardRewards(rewardsConfig, shopRandom, trigger.runData);
            Trigger();
        }
    }
}
