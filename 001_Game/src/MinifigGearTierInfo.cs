/*
 * Data for one gear tier: gear store ids by slot, the tier completion bonus, and cumulative stats
 * per attribute.
 */
using System.Collections.Generic;

namespace Game
{
    public class MinifigGearTierInfo
    {
        public int Tier;
        public Dictionary<MinifigGear.Slots, string> Gears = new Dictionary<MinifigGear.Slots, string>();
        public Dictionary<MinifigAttributeId, int> TierCompletionBonus = new Dictionary<MinifigAttributeId, int>();
        public Dictionary<MinifigAttributeId, int> CumulativeStats = new Dictionary<MinifigAttributeId, int>();
    }
}
