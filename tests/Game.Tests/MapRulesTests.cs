using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Rules of the floor map: links and generation.
/// </summary>
public class MapRulesTests
{
    [Fact]
    public void AddConnectionIgnoresALinkItHas()
    {
        var node = new MapNode();
        var next = new MapNode { Layer = 1 };

        node.AddConnection(next);
        node.AddConnection(next);

        Assert.Single(node.LeadsTo);
    }
}
