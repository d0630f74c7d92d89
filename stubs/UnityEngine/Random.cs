// Stands in for UnityEngine.Random with the stand-in's own seeded generator (SplitMix64): the same seed
// gives the same sequence. It is not Unity's algorithm.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static ulong state;

        public static void InitState(int seed)
        {
            state = (uint)seed;
        }

        private static uint Next()
        {
            state += 0x9E3779B97F4A7C15UL;
            ulong z = state;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            return (uint)((z ^ (z >> 31)) >> 32);
        }

        // From 0 to 1, both included.
        public static float value { get { return Next() / (float)uint.MaxValue; } }

        // From min up to but not including max; the span may exceed int (int.MinValue to int.MaxValue).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            unchecked
            {
                return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = value * 2 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
