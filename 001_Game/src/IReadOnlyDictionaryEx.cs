/*
 * Picks a random value from groups keyed by float weight. It walks the groups in enumeration order
 * and subtracts their weights from a roll until the roll goes below zero. GetWeightedRandom weighs
 * each group once and then picks a random member, while GetWeightedRandomWithSeed weighs every
 * item by its group's key. The convenience overloads build a RandomFloat, seeded or not, and pass
 * its Next as the roll generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    public static class IReadOnlyDictionaryEx
    {
        public static TValue GetWeightedRandom<TValue>(this IReadOnlyDictionary<float, IEnumerable<TValue>> dict, Func<float, float> randomGen)
        {
            // An empty dictionary yields default(TValue) without calling randomGen.
            if (!dict.Any()) return default(TValue);

            float sumOfAllWeights = dict.Keys.Sum();

            if (sumOfAllWeights < 0)
                throw new ArgumentException("Sum of weights is less than zero - negative weights are not supported!");

            float randomValue = randomGen(sumOfAllWeights);

            foreach (var kv in dict)
            {
                // Example: keys 1 and 3 sum to 4; a roll of 2.5 drops to 1.5 after the first group
                // and to -1.5 after the second, so the second group is picked.
                randomValue -= kv.Key;
                if (randomValue < 0)
                {
                    return kv.Value.RandomElement();
                }
            }

            // Reached when the roll is not used up, such as a roll equal to the sum; the last
            // group in enumeration order is then used.
            return dict.Last().Value.RandomElement();
        }

        public static TValue GetWeightedRandomWithSeed<TValue>(this IReadOnlyDictionary<float, IEnumerable<TValue>> dict, Func<float, float> randomGen)
        {
            if (!dict.Any()) return default(TValue);

            // Each item counts once, so a key of 2 with three items adds 6.
            float sumOfAllWeights = dict.Sum(kv => kv.Key * kv.Value.Count());

            if (sumOfAllWeights < 0)
                throw new ArgumentException("Sum of weights is less than zero - negative weights are not supported!");

            float randomValue = randomGen(sumOfAllWeights);

            foreach (var kv in dict)
            {
                // An empty group consumes nothing and yields nothing.
                foreach(var item in kv.Value)
                {
                    randomValue -= kv.Key;
                    if (randomValue < 0)
                    {
                        return item;
                    }
                }
            }

            // Reached when the roll is not used up by the walk. This happens only through
            // float rounding, since the sum counts each key once per item.
            return dict.Last().Value.RandomElement();
        }

        public static TValue GetWeightedRandom<TValue>(this IReadOnlyDictionary<float, IEnumerable<TValue>> dictionary)
        {
            var rand = new RandomFloat();
            return dictionary.GetWeightedRandom((max) => rand.Next(max)); 
        }

        public static TValue GetWeightedRandomWithSeed<TValue>(this IReadOnlyDictionary<float, List<TValue>> dictionary, int seed)
        {
            var dict = dictionary.ToDictionary(kv => kv.Key, kv => kv.Value.AsEnumerable());
            var rand = new RandomFloat(seed);
            return dict.GetWeightedRandomWithSeed((max) => rand.Next(max));
        }
    }
}
