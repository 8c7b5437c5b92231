/*
 * Generates a floor map from the booted game's config and checks its shape. The checks cover the
 * layer count, the reward layer, the start and boss, that every node is reachable and leads on,
 * and that a seed repeats the same map. Describe turns a map into text so two maps compare as
 * strings.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Rules of the floor map: links and generation.
/// </summary>
public class MapRulesTests
{
    [Fact]
    public void GeneratedFloorIsConnectedEndsInBossAndRepeatsWithSeed()
    {
        TestGame.Start();
        GameConfig config = GameManager.Instance.Config;
        MapGenerationConfig mapConfig = config.Battle.MapGenerationConfig;

        Map map = new MapGenerator(config, 42).GenerateMap(2);

        // The map has LayersPerFloor + 3 layers, and the last layer holds only the boss.
        Assert.Equal(mapConfig.LayersPerFloor + 3, map.Layers.Count);
        Assert.All(map.Layers[mapConfig.RewardLayer], n => Assert.Equal(NodeType.Reward, n.Type));
        Assert.Equal((NodeType.Start, NodeType.Boss), (map.StartNode.Type, map.FinishNode.Type));
        Assert.Same(map.FinishNode, map.Layers[^1].Single());
        // Walks breadth-first from the start; reached.Add returns false for a node seen before, so
        // each node is queued once. Reaching every node shows that the floor is connected.
        var reached = new HashSet<MapNode> { map.StartNode };
        var queue = new Queue<MapNode>(reached);
        while (queue.Count > 0)
            foreach (MapNode next in queue.Dequeue().LeadsTo.Where(reached.Add))
                queue.Enqueue(next);
        Assert.Equal(map.Layers.Sum(l => l.Count), reached.Count);
        // Every node except the boss in the last layer must lead somewhere.
        Assert.All(map.Layers.SkipLast(1).SelectMany(l => l), n => Assert.NotEmpty(n.LeadsTo));
        // Seed 42 given twice must produce the same text.
        Assert.Equal(Describe(map), Describe(new MapGenerator(config, 42).GenerateMap(2)));

        // The first two paths leave the start on different rows.
        mapConfig.GetFloorConfig(1).NumberOfPaths = 2;
        for (int seed = 0; seed < 20; seed++)
            Assert.Equal(2, new MapGenerator(config, seed).GenerateMap(1).Layers[1].Count);
    }

    static string Describe(Map map)
    {
        // Each node becomes Layer.Row:Type>rows it leads to, for example 1.0:Battle>0,1; links are
        // named by row only.
        return string.Join(" ", map.Layers.SelectMany(l => l)
            .Select(n => $"{n.Layer}.{n.Row}:{n.Type}>{string.Join(",", n.LeadsTo.Select(x => x.Row))}"));
    }
}
