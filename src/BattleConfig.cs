/*
 * Asset holding battle content for each floor, namely environments and common, elite and boss
 * presets, and choosing among them at runtime. Common presets are listed per map layer. OnValidate
 * keeps that list the same length as the linked map generation config's layers per floor and
 * empties the reward layer. Floors and layers are 1-based in the public methods.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "BattleConfig", menuName = "Game/Configs/Battle Config")]
public class BattleConfig : ScriptableObject
{
    [System.Serializable]
    public class FloorConfig
    {
        public List<EnvironmentId> environmentPrefabs = new List<EnvironmentId>();

        [System.Serializable]
        public class LayerBattleConfig
        {
            public List<BattlePreset> Presets = new List<BattlePreset>();
        }

        public List<LayerBattleConfig> LayerConfigs = new List<LayerBattleConfig>();
        public List<BattlePreset> ElitePresets = new List<BattlePreset>();
        public List<BattlePreset> BossPresets = new List<BattlePreset>();
    }

    public MapGenerationConfig MapGenerationConfig;
    /// <summary>
    /// Indexed by floor − 1; a floor outside 1 to Length throws IndexOutOfRangeException.
    /// </summary>
    public FloorConfig[] FloorConfigs = new FloorConfig[3];

    private void OnValidate()
    {
        if (MapGenerationConfig == null)
        {
            return;
        }

        int numberOfLayers = MapGenerationConfig.LayersPerFloor;
        // RewardLayer is 1-based; for example, RewardLayer 6 maps to index 5.
        int rewardLayerIndex = MapGenerationConfig.RewardLayer - 1;

        foreach (var floorConfig in FloorConfigs)
        {
            if (floorConfig == null) continue;

            // Pads with empty layer entries or trims from the end, so presets in lower layers
            // survive a change in layer count.
            while (floorConfig.LayerConfigs.Count < numberOfLayers)
            {
                floorConfig.LayerConfigs.Add(new FloorConfig.LayerBattleConfig());
            }

            while (floorConfig.LayerConfigs.Count > numberOfLayers)
            {
                floorConfig.LayerConfigs.RemoveAt(floorConfig.LayerConfigs.Count - 1);
            }

            if (rewardLayerIndex >= 0 && rewardLayerIndex < floorConfig.LayerConfigs.Count)
            {
                // The reward layer holds no common battles, so a Common request for that layer
                // finds an empty list and throws below.
                floorConfig.LayerConfigs[rewardLayerIndex].Presets.Clear();
            }
        }
    }

    public EnvironmentId GetRandomEnvironment(int floor)
    {
        var envList = FloorConfigs[floor - 1].environmentPrefabs;
        if (envList == null || envList.Count == 0) return null;

        // Environment choice uses UnityEngine.Random, unlike preset choice, which draws from the
        // Battle RNG.
        var randomIndex = UnityEngine.Random.Range(0, envList.Count);
        return envList[randomIndex];
    }

    public BattlePreset GetRandomPreset(int floor, int layer, BattleType battleType)
    {
        var floorConfig = FloorConfigs[floor - 1];

        List<BattlePreset> presets = battleType switch
        {
            BattleType.Common => GetNormalBattlePresets(floorConfig, layer),
            BattleType.Elite => floorConfig.ElitePresets,
            BattleType.Boss => floorConfig.BossPresets,
            _ => null
        };

        // A missing or empty pool, including an out-of-range layer or an unlisted battle type,
        // throws instead of returning null.
        if (presets == null || presets.Count == 0)
        {
            throw new System.InvalidOperationException(
                $"No presets for {battleType} at floor {floor}, layer {layer}");
        }

        // BattlePreset selection -> Battle RNG.
        int index = RNGManager.Instance.Battle.Next(0, presets.Count);
        return presets[index];
    }

    private List<BattlePreset> GetNormalBattlePresets(
        FloorConfig floorConfig, int layer)
    {
        // Layer is 1-based, so layer 1 reads LayerConfigs[0]; any layer outside the list gives
        // null.
        int presetIndex = layer - 1;

        if (presetIndex < 0 || presetIndex >= floorConfig.LayerConfigs.Count)
        {
            return null;
        }

        return floorConfig.LayerConfigs[presetIndex].Presets;
    }
}
