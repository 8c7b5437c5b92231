using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A node on the map, placed by layer and row, with links to nodes of the next layer.
/// </summary>
[Serializable]
public class MapNode
{
    public NodeType Type;
    public int Layer;
    public int Row;
    public bool Visited;
    public Vector2 VisualOffset;
    public List<MapNode> LeadsTo = new();

    /// <summary>
    /// Links this node to the next one; a link it already has is ignored, as overlapping paths
    /// add the same link more than once.
    /// </summary>
    public void AddConnection(MapNode next)
    {
        if (!LeadsTo.Contains(next))
            LeadsTo.Add(next);
    }
}
