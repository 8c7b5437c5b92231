// A stand-in for the Unity engine (not the engine): the seedable global random generator.
namespace UnityEngine
{
    /// <summary>Global pseudo-random numbers; InitState makes the sequence repeatable.</summary>
    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>Reseeds the generator.</summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>A float in [0, 1], both ends inclusive.</summary>
        public static float value => rng.Next(0, 16777217) / 16777216f;

        /// <summary>An int in [minInclusive, maxExclusive); min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
        }

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }
}
