// Stand-in for UnityEngine.Random: seeded System.Random, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random(12345);

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_random.Next(minInclusive, maxExclusive);
        }

        // Both ends can be returned: 2^24 + 1 evenly spaced steps from min to max.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = s_random.Next(0x1000001) / (float)0x1000000;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
