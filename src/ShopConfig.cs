using UnityEngine;

/// <summary>
/// Configuration for shop prices and rarity settings.
/// </summary>
[CreateAssetMenu(fileName = "ShopConfig", menuName = "Game/Configs/Shop Config")]
public class ShopConfig : ScriptableObject
{
    [Header("Card Prices")]
    public int CommonCardPrice = 15;
    public int RareCardPrice = 50;
    
    [Header("Card Rarity")]
    [Range(0f, 1f)]
    public float RareCardChance = 0.2f;
    
    [Header("Artifact Prices")]
    public int MinorArtifactPrice = 150;
    public int MajorArtifactPrice = 275;
    
    [Header("Artifact Rarity")]
    [Range(0f, 1f)]
    public float MajorArtifactChance = 0.2f;
    
    [Header("Card Removal Service")]
    public int CardRemovalBasePrice = 50;
    public float CardRemovalPriceMultiplier = 1.25f;
    
    [Header("Card Upgrade Service")]
    public int CardUpgradeBasePrice = 50;
    public float CardUpgradePriceMultiplier = 1.25f;

    [Header("Floor Scaling")]
    [Range(0f, 1f)]
    public float RareCardChancePerFloor = 0.05f;
    [Range(0f, 1f)]
    public float MajorArtifactChancePerFloor = 0.05f;
    
    /// <summary>
    /// Get rare card chance for a specific floor.
    /// </summary>
    public float GetRareCardChance(int floor)
    {
        // Floor 1 gives the base chance; each later floor adds the per-floor step, so 0.2 + 2 *
        // 0.05 = 0.3 on floor 3. Nothing clamps the result, so a high floor can push it past 1.
        return RareCardChance + (floor - 1) * RareCardChancePerFloor;
    }
    
    /// <summary>
    /// Get major artifact chance for a specific floor.
    /// </summary>
    public float GetMajorArtifactChance(int floor)
    {
        // Same linear scaling as the rare card chance: 0.2 on floor 1, 0.25 on floor 2. The result
        // is not clamped to 1, and a floor below 1 lowers it.
        return MajorArtifactChance + (floor - 1) * MajorArtifactChancePerFloor;
    }
}
