// Stand-in for UnityEngine.Random (Unity is not here): random numbers from a fixed seed, so every run repeats.
namespace UnityEngine
{
    public static class Random
    {
        const int Seed = 12345;
        static System.Random rng = new System.Random(Seed);

        /// <summary>Starts the numbers over (the engine's reset between runs).</summary>
        internal static void Reset() { rng = new System.Random(Seed); }

        // A float in [0, 1], both ends included.
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // A float in [min, max], both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // An int in [min, max): max is excluded; min when max == min (and (max, min] when max < min).
        public static int Range(int min, int max)
        {
            if (max > min) return rng.Next(min, max);
            if (max == min) return min;
            return (int)(min - (long)(rng.NextDouble() * ((long)min - max)));
        }
    }
}
