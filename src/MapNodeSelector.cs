using UnityEngine;

/// <summary>
/// Highlights the first node of a given map layer via the map's nodeViews dictionary.
/// </summary>
[System.Serializable]
public class MapNodeSelector : AbstractHighlightSelector
{
    public int layerIndex;

    public override RectTransform Resolve()
    {
        // The map comes from run data, so the layer check works without a MapManager.
        Map map = GameManager.Instance.runData.currentMap;
        if (layerIndex < 0 || layerIndex >= map.Layers.Count)
            return null;

        // Assumes the layer has at least one node; an empty layer throws here.
        MapNode node = map.Layers[layerIndex][0];
        MapManager mapManager = Object.FindFirstObjectByType<MapManager>();
        // Null when the map scene is absent or the node has no view yet.
        if (mapManager == null || !mapManager.nodeViews.TryGetValue(node, out MapNodeView nodeView))
            return null;

        return nodeView.GetComponent<RectTransform>();
    }
}
