/*
 * Accumulates a percentage modifier and a flat modifier for every attribute except NONE, then
 * applies them to an attribute set. Each result is base times (1 + percent / 100) plus the flat
 * amount. Both dictionaries start with every non-NONE id at zero, so Apply returns a copy with
 * unchanged values until modifiers are added.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class MinifigAttributeModifiers
    {
        public IReadOnlyDictionary<MinifigAttributeId, double> LiteralModifiers => mLiteralModifiers;
        public IReadOnlyDictionary<MinifigAttributeId, double> Modifiers => mModifiers;

        private Dictionary<MinifigAttributeId, double> mLiteralModifiers;
        private Dictionary<MinifigAttributeId, double> mModifiers;

        public MinifigAttributeModifiers()
        {
            mModifiers = new Dictionary<MinifigAttributeId, double>();
            mLiteralModifiers = new Dictionary<MinifigAttributeId, double>();

            Array attributeIds = Enum.GetValues(typeof(MinifigAttributeId));
            foreach (MinifigAttributeId id in attributeIds)
            {
                if (id != MinifigAttributeId.NONE)
                {
                    mModifiers[id] = 0.0;
                    mLiteralModifiers[id] = 0.0;
                }
            }
        }

        /// <summary>
        /// Adding to an id that was never seeded, which is only NONE, makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public void AddStatModifier(MinifigAttributeId id, double value)
        {
            mModifiers[id] += value;
        }

        public void AddLiteralStatModifier(MinifigAttributeId id, double value)
        {
            mLiteralModifiers[id] += value;
        }

        /// <summary>
        /// Applies a set of modifiers
        /// to an a set of attributes.
        /// </summary>
        public MinifigAttributes Apply(MinifigAttributes attributes)
        {
            Dictionary<MinifigAttributeId, double> tempCopy = new Dictionary<MinifigAttributeId, double>(mModifiers);

            //Apply modifiers
            foreach (MinifigAttributeId id in mModifiers.Keys)
            {
                // The percentage is computed in float. For example, attack 200 with a +10 modifier
                // gives 1.1 × 200 = 220, and a flat +5 then gives 225.
                float percentMod = 1.0f + ((float)mModifiers[id] / 100.0f);
                tempCopy[id] = percentMod * attributes[id];

                tempCopy[id] += mLiteralModifiers[id];
            }

            // tempCopy holds every non-NONE id, so the MinifigAttributes constructor's
            // completeness check passes.
            return new MinifigAttributes(tempCopy);
        }
    }
}
