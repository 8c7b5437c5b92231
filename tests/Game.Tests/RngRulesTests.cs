using Xunit;

/// <summary>
/// Rules of RNGManager: a run restored from its seed and call counts draws what it would have drawn.
/// </summary>
public class RngRulesTests
{
    [Fact]
    public void RestoredStreamsContinueAsUninterrupted()
    {
        TestGame.Reset();
        var rng = RNGManager.Instance;
        rng.InitializeWithSeed(1234);
        rng.Map.Next();
        rng.Battle.Next(10);
        rng.Battle.Next(3, 9);
        rng.Shop.NextDouble();
        rng.Shop.Next(5);
        rng.Shop.Next();
        for (int i = 0; i < 4; i++)
            rng.NextBattle(0, 100);
        var counts = rng.GetCallCounts();
        int[] expected = NextOfEach(rng);

        rng.InitializeWithSeed(1234);
        rng.RestoreCallCounts(counts.map, counts.battle, counts.shop, counts.events);

        Assert.Equal(expected, NextOfEach(rng));
    }

    static int[] NextOfEach(RNGManager rng)
    {
        return new[] { rng.Map.Next(1000), rng.Battle.Next(1000), rng.Shop.Next(1000), rng.Events.Next(1000) };
    }
}
