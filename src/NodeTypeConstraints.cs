/*
 * Tracks the worst-case counts of EliteBattle, Rest and Shop nodes on any route to one node, plus
 * the types directly preceding it, and decides whether a type may still be placed there.
 * UpdateFromPath is fed once per route, and AllowsType then checks those totals against the floor
 * and global limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NodeTypeConstraints
{
    /// <summary>
    /// These types may not directly follow one another on a route, and none may appear before
    /// MinEliteRestShopLayer.
    /// </summary>
    public static readonly HashSet<NodeType> NoConsecutiveTypes =
        new HashSet<NodeType> { NodeType.EliteBattle, NodeType.Shop, NodeType.Rest };

    public int EliteBattles { get; private set; }
    public int Rests { get; private set; }
    public int Shops { get; private set; }
    public HashSet<NodeType> PreviousTypes = new HashSet<NodeType>();

    public void UpdateFromPath(List<MapNode> path)
    {
        // Each count is a maximum over routes, not a sum: routes holding 1 and 2 elites leave
        // EliteBattles at 2.
        EliteBattles = Math.Max(EliteBattles, CountNodeType(path, NodeType.EliteBattle));
        Rests = Math.Max(Rests, CountNodeType(path, NodeType.Rest));
        Shops = Math.Max(Shops, CountNodeType(path, NodeType.Shop));
        
        if (path.Count >= 2)
        {
            // The second-to-last entry is the node's direct predecessor on that route; a one-node
            // path adds nothing.
            PreviousTypes.Add(path[path.Count - 2].Type);
        }
    }

    private int CountNodeType(List<MapNode> path, NodeType type)
    {
        return path.Count(n => n.Type == type);
    }

    public bool AllowsType(NodeType type,
        MapGenerationConfig config,
        MapGenerationConfig.FloorMapConfig floorConfig,
        int layer)
    {
        if (layer < floorConfig.MinEliteRestShopLayer && NoConsecutiveTypes.Contains(type)) return false;
        // With MaxEliteBattlesPerRoute at 2 and some route already holding 2 elites, EliteBattle
        // is refused.
        if (type == NodeType.EliteBattle && EliteBattles >= floorConfig.MaxEliteBattlesPerRoute) return false;
        if (type == NodeType.Rest && Rests >= config.MaxRestsPerRoute) return false;
        if (type == NodeType.Shop && Shops >= config.MaxShopsPerRoute) return false;
        if (NoConsecutiveTypes.Contains(type) && PreviousTypes.Any(pt => NoConsecutiveTypes.Contains(pt))) return false;
        return true;
    }
}
