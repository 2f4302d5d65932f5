namespace Game
{
    public static class PvpTierUtils
    {
        public static string GetTierImagePath(int tier, bool isLarge = true)
        {
            // Pads single-digit tiers to two digits. For example, tier 3 gives "03" and the path
            // ends pvp_tier_badge_large_03.png. A negative tier gets "0-1".
            string tier_str = tier <= 9 ? string.Format("0{0}", tier) : tier.ToString();
            string size_str = isLarge ? "large" : "small";
            return string.Format("Menus/images/pvp/pvp_tier_badge_{0}_{1}.png", size_str, tier_str);
        }

        public static uint GetTierFontColor(int tier)
        {
            switch (GetTierGroup(tier))
            {
                // Tiers 1-3 map to group 0, 4-6 to group 1, 7-9 to group 2 and 10-12 to group 3.
                // Anything outside these falls back to white.
                case 0: // Platinum 0xFFFFFF
                    return 0xFFFFFF;
                case 1: // Gold 0xFFE361
                    return 0xFFE361;
                case 2: // Silver 0xC8C8E1
                    return 0xC8C8E1;
                case 3: // Bronze 0xF6BE68
                    return 0xF6BE68;
                default: // placeholder 0xFFFFFF
                    return 0xFFFFFF;
            }
        }

        private static int GetTierGroup(int tier)
        {
            // Integer division groups three tiers per group. Tier 0 gives (0-1)/3 = 0 because the
            // division truncates toward zero, so it is grouped with Platinum.
            return (tier - 1) / 3;
        }

        /// <summary>
        /// <param name="rank">PVP rank</param>
        /// <returns>1-indexed PVP Tier</returns>
        /// </summary>
        public static int GetTierFromRank(int rank)
        {
            //Fast check for the tier with the highest possible rank cap
            int[] kRanks = kRankCaps;
            // Ranks at or below 1, including zero or negative ranks, give tier 1.
            if (rank <= kRanks[0])
            {
                return 1;
            }

            for (int i = 0; i < kRanks.Length - 1; i++)
            {
                int next_i = i + 1;
                // This finds the first cap interval that contains the rank. For example, rank 75
                // lies in (50, 100], so i is 4 and the tier is 6.
                if (rank > kRanks[i] && rank <= kRanks[next_i])
                {
                    return next_i + 1; //Account for 1-indexing
                }
            }
            // Ranks above the last cap of 10000 are clamped to the lowest tier, 12.
            return kRanks.Length;
        }

        public static string GetTierRangeNameFromMaxRank(int maxRank)
        {
            //Get localized names for top ranks
            switch (maxRank)
            {
                // These are positions 1-3 for the top three tiers. Any other cap is formatted as
                // "top N".
                case 1:
                    return Localization.PVP.TIER_FIRST;
                case 2:
                    return Localization.PVP.TIER_SECOND;
                case 3:
                    return Localization.PVP.TIER_THIRD;
                default: //Just return the number in localized string form
                    var localization = Ixtarex.Engine.LocalizationExtensions.GetLocalization(Ixtarex.Engine.GameApplication.Instance.World);
                    // This returns null when no localization is available for the world.
                    return localization?.FormatString(Localization.PVP.TIER_TOP_NUMBER, maxRank);
            }
        }

        public static string GetTierRangeName(int tier)
        {
            int maxRank = GetMaxRankForTier(tier);
            return GetTierRangeNameFromMaxRank(maxRank);
        }

        //TIER_TITLE_<TIER>_<SUBTITLE NUMBER> Top Platinum I, Top Gold III, Top Bronze II, etc.
        public static string GetTierTitle(int tier)
        {
            int tier_group = GetTierGroup(tier);
            string tier_title = "PVP.TIER_TITLE_";
            switch (tier_group)
            {
                case 0: tier_title += "PLATINUM_"; break;
                case 1: tier_title += "GOLD_"; break;
                case 2: tier_title += "SILVER_"; break;
                case 3: tier_title += "BRONZE_"; break;
                // Out-of-range tiers return the localized Bronze 3 title, while the other branches
                // return a key built from parts.
                default: return Localization.PVP.TIER_TITLE_BRONZE_3;
            }
            // This gives the position within a group, from 1 to 3. For example, tier 8 is group 2,
            // so 8 - 6 = 2 and the key is "PVP.TIER_TITLE_SILVER_2".
            int tier_num = tier - (tier_group * 3);
            // The built value is a key string ending in the number and is not passed through
            // localization.
            tier_title += tier_num.ToString();
            return tier_title;
        }

        // This essentially gives the PVP ranks a range for every tier
        // [ 1 ][ 2 ][ 3 ][ 4 - 10 ][ 11 - 50 ][ 51 - 100 ][ 101 - 500 ][ 501 - 1000 ][ 1001 - 2500 ][ 2501 - 4000 ][ 4001 - 6000 ][ 6001 - 10000 ] 
        private static int[] kRankCaps = new int[] { 1, 2, 3, 10, 50, 100, 500, 1000, 2500, 4000, 6000, 10000 };

        //Gets the max rank for a given tier from 1 (one) to 10000
        public static int GetMaxRankForTier(int tier)
        {
            //Array bounds check
            return kRankCaps.Length > tier && tier > 0 ? kRankCaps[tier - 1] : kRankCaps[kRankCaps.Length - 1];
        }
    }
}
