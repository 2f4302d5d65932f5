/*
 * Computes a minifig's attributes from level, rank and gear, and turns attributes into a single
 * power level. The constructor loads the Attributes table and checks that it has exactly one row
 * per non-NONE attribute id. GetAttributes builds base values from those rows, adds gear bonuses
 * from GetGearStats, and wraps the result in MinifigAttributes. The table check is what lets that
 * constructor's completeness check pass. GetPowerLevel then sums weighted attributes using weights
 * from GameDatabase. The fake calculator returns fixed values.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class MinifigAttributesCalculator : IMinifigAttributesCalculator
    {
        /// <summary>
        /// One database row: a starting value plus a per-level increment for each of seven ranks.
        /// </summary>
        private class AttributeRow
        {
            public MinifigAttributeId AttributeId { get; set; }
            public uint InitialValue { get; set; }
            public uint LevelDeltaRank1 { get; set; }
            public uint LevelDeltaRank2 { get; set; }
            public uint LevelDeltaRank3 { get; set; }
            public uint LevelDeltaRank4 { get; set; }
            public uint LevelDeltaRank5 { get; set; }
            public uint LevelDeltaRank6 { get; set; }
            public uint LevelDeltaRank7 { get; set; }

            /// <summary>
            /// Builds a new seven-element list on every access; index 0 holds rank 1.
            /// </summary>
            public List<uint> RankDeltas => new List<uint>() { LevelDeltaRank1, LevelDeltaRank2, LevelDeltaRank3, LevelDeltaRank4, LevelDeltaRank5, LevelDeltaRank6, LevelDeltaRank7 };
        }

        private const string kAttributesTable = "Attributes";

        private List<AttributeRow> mAttributeRows;

        /// <summary>
        /// Any failure, whether loading or validation, is rethrown as InvalidOperationException
        /// naming the database file and table, with the cause kept as the inner exception.
        /// </summary>
        public MinifigAttributesCalculator(Ixtarex.Engine.Database db)
        {
            try
            {
                mAttributeRows = db.LoadTableAsList<AttributeRow>(kAttributesTable);

                if (!IsValid(mAttributeRows))
                {
                    throw new InvalidOperationException("Attribute rows did not pass validation");
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Cannot load table " + db.File + "/" + kAttributesTable, ex);
            }
        }

        public MinifigAttributes GetAttributes(MinifigGrowth growth)
        {
            double level = growth.Level;

            Dictionary<MinifigAttributeId, double> attribAwards = mAttributeRows.ToDictionary(r => r.AttributeId, row =>
            {
                // MathUtils.Clamp bounds the rank between 0 and 7, the number of deltas; a rank of
                // 9 uses the rank-7 delta.
                int rank = (int)MathUtils.Clamp(growth.Rank, 0, row.RankDeltas.Count);
                // Non-positive level or rank gives 0. The Locked growth has rank 0, so every base
                // value is 0.
                if (level <= 0 || rank <= 0)
                {
                    return (double)0;
                }
                else
                {
                    // For example, InitialValue 50, level 10 and a rank-3 delta of 4 give 50 + 10
                    // × 4 = 90.
                    return row.InitialValue + (level * row.RankDeltas[rank - 1]);
                }
            });

            // Gear ids missing from the base values start at 0 before the bonus is added, so gear
            // can contribute ids the table lacks.
            Dictionary<MinifigAttributeId, double> gearStats = GetGearStats(growth);

            //Add gear stats to base stats.
            foreach (MinifigAttributeId gearStatId in gearStats.Keys)
            {
                if (!attribAwards.ContainsKey(gearStatId))
                {
                    attribAwards[gearStatId] = 0.0;
                }

                attribAwards[gearStatId] += gearStats[gearStatId];
            }

            MinifigAttributes statAugmentation = new MinifigAttributes(attribAwards);
            return statAugmentation;
        }

        /// <summary>
        /// Gets the stat modifiers for a given growth, taking into account minifig gear.
        /// </summary>
        private Dictionary<MinifigAttributeId, double> GetGearStats(MinifigGrowth growth)
        {
            //No gear, no stats.
            Dictionary<MinifigAttributeId, double> gearStats = new Dictionary<MinifigAttributeId, double>();
            // Without a StoreId there is no gear lookup, so the result is empty and only base
            // stats apply.
            if (growth.StoreId == null)
            {
                return gearStats;
            }

            // Tier (Level) stats
            // This is a bit of a hack due to the gear essentially in a costume state when being cloned
            {
                // Cumulative tier stats come from the entry for Gear.Level - 1. At gear level 1
                // this asks for level 0, and a null result simply adds nothing.
                MinifigGearTierInfo tierInfo = MinifigManagerComponent.Instance.GetMinifigGearInfo(growth.StoreId, growth.Gear.Level - 1);
                if (tierInfo != null)
                {
                    foreach (KeyValuePair<MinifigAttributeId, int> cumulativeStat in tierInfo.CumulativeStats)
                    {
                        if (!gearStats.ContainsKey(cumulativeStat.Key))
                        {
                            gearStats[cumulativeStat.Key] = 0;
                        }
                        gearStats[cumulativeStat.Key] += cumulativeStat.Value;
                    }
                }
            }


            //Stat modifiers based on individual gear parts.
            MinifigGearTierInfo info = MinifigManagerComponent.Instance.GetMinifigGearInfo(growth.StoreId, growth.Gear.Level);
            // Per-part bonuses come from the current Gear.Level entry, but only for slots whose
            // bit is set in the gear's mask.
            if (info != null)
            {
                //Loop through all of the possible slots.
                foreach (MinifigGear.Slots slot in info.Gears.Keys)
                {
                    if (growth.Gear.IsGearEquipped(slot))
                    {
                        GearStats stats = null;
                        // A part id with no entry in MinifigGearStats is skipped, not treated as
                        // an error.
                        if (GameDatabase.Instance.MinifigGearStats.TryGetValue(info.Gears[slot], out stats))
                        {
                            foreach (MinifigAttributeId id in stats.Attributes.Keys)
                            {
                                if (!gearStats.ContainsKey(id))
                                {
                                    gearStats[id] = 0.0;
                                }
                                gearStats[id] += stats.Attributes[id];
                            }
                        }
                    }
                }
            }

            return gearStats;
        }

        /// <summary>
        /// Sums weight × value over the six primary and five secondary stats; NONE and any other id
        /// are ignored.
        /// </summary>
        public int GetPowerLevel(MinifigAttributes attributes)
        {
            IReadOnlyDictionary<MinifigAttributeId, float> weights = GameDatabase.Instance.MinifigPowerWeights;

            // Precondition: The weights must not be null
            LogUtils.Assert(weights != null);

            //Calculate the power level
            List<double> weighted = new List<double>();
            weighted.Add(weights[MinifigAttributeId.MaxHP] * attributes[MinifigAttributeId.MaxHP]);
            weighted.Add(weights[MinifigAttributeId.Attack] * attributes[MinifigAttributeId.Attack]);
            weighted.Add(weights[MinifigAttributeId.Defence] * attributes[MinifigAttributeId.Defence]);
            weighted.Add(weights[MinifigAttributeId.Speed] * attributes[MinifigAttributeId.Speed]);
            weighted.Add(weights[MinifigAttributeId.Skill] * attributes[MinifigAttributeId.Skill]);
            weighted.Add(weights[MinifigAttributeId.Grit] * attributes[MinifigAttributeId.Grit]);

            weighted.Add(weights[MinifigAttributeId.CriticalDamage] * attributes[MinifigAttributeId.CriticalDamage]);
            weighted.Add(weights[MinifigAttributeId.PhysicalCriticalChance] * attributes[MinifigAttributeId.PhysicalCriticalChance]);
            weighted.Add(weights[MinifigAttributeId.PhysicalCriticalAvoidance] * attributes[MinifigAttributeId.PhysicalCriticalAvoidance]);
            weighted.Add(weights[MinifigAttributeId.Accuracy] * attributes[MinifigAttributeId.Accuracy]);
            weighted.Add(weights[MinifigAttributeId.DodgeChance] * attributes[MinifigAttributeId.DodgeChance]);

            int powerLevel = 0;
            // Each product is truncated to int before summing, so two products of 2.7 total 4, not
            // 5.
            weighted.ForEach(s => powerLevel += (int)s);

            return powerLevel;
        }

        /// <summary>
        /// Convenience overload: computes attributes with gear included, then weights them.
        /// </summary>
        public int GetPowerLevel(MinifigGrowth growth)
        {
            MinifigAttributes attributes = GetAttributes(growth);
            return GetPowerLevel(attributes);
        }

        /// <summary>
        /// Returns false for a null list, or when any non-NONE id has zero rows or more than one
        /// row. Rows whose id is NONE are not counted.
        /// </summary>
        private static bool IsValid(List<AttributeRow> attributeRows)
        {
            if (attributeRows == null)
            {
                return false;
            }

            //Loop through MinifigAttributes
            var minifigStats = Enum.GetValues(typeof(MinifigAttributeId))
                                    .Cast<MinifigAttributeId>()
                                    .Where(a =>
                                    {
                                        return a != MinifigAttributeId.NONE;
                                    });

            //Make sure each MinifigStat has exactly one entry in table.
            IEnumerable<MinifigAttributeId> hasMatch = minifigStats
                                                        .Where(a => attributeRows.Where(row => row.AttributeId == a).Count() != 1);

            return !hasMatch.Any();
        }
    }

    /// <summary>
    /// Mock class for tests.
    /// Gives all minifigs 10 attributes.
    /// </summary>
    public class FakeMinifigAttributesCalculator : IMinifigAttributesCalculator
    {
        /// <summary>
        /// Maps every enum value, NONE included, to 10.0, so the attribute check always passes.
        /// </summary>
        public MinifigAttributes GetAttributes(MinifigGrowth growth) => new MinifigAttributes(Enum.GetValues(typeof(MinifigAttributeId))
                                                                                                .Cast<MinifigAttributeId>()
                                                                                                .ToDictionary(key => key,
                                                                                                              key => 10.0));

        /// <summary>
        /// Both power-level overloads return 1000 whatever their input.
        /// </summary>
        public int GetPowerLevel(MinifigGrowth growth) => 1000;

        public int GetPowerLevel(MinifigAttributes attributes) => 1000;
    }
}
