/*
 * Assigns a NodeType to every node of a layered map whose connections already run from each layer
 * to the next. AssignTypes first stamps whole fixed layers. It then walks the middle layers in
 * order and draws each node's type by weight from the types its routes still allow. Finally it
 * patches in a Rest and a Shop if no route from the start to the boss has one. Per-node limits
 * come from NodeTypeConstraints built over every route reaching the node and are cached in
 * nodeConstraints; assigning a type drops the cache entries of that node's direct successors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapNodeTypeSelector
{
    private readonly MapGenerationConfig config;
    private readonly MapGenerationConfig.FloorMapConfig floorConfig;
    private readonly List<List<MapNode>> layers;
    /// <summary>
    /// Filled lazily by GetNodeConstraints; an entry is removed whenever a direct predecessor of
    /// that node gets a new type.
    /// </summary>
    private readonly Dictionary<MapNode, NodeTypeConstraints> nodeConstraints = new Dictionary<MapNode, NodeTypeConstraints>();
    /// <summary>
    /// Layer indices whose types are set wholesale and never drawn at random; the middle-layer pass
    /// and both Ensure passes skip nodes in them.
    /// </summary>
    private readonly HashSet<int> fixedLayers;
    
    public MapNodeTypeSelector(List<List<MapNode>> layers, MapGenerationConfig config, MapGenerationConfig.FloorMapConfig floorConfig)
    {
        this.layers = layers;
        this.config = config;
        this.floorConfig = floorConfig;
        // With few layers the indices overlap and the set collapses them, e.g. three layers give
        // {0, 1, 2}. The reward layer is added only when it lies strictly between the two end
        // bands, the same test AssignFixedLayerTypes uses.
        fixedLayers = new HashSet<int> { 0, 1, layers.Count - 2, layers.Count - 1 };
        if (config.RewardLayer >= 2 && config.RewardLayer < layers.Count - 2)
        {
            fixedLayers.Add(config.RewardLayer);
        }
    }

    public void AssignTypes()
    {
        // Order matters: middle layers read the fixed types (the all-Rest layer before the boss
        // bars its predecessors from no-consecutive types), and the Shop pass runs after the Rest
        // pass so a freshly placed Rest counts as a neighbour it must not sit next to.
        AssignFixedLayerTypes();
        AssignMiddleLayerTypes();
        EnsureRestOnAtLeastOneRoute();
        EnsureShopOnAtLeastOneRoute();
    }

    private void AssignFixedLayerTypes()
    {
        foreach (var n in layers[0]) n.Type = NodeType.Start;
        foreach (var n in layers[1]) n.Type = NodeType.Battle;
        // Later lines overwrite earlier ones when indices coincide; with three layers, layer 1 is
        // set to Battle and then to Rest.
        foreach (var n in layers[layers.Count - 2]) n.Type = NodeType.Rest;
        foreach (var n in layers[layers.Count - 1]) n.Type = NodeType.Boss;

        int rLayer = config.RewardLayer;
        if (rLayer >= 2 && rLayer < layers.Count - 2)
        {
            foreach (var n in layers[rLayer]) n.Type = NodeType.Reward;
        }
    }

    private void AssignMiddleLayerTypes()
    {
        // Ascending order is needed because a node's constraints and its sibling check read the
        // types already given to earlier layers.
        for (int layer = 2; layer < layers.Count - 2; layer++)
        {
            if (fixedLayers.Contains(layer)) continue;
            var currentLayerNodes = layers[layer];

            for (int nodeIndex = 0; nodeIndex < currentLayerNodes.Count; nodeIndex++)
            {
                var node = currentLayerNodes[nodeIndex];
                var validTypes = GetValidTypesForNode(node);

                // Nodes sharing a branching parent try to differ: types already taken by
                // earlier-indexed siblings are removed, and if that leaves nothing the full valid
                // set is used so a type is still drawn.
                var earlierSiblingTypes = GetEarlierSiblingTypes(node, currentLayerNodes, nodeIndex);
                if (earlierSiblingTypes.Count > 0)
                {
                    var nonConflicting = new HashSet<NodeType>(validTypes);
                    nonConflicting.ExceptWith(earlierSiblingTypes);
                    AssignTypeToNode(node, SelectRandomType(nonConflicting.Count > 0 ? nonConflicting : validTypes));
                }
                else
                {
                    AssignTypeToNode(node, SelectRandomType(validTypes));
                }
            }
        }
    }

    private HashSet<NodeType> GetEarlierSiblingTypes(MapNode node, List<MapNode> currentLayer, int currentIndex)
    {
        var earlierTypes = new HashSet<NodeType>();
        // Only layers from 2 upward call this, so the parent layer exists. Only parents with more
        // than one exit count, and only siblings placed before currentIndex, since later ones are
        // still unassigned.
        var parentLayer = layers[node.Layer - 1];
        foreach (var parent in parentLayer)
        {
            if (parent.LeadsTo.Count <= 1) continue;
            if (!parent.LeadsTo.Contains(node)) continue;
            foreach (var sibling in parent.LeadsTo)
            {
                if (sibling == node) continue;
                int siblingIndex = currentLayer.IndexOf(sibling);
                if (siblingIndex >= 0 && siblingIndex < currentIndex)
                {
                    earlierTypes.Add(sibling.Type);
                }
            }
        }
        return earlierTypes;
    }

    private NodeType SelectRandomType(HashSet<NodeType> validTypes)
    {
        // Example: Battle weight 5 and Event weight 3 give a total of 8; a draw of 6 goes 6-5=1,
        // still not negative, then 1-3=-2, so Event is returned.
        var validWeights = floorConfig.NodeWeights.Where(nw => validTypes.Contains(nw.Type)).ToList();

        int totalWeight = validWeights.Sum(nw => nw.Weight);
        // An empty allowed set, or one with only zero weights, yields Battle.
        if (totalWeight <= 0) return NodeType.Battle;

        int randomValue = RNGManager.Instance.Map.Next(0, totalWeight);
        foreach (var nodeWeight in validWeights)
        {
            randomValue -= nodeWeight.Weight;
            if (randomValue < 0) return nodeWeight.Type;
        }

        return NodeType.Battle;
    }

    public HashSet<NodeType> GetValidTypesForNode(MapNode node)
    {
        var constraints = GetNodeConstraints(node);
        var validTypes = new HashSet<NodeType>(
            floorConfig.NodeWeights
                .Where(nw => constraints.AllowsType(nw.Type, config, floorConfig, node.Layer))
                .Select(nw => nw.Type));

        // Prevent consecutive types if node leads to a fixed layer node of a no-consecutive type
        if (node.LeadsTo.Any(dest => fixedLayers.Contains(dest.Layer) && 
            NodeTypeConstraints.NoConsecutiveTypes.Contains(dest.Type)))
        {
            // Since the layer before the boss is all Rest, nodes in the last middle layer cannot
            // draw EliteBattle, Shop or Rest.
            validTypes.ExceptWith(NodeTypeConstraints.NoConsecutiveTypes);
        }

        return validTypes;
    }

    private NodeTypeConstraints GetNodeConstraints(MapNode node)
    {
        // Computed once and reused until AssignTypeToNode on a direct predecessor removes the
        // entry.
        if (!nodeConstraints.TryGetValue(node, out var constraints))
        {
            constraints = CalculateConstraints(node);
            nodeConstraints[node] = constraints;
        }
        return constraints;
    }

    private NodeTypeConstraints CalculateConstraints(MapNode node)
    {
        var constraints = new NodeTypeConstraints();
        // Constraints take the worst case over every route from the start to this node, so the
        // work grows with the number of distinct routes.
        var paths = GetPathsToNode(node);
        foreach (var path in paths)
        {
            constraints.UpdateFromPath(path);
        }
        return constraints;
    }

    private List<List<MapNode>> GetPathsToNode(MapNode target)
    {
        var paths = new List<List<MapNode>>();
        // Routes are enumerated from layers[0][0] only; other nodes in layer 0 are not used as
        // starting points.
        var startNode = layers[0][0];
        var currentPath = new List<MapNode>();

        BuildPaths(startNode, target, currentPath, paths);
        return paths;
    }

    private void BuildPaths(MapNode current, MapNode target, List<MapNode> currentPath, List<List<MapNode>> paths)
    {
        currentPath.Add(current);

        if (current == target)
        {
            // The shared list is copied because it keeps changing as the walk backtracks.
            paths.Add(new List<MapNode>(currentPath));
        }
        else if (current.Layer < target.Layer)
        {
            // Descends only while below the target's layer, so branches that reach that layer
            // without hitting the target are cut off.
            foreach (var next in current.LeadsTo)
            {
                BuildPaths(next, target, currentPath, paths);
            }
        }

        // Removing the node on the way out restores currentPath for the caller's next branch.
        currentPath.RemoveAt(currentPath.Count - 1);
    }

    private void UpdateNodeConstraints(MapNode node)
    {
        foreach (var nextNode in node.LeadsTo)
        {
            // Only direct successors are invalidated, since their routes end in the node whose
            // type just changed.
            nodeConstraints.Remove(nextNode);
        }
    }

    public void AssignTypeToNode(MapNode node, NodeType type)
    {
        node.Type = type;
        UpdateNodeConstraints(node);
    }

    private void EnsureShopOnAtLeastOneRoute()
    {
        // Routes are taken only to the first node of the last layer.
        var bottomBossNode = layers[layers.Count - 1][0];
        var bottomBossPaths = GetPathsToNode(bottomBossNode);

        // A Shop anywhere on any route ends the pass.
        if (bottomBossPaths.Any(route => route.Any(n => n.Type == NodeType.Shop))) return;

        foreach (var route in bottomBossPaths)
        {
            MapNode replaceNode = null;
            int bestPriority = int.MaxValue;

            // A candidate is a non-fixed node at or beyond MinEliteRestShopLayer whose neighbours
            // on this route are not EliteBattle, Shop or Rest; Battle is preferred to Event to
            // EliteBattle, other types are never replaced, and ties keep the earliest node.
            for (int i = 0; i < route.Count; i++)
            {
                var node = route[i];
                if (fixedLayers.Contains(node.Layer)) continue;
                if (node.Layer < floorConfig.MinEliteRestShopLayer) continue;

                var prev = i > 0 ? route[i - 1] : null;
                var next = i < route.Count - 1 ? route[i + 1] : null;
                if (prev != null && NodeTypeConstraints.NoConsecutiveTypes.Contains(prev.Type)) continue;
                if (next != null && NodeTypeConstraints.NoConsecutiveTypes.Contains(next.Type)) continue;

                int priority = node.Type switch { NodeType.Battle => 0, NodeType.Event => 1, NodeType.EliteBattle => 2, _ => -1 };
                if (priority >= 0 && priority < bestPriority)
                {
                    bestPriority = priority;
                    replaceNode = node;
                }
            }

            // Only one node is converted, on the first route offering a candidate; if none does,
            // no Shop is added.
            if (replaceNode != null)
            {
                AssignTypeToNode(replaceNode, NodeType.Shop);
                return;
            }
        }
    }

    private void EnsureRestOnAtLeastOneRoute()
    {
        var bottomBossNode = layers[layers.Count - 1][0];
        var bottomBossPaths = GetPathsToNode(bottomBossNode);

        // The fixed Rest layer before the boss does not count, so only a Rest in a drawn or
        // patched layer satisfies the check.
        if (bottomBossPaths.Any(route => route.Any(n => n.Type == NodeType.Rest && !fixedLayers.Contains(n.Layer)))) return;

        foreach (var route in bottomBossPaths)
        {
            MapNode replaceNode = null;
            int bestPriority = int.MaxValue;

            for (int i = 0; i < route.Count; i++)
            {
                var node = route[i];
                if (fixedLayers.Contains(node.Layer)) continue;
                // Same candidate rules as the Shop pass; a node just before the fixed Rest layer
                // is always skipped because its next node on the route is a Rest.
                if (node.Layer < floorConfig.MinEliteRestShopLayer) continue;

                var prev = i > 0 ? route[i - 1] : null;
                var next = i < route.Count - 1 ? route[i + 1] : null;
                if (prev != null && NodeTypeConstraints.NoConsecutiveTypes.Contains(prev.Type)) continue;
                if (next != null && NodeTypeConstraints.NoConsecutiveTypes.Contains(next.Type)) continue;

                int priority = node.Type switch { NodeType.Battle => 0, NodeType.Event => 1, NodeType.EliteBattle => 2, _ => -1 };
                if (priority >= 0 && priority < bestPriority)
                {
                    bestPriority = priority;
                    replaceNode = node;
                }
            }

            if (replaceNode != null)
            {
                AssignTypeToNode(replaceNode, NodeType.Rest);
                return;
            }
        }
    }
}
