using System;
using System.Collections.Generic;

/// <summary>
/// One floor's map: nodes by layer, with the start and finish nodes.
/// </summary>
[Serializable]
public class Map
{
    public int LayerCount;
    public List<List<MapNode>> Layers;
    public MapNode StartNode;
    public MapNode FinishNode;

    public Map(int layerCount)
    {
        LayerCount = layerCount;
    }

    public void Initialize(List<List<MapNode>> layers, MapNode startNode, MapNode finishNode)
    {
        Layers = layers;
        StartNode = startNode;
        FinishNode = finishNode;
    }
}
