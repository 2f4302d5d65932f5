/*
 * Holds one complete set of minifig attribute values, keyed by attribute id, with read-only
 * lookup. The constructor rejects a null dictionary, and any dictionary that lacks a value for
 * some id other than NONE. Extra keys are accepted. The dictionary is stored by reference, not
 * copied, so later changes by the caller show through the indexer. Static lists group the ids into
 * six primary stats, a three-stat subset without Speed, and five secondary stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class MinifigAttributes
    {
        public static readonly IReadOnlyList<MinifigAttributeId> PrimaryStats = new List<MinifigAttributeId>(){ MinifigAttributeId.MaxHP,
                                                                                             MinifigAttributeId.Attack,
                                                                                             MinifigAttributeId.Defence,
                                                                                             MinifigAttributeId.Speed,
                                                                                             MinifigAttributeId.Skill,
                                                                                             MinifigAttributeId.Grit };

        //Special gets no speed
        public static readonly IReadOnlyList<MinifigAttributeId> SpecialPrimaryStats = new List<MinifigAttributeId>(){ MinifigAttributeId.MaxHP,
                                                                                                           MinifigAttributeId.Attack,
                                                                                                           MinifigAttributeId.Defence };

        public static readonly IReadOnlyList<MinifigAttributeId> SecondaryStats = new List<MinifigAttributeId>(){ MinifigAttributeId.CriticalDamage,
                                                                                               MinifigAttributeId.PhysicalCriticalChance,
                                                                                               MinifigAttributeId.PhysicalCriticalAvoidance,
                                                                                               MinifigAttributeId.DodgeChance,
                                                                                               MinifigAttributeId.Accuracy };

        private Dictionary<MinifigAttributeId, double> mAttributes;

        /// <summary>
        /// An id absent from the dictionary, for example NONE when it was not supplied, makes this
        /// lookup throw KeyNotFoundException.
        /// </summary>
        public double this[MinifigAttributeId id] => mAttributes[id];

        public MinifigAttributes(Dictionary<MinifigAttributeId, double> attrib)
        {
            if (attrib != null)
            {
                mAttributes = attrib;
            }
            else
            {
                throw new NullReferenceException();
            }

            // The query is deferred, so Any and then string.Join each re-scan the enum; the error
            // message lists every missing id separated by spaces.
            IEnumerable<MinifigAttributeId> missingAttributeIds = Enum.GetValues(typeof(MinifigAttributeId)).Cast<MinifigAttributeId>()
                                                                    .Where(att => att != MinifigAttributeId.NONE && !mAttributes.ContainsKey(att));

            if (missingAttributeIds.Any())
            {
                throw new System.ArgumentException($"These attribute ids were not provided: '{string.Join(" ", missingAttributeIds)}'");
            }
        }
    }
}
