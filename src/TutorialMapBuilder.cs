using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a hardcoded linear tutorial map: Start → Battle → Event → EliteBattle → Shop → Rest → Boss.
/// Guarantees all 7 node types are visited in order.
/// </summary>
public static class TutorialMapBuilder
{
    /// <summary>
    /// Order defines the layers; layer index equals position in this array.
    /// </summary>
    private static readonly NodeType[] nodeTypes = new[]
    {
        NodeType.Start,
        NodeType.Battle,
        NodeType.Event,
        NodeType.EliteBattle,
        NodeType.Shop,
        NodeType.Rest,
        NodeType.Boss,
    };

    public static Map BuildMap()
    {
        int nodeCount = nodeTypes.Length;
        var nodes = new MapNode[nodeCount];
        var grid = new List<List<MapNode>>();

        // Create nodes, one per layer (single column = linear chain)
        for (int i = 0; i < nodeCount; i++)
        {
            // Single row at zero and no offset keep the chain in one straight column.
            nodes[i] = new MapNode
            {
                Layer = i,
                Row = 0,
                Type = nodeTypes[i],
                VisualOffset = Vector2.zero,
            };
            grid.Add(new List<MapNode> { nodes[i] });
        }

        // Chain: each node leads to the next
        for (int i = 0; i < nodeCount - 1; i++)
        {
            // The last node gets no exit, so the boss ends the run.
            nodes[i].AddConnection(nodes[i + 1]);
        }

        var map = new Map(nodeCount);
        // The first and last nodes are passed as start and boss; this relies on the array
        // beginning with Start and ending with Boss.
        map.Initialize(grid, nodes[0], nodes[nodeCount - 1]);

        return map;
    }
}
