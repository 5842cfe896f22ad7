// Stand-in for Unity's Random: a seedable generator (Range int max-exclusive, float max-inclusive).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();
        static readonly object gate = new object();

        /// <summary>
        /// Seeding replaces the System.Random generator, so a given seed yields a different
        /// sequence here than Unity's own generator gives for that seed.
        /// </summary>
        public static void InitState(int seed)
        {
            lock (gate)
            {
                generator = new System.Random(seed);
            }
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (gate)
                {
                    return generator.Next(0, 16777217) / 16777216f;
                }
            }
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            lock (gate)
            {
                return generator.Next(minInclusive, maxExclusive);
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
