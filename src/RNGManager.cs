/// <summary>
/// The run's four seeded random streams. Each stream counts its draws, so a loaded run can reseed
/// and skip ahead to exactly where the saved run stood.
/// </summary>
public class RNGManager
{
    private static RNGManager instance;
    /// <summary>
    /// Created lazily; the streams stay null until InitializeWithSeed has run.
    /// </summary>
    public static RNGManager Instance => instance ?? (instance = new RNGManager());

    private int seed;
    private CountingRandom map, battle, shop, events;

    /// <summary>Map generation and map-side artifacts.</summary>
    public System.Random Map => map;
    /// <summary>Everything drawn during battles and their rewards.</summary>
    public System.Random Battle => battle;
    /// <summary>Shop stock and prices.</summary>
    public System.Random Shop => shop;
    /// <summary>Map events.</summary>
    public System.Random Events => events;

    /// <summary>
    /// Reseeds all four streams from the run seed; their counts start at zero.
    /// </summary>
    public void InitializeWithSeed(int seed)
    {
        RestoreCallCounts(seed, 0, 0, 0, 0);
    }

    /// <summary>
    /// An int from the battle stream in [minInclusive, maxExclusive).
    /// </summary>
    public int NextBattle(int minInclusive, int maxExclusive)
    {
        return battle.Next(minInclusive, maxExclusive);
    }

    /// <summary>
    /// Draws made so far on each stream, for the save file.
    /// </summary>
    public (int map, int battle, int shop, int events) GetCallCounts()
    {
        return (map.Calls, battle.Calls, shop.Calls, events.Calls);
    }

    /// <summary>
    /// Recreates the streams from the current seed and advances each by its saved count, so the
    /// next draws are the ones the saved run would have made.
    /// </summary>
    public void RestoreCallCounts(int map, int battle, int shop, int events)
    {
        RestoreCallCounts(seed, map, battle, shop, events);
    }

    private void RestoreCallCounts(int seed, int mapCalls, int battleCalls, int shopCalls, int eventsCalls)
    {
        this.seed = seed;
        // The four stream seeds are the first four numbers of a generator seeded with the run
        // seed, so the streams are independent of each other but fixed by the seed.
        var seeds = new System.Random(seed);
        map = new CountingRandom(seeds.Next(), mapCalls);
        battle = new CountingRandom(seeds.Next(), battleCalls);
        shop = new CountingRandom(seeds.Next(), shopCalls);
        events = new CountingRandom(seeds.Next(), eventsCalls);
    }

    /// <summary>
    /// A System.Random that counts the calls made on it. Each public draw takes exactly one sample
    /// of the underlying generator (ranges are below int.MaxValue), so skipping n samples replays
    /// n calls of any kind.
    /// </summary>
    private class CountingRandom : System.Random
    {
        public int Calls;

        public CountingRandom(int seed, int skip) : base(seed)
        {
            for (int i = 0; i < skip; i++)
                base.Next();
            Calls = skip;
        }

        public override int Next() { Calls++; return base.Next(); }
        public override int Next(int maxValue) { Calls++; return base.Next(maxValue); }
        public override int Next(int minValue, int maxValue) { Calls++; return base.Next(minValue, maxValue); }
        public override double NextDouble() { Calls++; return base.NextDouble(); }
    }
}
