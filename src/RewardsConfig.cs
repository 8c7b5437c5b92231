/*
 * Asset of reward tuning values: chances and percentages limited to 0–1 in the inspector, plus
 * base and per-floor blood shard amounts.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "RewardsConfig", menuName = "Game/Configs/Rewards Config")]
public class RewardsConfig : ScriptableObject
{
    [Range(0f, 1f)]
    public float RareCardChance = 0.1f;

    [Range(0f, 1f)]
    public float MajorArtifactChanceElite = 0.2f;

    [Header("Blood Shards")]
    public int BaseBloodShards = 20;
    public int FloorBonusBloodShards = 50;

    [Range(0f, 1f)]
    public float LayerScalingPercent = 0.1f;

    [Range(0f, 1f)]
    public float EliteBonusPercent = 0.3f;

    [Range(0f, 1f)]
    public float BossBonusPercent = 0.5f;
}
