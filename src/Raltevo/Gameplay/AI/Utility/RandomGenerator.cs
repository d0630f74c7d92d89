/*
 * Wraps a seeded System.Random as a service. Initialize must run first, and both Range overloads
 * exclude max.
 */
using Norbevex.Foundation.Base;
using UnityEngine;

namespace Raltevo.Gameplay.AI.Utility
{
    public class RandomGenerator : Service
    {
        private System.Random random;

        public void Initialize(int seed)
        {
            random = new System.Random(seed);
        }

        public int Next()
        {
            return random.Next();
        }

        public int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public float Range(float min, float max)
        {
            // Scales NextDouble's [0, 1) onto [min, max): min 2, max 4 and a draw of 0.5 give 3.
            return (float) (random.NextDouble() * (max - min)) + min;
        }
    }
}
