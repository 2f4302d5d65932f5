/*
 * Wraps System.Random to give float values, and a seed gives a repeatable sequence.
 */
using System;

namespace Game
{
    public class RandomFloat
    {
        private Random mRandom;

        public RandomFloat()
        {
            mRandom = new Random();
        }

        public RandomFloat(int seed)
        {
            mRandom = new Random(seed);
        }

        /// <summary>
        /// Adds a random non-negative int to a fraction in [0, 1). For large ints, float precision
        /// loses the fraction.
        /// </summary>
        public float Next() => mRandom.Next() + (float) mRandom.NextDouble();

        public float Next(float max)
        {
            if (max <= 0)
                return 0;

            return (float)mRandom.NextDouble() * max;
        }

        /// <summary>
        /// An empty or inverted range returns 0 and not min, so Next(5, 5) gives 0.
        /// </summary>
        public float Next(float min, float max)
        {
            float range = max - min;
            if (range <= 0) 
                return 0;

            return Next(range) + min;
        }
    }
}
