// Stand-in for Dest.Math.Rand: a seeded random source, reseeded when the host clears the world so runs repeat.
using UnityEngine;

namespace Dest.Math
{
    public class Rand
    {
        private const int k_seed = 20240601;
        private static Rand s_instance;
        private readonly System.Random m_random;

        static Rand()
        {
            EngineHost.Clearing += () => s_instance = null;
        }

        private Rand(int seed)
        {
            m_random = new System.Random(seed);
        }

        public static Rand Instance
        {
            get { return s_instance ?? (s_instance = new Rand(k_seed)); }
        }

        public int NextInt(int max)
        {
            return m_random.Next(max);
        }

        public int NextInt(int min, int max)
        {
            return m_random.Next(min, max);
        }

        public float NextFloat()
        {
            return (float)m_random.NextDouble();
        }

        public float NextFloat(float min, float max)
        {
            return min + (max - min) * NextFloat();
        }
    }
}
