/*
 * Asset holding map layout settings shared by all floors, plus node weights and route limits for
 * each floor. Whenever the asset loads or is edited, each floor's weight list gains a zero-weight
 * entry for every NodeType it lacks, and any Start, Boss or Reward entries are removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "MapGenerationConfig", menuName = "Game/Configs/Map Generation Config")]
public class MapGenerationConfig : ScriptableObject
{
    [System.Serializable]
    public class NodeTypeWeight
    {
        public NodeType Type;
        public int Weight;
    }

    [System.Serializable]
    public class FloorMapConfig
    {
        public List<NodeTypeWeight> NodeWeights = new();
        public int NumberOfPaths = 6;
        public int MinEliteRestShopLayer = 5;
        public int MaxEliteBattlesPerRoute = 2;
    }

    private static readonly HashSet<NodeType> ExcludedTypes = new()
    {
        NodeType.Start,
        NodeType.Boss,
        NodeType.Reward
    };

    public int LayersPerFloor = 7;
    public int GridHeight = 7;
    public int RewardLayer = 6;
    public int MaxRestsPerRoute = 2;
    public int MaxShopsPerRoute = 2;
    public FloorMapConfig[] FloorMapConfigs = new FloorMapConfig[3];

    /// <summary>
    /// Range limits only the inspector slider to 0–1; values set from code are not clamped.
    /// </summary>
    [Range(0f, 1f)]
    public float JitterStrength = 0.5f;

    [Range(0f, 1f)]
    public float VerticalCompression = 0.6f;

    public FloorMapConfig GetFloorConfig(int floor)
    {
        // Floor is 1-based, so floor 1 reads index 0.
        return FloorMapConfigs[floor - 1];
    }

    private void OnEnable()
    {
        InitializeNodeWeights();
    }

    private void OnValidate()
    {
        InitializeNodeWeights();
    }

    private void InitializeNodeWeights()
    {
        var allNodeTypes = System.Enum.GetValues(typeof(NodeType))
            .Cast<NodeType>()
            .Where(t => !ExcludedTypes.Contains(t));

        foreach (var floorConfig in FloorMapConfigs)
        {
            if (floorConfig == null) continue;

            // Existing weights are kept; only missing types are added, at weight 0.
            foreach (var nodeType in allNodeTypes)
            {
                var existingWeight = floorConfig.NodeWeights.FirstOrDefault(nw => nw.Type == nodeType);
                if (existingWeight == null)
                {
                    floorConfig.NodeWeights.Add(new NodeTypeWeight { Type = nodeType, Weight = 0 });
                }
            }

            // Runs after the add loop, so an excluded entry entered by hand is also dropped.
            floorConfig.NodeWeights.RemoveAll(nw => ExcludedTypes.Contains(nw.Type));
        }
    }
}
