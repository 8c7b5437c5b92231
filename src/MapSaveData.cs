/*
 * Flattens a layered map into per-layer lists of nodes and rebuilds it again. Each node keeps its
 * type, layer, row, visit flag and visual offset. Its outgoing links are stored as row numbers,
 * and ToMap resolves those rows only against the next layer, so links are expected to go one layer
 * forward. ToMap creates every node before linking them so that targets exist. It then picks start
 * and boss nodes and passes everything to Map.Initialize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MapSaveData
{
    [Serializable]
    public class MapNodeSaveData
    {
        public NodeType type;
        public int layer;
        public int row;
        /// <summary>
        /// The offset is stored as two floats and recombined into a Vector2 in ToMap.
        /// </summary>
        public float visualOffsetX;
        public float visualOffsetY;
        public bool visited;
        public List<int> leadsToRows = new List<int>(); // Row indices this node connects to
    }
    
    [Serializable]
    public class MapLayerSaveData
    {
        public List<MapNodeSaveData> nodes = new List<MapNodeSaveData>();
    }
    
    /// <summary>
    /// layerCount is passed to the Map constructor on load, while the rebuild loops walk
    /// layers.Count.
    /// </summary>
    public int layerCount;
    public List<MapLayerSaveData> layers = new List<MapLayerSaveData>();
    
    public static MapSaveData FromMap(Map map)
    {
        MapSaveData data = new MapSaveData
        {
            layerCount = map.LayerCount
        };

        foreach (List<MapNode> layer in map.Layers)
        {
            MapLayerSaveData layerData = new MapLayerSaveData();
            
            foreach (MapNode node in layer)
            {
                MapNodeSaveData nodeData = new MapNodeSaveData
                {
                    type = node.Type,
                    layer = node.Layer,
                    row = node.Row,
                    visited = node.Visited,
                    visualOffsetX = node.VisualOffset.x,
                    visualOffsetY = node.VisualOffset.y,
                    leadsToRows = node.LeadsTo.Select(n => n.Row).ToList()
                };
                
                layerData.nodes.Add(nodeData);
            }
            
            data.layers.Add(layerData);
        }
        return data;
    }
    
    public Map ToMap()
    {
        Map map = new Map(layerCount);
        // nodeLayers runs parallel to layers: nodeLayers[i][j] is built from layers[i].nodes[j],
        // and the linking pass relies on that to find each node.
        List<List<MapNode>> nodeLayers = new List<List<MapNode>>();
        
        // Create all nodes first
        foreach (MapLayerSaveData layerData in layers)
        {
            List<MapNode> nodeLayer = new List<MapNode>();
            
            foreach (MapNodeSaveData nodeData in layerData.nodes)
            {
                MapNode node = new MapNode
                {
                    Type      = nodeData.type,
                    Layer     = nodeData.layer,
                    Row       = nodeData.row,
                    Visited   = nodeData.visited,
                    VisualOffset = new Vector2(
                        nodeData.visualOffsetX,
                        nodeData.visualOffsetY
                    )
                };
                
                nodeLayer.Add(node);
            }
            
            nodeLayers.Add(nodeLayer);
        }

        // Connect nodes after all are created
        for (int layerIndex = 0; layerIndex < layers.Count; layerIndex++)
        {
            MapLayerSaveData layerData = layers[layerIndex];
            for (int nodeIndex = 0; nodeIndex < layerData.nodes.Count; nodeIndex++)
            {
                MapNodeSaveData nodeData = layerData.nodes[nodeIndex];
                MapNode currentNode = nodeLayers[layerIndex][nodeIndex];
                
                // Connect to next layer only
                if (layerIndex < nodeLayers.Count - 1)
                {
                    // A node in the last layer has no next layer, so its saved rows are ignored.
                    List<MapNode> nextLayer = nodeLayers[layerIndex + 1];
                    foreach (int targetRow in nodeData.leadsToRows)
                    {
                        // Targets are matched by Row, not by list position. A row missing from the
                        // next layer is skipped without a warning, and if two nodes share a row
                        // only the first is linked. Example: leadsToRows [0, 2] against next-layer
                        // rows 0 and 1 links only to row 0.
                        MapNode targetNode = nextLayer.FirstOrDefault(n => n.Row == targetRow);
                        if (targetNode != null)
                        {
                            currentNode.AddConnection(targetNode);
                        }
                    }
                }
            }
        }

        MapNode startNode = null;
        MapNode bossNode = null;

        // The start is the first node of the first layer and the boss is the first node of the
        // last layer. Empty lists leave them null, and with a single layer both are the same node.
        if (nodeLayers.Count > 0 && nodeLayers[0].Count > 0)
            startNode = nodeLayers[0][0];

        if (nodeLayers.Count > 0)
        {
            var lastLayer = nodeLayers[nodeLayers.Count - 1];
            if (lastLayer.Count > 0)
                bossNode = lastLayer[0];
        }

        // Initialize with nodes and positions
        map.Initialize(nodeLayers, startNode, bossNode);
        
        return map;
    }

    /// <summary>
    /// Gets a node by its layer and row position
    /// </summary>
    public static MapNode GetNodeByPosition(Map map, int layer, int row)
    {
        if (map == null || map.Layers == null)
            return null;

        // Returns null for a missing map, an out-of-range layer or a row absent from that layer,
        // rather than throwing.
        if (layer < 0 || layer >= map.Layers.Count)
            return null;

        return map.Layers[layer].FirstOrDefault(n => n.Row == row);
    }
}
