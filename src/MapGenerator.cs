/*
 * Builds a floor map as a layered graph: it generates random row paths from an entrance to an exit
 * and merges them into nodes. Construction picks the map config from the given GameConfig or a
 * cached default, then seeds GameManager. GenerateMap derives the depth. GeneratePaths draws rows
 * from RNGManager's map generator, and EnforceNoCrossing sorts them per layer. GenerateValidMap
 * turns the paths into connected MapNodes, has MapNodeTypeSelector assign node types and wraps the
 * result in a Map. The default config is static, so it is loaded once and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapGenerator
{
    MapGenerationConfig config;
    static GameConfig defaultConfig;

    /// <summary>
    /// InitializeConfig throws when no config can be found, and it runs first, so in that case the
    /// seed is never set.
    /// </summary>
    public MapGenerator(GameConfig gameConfig, int? seed = null)
    {
        InitializeConfig(gameConfig);
        GameManager.Instance.InitializeRandomSeed(seed);
    }
    public MapGenerator(int? seed = null)
        : this(null, seed)
    {
    }

    void InitializeConfig(GameConfig gameConfig)
    {
        if (gameConfig != null)
        {
            config = gameConfig.Battle.MapGenerationConfig;
        }
        else
        {
            // Loaded once and kept in a static field for all later generators; a missing asset
            // throws instead of leaving config null.
            if (defaultConfig == null)
            {
                defaultConfig = Resources.Load<GameConfig>("Configs/DefaultConfig");
                if (defaultConfig == null)
                {
                    throw new System.InvalidOperationException("DefaultConfig asset not found in Resources/Configs folder");
                }
            }
            config = defaultConfig.Battle.MapGenerationConfig;
        }
    }

    public Map GenerateMap(int floor)
    {
        // Depth is LayersPerFloor plus three; for example, 5 layers per floor gives 8 layers, with
        // the entrance at layer 0 and the exit at layer 7.
        int mapDepth = config.LayersPerFloor + 3;

        return GenerateValidMap(mapDepth, config.GetFloorConfig(floor));
    }

    Map GenerateValidMap(int depth, MapGenerationConfig.FloorMapConfig floorConfig)
    {
        var rng = RNGManager.Instance.Map;
        int gridHeight = config.GridHeight;
        int numberOfPaths = floorConfig.NumberOfPaths;

        int[][] paths = GeneratePaths(rng, depth, gridHeight, numberOfPaths);

        // Keying nodes by (layer, row) merges paths that visit the same cell into one shared node
        // instead of duplicating it.
        var nodeDict = new Dictionary<(int layer, int row), MapNode>();
        foreach (var path in paths)
        {
            for (int layer = 0; layer < path.Length; layer++)
            {
                int row = path[layer];
                var key = (layer, row);
                if (!nodeDict.ContainsKey(key))
                {
                    nodeDict[key] = new MapNode
                    {
                        Layer = layer,
                        Row = row,
                        VisualOffset = GenerateJitter()
                    };
                }
            }
        }

        // Entrance and exit nodes have no offset
        nodeDict[(0, 0)].VisualOffset = Vector2.zero;
        // Every path starts and ends at row 0, so these keys exist whenever there is at least one
        // path; with zero paths the indexer throws KeyNotFoundException.
        nodeDict[(depth - 1, 0)].VisualOffset = Vector2.zero;

        foreach (var path in paths)
        {
            for (int layer = 0; layer < path.Length - 1; layer++)
            {
                var current = nodeDict[(layer, path[layer])];
                var next = nodeDict[(layer + 1, path[layer + 1])];
                // Edges follow each path's consecutive layers, so they only ever link layer n to
                // layer n+1.
                current.AddConnection(next);
            }
        }

        var layers = new List<List<MapNode>>();
        for (int layer = 0; layer < depth; layer++)
        {
            // Rows are sorted ascending, so each layer list starts at its lowest row, and index 0
            // of the first and last layers is the row-0 entrance and exit passed to Initialize.
            var nodesInLayer = nodeDict
                .Where(kvp => kvp.Key.layer == layer)
                .OrderBy(kvp => kvp.Key.row)
                .Select(kvp => kvp.Value)
                .ToList();
            layers.Add(nodesInLayer);
        }

        var nodeTypeSelector = new MapNodeTypeSelector(layers, config, floorConfig);
        nodeTypeSelector.AssignTypes();

        var map = new Map(layers.Count);
        map.Initialize(layers, layers[0][0], layers[layers.Count - 1][0]);
        return map;
    }

    int[][] GeneratePaths(System.Random rng, int depth, int gridHeight, int numberOfPaths)
    {
        int[][] paths = new int[numberOfPaths][];

        for (int p = 0; p < numberOfPaths; p++)
        {
            paths[p] = new int[depth];
            paths[p][0] = 0;
            paths[p][depth - 1] = 0;

            // Enforce separation for the second path's first step
            if (p == 1 && paths[0][1] == (paths[p][1] = rng.Next(gridHeight)))
            {
                var validRows = Enumerable
                    .Range(0, gridHeight)
                    .Where(r => r != paths[0][1])
                    .ToList();
                paths[p][1] = validRows[rng.Next(validRows.Count)];
            }
            else if (p == 0)
            {
                paths[p][1] = rng.Next(gridHeight);
            }
            else if (p > 1)
            {
                paths[p][1] = rng.Next(gridHeight);
            }

            // Interior layers move at most one row from the previous layer, clamped to the grid.
            // With gridHeight 4 and previous row 0, min is 0, max is 1, and Next(0, 2) returns 0
            // or 1. The last layer stays at row 0, so the final step to the exit may span several
            // rows.
            for (int layer = 2; layer < depth - 1; layer++)
            {
                int prevRow = paths[p][layer - 1];
                int minRow = Mathf.Max(0, prevRow - 1);
                int maxRow = Mathf.Min(gridHeight - 1, prevRow + 1);
                int nextRow = rng.Next(minRow, maxRow + 1);
                paths[p][layer] = nextRow;
            }
        }

        EnforceNoCrossing(paths, depth);
        return paths;
    }

    void EnforceNoCrossing(int[][] paths, int depth)
    {
        // Sorting each interior layer's rows and giving the i-th smallest to path i keeps path
        // order the same at every layer, so paths never swap sides. For example, rows 2, 0, 1 for
        // paths 0 to 2 become 0, 1, 2. The set of rows per layer is unchanged; only which path
        // visits each row changes.
        for (int layer = 1; layer < depth - 1; layer++)
        {
            int[] rows = new int[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                rows[i] = paths[i][layer];
            }
            System.Array.Sort(rows);
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i][layer] = rows[i];
            }
        }
    }

    static Vector2 GenerateJitter()
    {
        // Jitter draws from UnityEngine.Random, not the map rng used for paths, with each axis in
        // [-1, 1].
        float jitterX = UnityEngine.Random.Range(-1f, 1f);
        float jitterY = UnityEngine.Random.Range(-1f, 1f);
        return new Vector2(jitterX, jitterY);
    }
}
