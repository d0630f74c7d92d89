using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace Solitaire.Utiltiy.Base
{
    public static class MathExtra
    {
        private static long lastUniqueNumber;

        /// <summary>
        /// Clock ticks, raised by one when two calls fall on the same tick, so no two calls in a
        /// run give the same number.
        /// </summary>
        public static long UniqueNumber()
        {
            lastUniqueNumber = Math.Max(lastUniqueNumber + 1, DateTime.UtcNow.Ticks);
            return lastUniqueNumber;
        }

        public static string UniqueNumberString()
        {
            return UniqueNumber().ToString();
        }

        /// <summary>
        /// Picks an index with a chance proportional to its weight, through Unity's Random, so a
        /// seeded deal repeats. Weights 1, 3 give index 1 three times as often as index 0.
        /// </summary>
        public static int WeightedRandomIndex(this List<float> weights)
        {
            var value = Random.Range(0f, weights.Sum());
            for (var i = 0; i < weights.Count; i++)
            {
                value -= weights[i];
                if (value < 0f)
                {
                    return i;
                }
            }

            // Range includes its upper bound, which lands past every weight.
            return weights.Count - 1;
        }
    }
}
