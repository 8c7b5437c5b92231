using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event effect: moves the player forward on the map. It picks a random node some layers ahead
/// (the last layer at most) and sets it as the run's pending teleport, which
/// MapManager.OnEventCompleted enters.
/// </summary>
[Serializable]
public class TeleportEffect : IEventEffect
{
    public int layers = 1;

    public void Execute(EventExecutionContext ctx)
    {
        Map map = ctx.runData.currentMap;
        int layer = Mathf.Min(ctx.runData.currentNode.Layer + layers, map.Layers.Count - 1);
        List<MapNode> nodes = map.Layers[layer];
        ctx.runData.pendingTeleportNode = nodes[RNGManager.Instance.Events.Next(nodes.Count)];
    }
}
