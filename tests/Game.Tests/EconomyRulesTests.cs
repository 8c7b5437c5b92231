/*
 * Checks the economy formulas directly on configs and a bare shop component, without playing a
 * run. It covers the card-removal price growth and its cap, the per-floor rise of shop chances,
 * and blood shard rewards by floor, layer and node type.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of shop prices and battle shard rewards as the configs drive them.
/// </summary>
public class EconomyRulesTests
{
    [Fact]
    public void ServicePriceGrowsPerPurchaseUpToTheCap()
    {
        // Reset comes first so the shop component is added to a fresh game; its config and run
        // data are then set by hand.
        TestGame.Reset();
        var shop = new GameObject("shop").AddComponent<ShopWindowController>();
        shop.shopConfig = ScriptableObject.CreateInstance<ShopConfig>();
        shop.shopConfig.CardRemovalBasePrice = 75;
        shop.shopConfig.CardRemovalPriceMultiplier = 1.5f;
        shop.runData = ScriptableObject.CreateInstance<RunData>();
        shop.runData.cardRemovalsPurchased = 2;

        // Two purchases give 75 × 1.5² = 168.75, which the price takes down to 168.
        Assert.Equal(168, shop.GetCardRemovalPrice());
        // With a cap of 100, the same 168 is clamped to 100.
        shop.runData.shopServicePriceCap = 100;
        Assert.Equal(100, shop.GetCardRemovalPrice());
    }

    [Fact]
    public void ShopChancesRiseEachFloor()
    {
        var config = ScriptableObject.CreateInstance<ShopConfig>();
        config.RareCardChance = 0.2f;
        config.RareCardChancePerFloor = 0.05f;
        config.MajorArtifactChance = 0.1f;
        config.MajorArtifactChancePerFloor = 0.1f;

        // At floor 3 the rare chance is 0.2 + 0.05 × 2 = 0.3, and at floor 2 the artifact chance
        // is 0.1 + 0.1 × 1 = 0.2, so the rise counts floors past the first. The last argument
        // compares to four decimal places.
        Assert.Equal(0.3f, config.GetRareCardChance(3), 4);
        Assert.Equal(0.2f, config.GetMajorArtifactChance(2), 4);
    }

    [Fact]
    public void ShardsScaleWithFloorLayerAndNodeType()
    {
        var config = ScriptableObject.CreateInstance<RewardsConfig>();
        config.BaseBloodShards = 10;
        config.FloorBonusBloodShards = 5;
        config.LayerScalingPercent = 0.1f;
        config.EliteBonusPercent = 0.5f;
        config.BossBonusPercent = 1f;

        // Floor 1, layer 1 gives the base 10. Floor 3 adds 5 × 2 for 20. An elite on layer 2 gives
        // 20 × 1.1 = 22, then × 1.5 = 33. A boss gives 20 × 2 = 40.
        Assert.Equal(10, RewardsManager.CalculateBloodShards(config, 1, 1, NodeType.Battle));
        Assert.Equal(20, RewardsManager.CalculateBloodShards(config, 3, 1, NodeType.Battle));
        Assert.Equal(33, RewardsManager.CalculateBloodShards(config, 3, 2, NodeType.EliteBattle));
        Assert.Equal(40, RewardsManager.CalculateBloodShards(config, 3, 1, NodeType.Boss));
    }
}
