/*
 * Maps game enums and the system DayOfWeek to display data: a font color for minifig rarities, and
 * localization entries for rarities, ability types, town square objects, victory-condition
 * failures and short day names. Each method is a switch over the enum. A value without a case logs
 * an error through LogUtils and returns a fallback instead of throwing, so the caller still gets a
 * value to show.
 */
using Common;
using DayOfWeek = System.DayOfWeek;

namespace Game
{
    
    public static class MinifigRarityEx
    {
        /// <summary>
        /// Returns the uint representation of the rarity's font color. 
        /// <para>Ex: Common would be 0x249FEA</para>
        /// </summary>
        public static uint GetFontColor(this MinifigRarityID rarityID, bool darken = false)
        {
            // Starting value kept for any rarity without a case; Uncommon and Legendary have none
            // here, so they log an error and come back as 0xFFFFFF.
            uint font = 0xFFFFFF;
            switch (rarityID)
            {
                case MinifigRarityID.Common:
                    // Only Common has a darkened variant; darken has no effect for Rare and Epic.
                    font = darken ? 0x71BCu : 0x249FEAu;
                    break;
                case MinifigRarityID.Rare:
                    font = 0xF28400;
                    break;
                case MinifigRarityID.Epic:
                    font = 0xB836BF;
                    break;
                default:
                    // Logs but does not return early, so the starting font value still reaches the
                    // caller.
                    LogUtils.Error($"{nameof(MinifigRarityID)} does not contain a valid font color for this ID of {rarityID}");
                    break;
            }

            return font;
        }

        /// <summary>
        /// Unlike GetFontColor, this covers all five rarities named in this file; anything else,
        /// such as a value cast from an out-of-range integer, logs and returns an empty string.
        /// </summary>
        public static string GetLoc(this MinifigRarityID rarityID)
        {
            switch(rarityID)
            {
                case MinifigRarityID.Common:
                    return Localization.ENTRY.RARITY_COMMON;
                case MinifigRarityID.Uncommon:
                    return Localization.ENTRY.RARITY_UNCOMMON;
                case MinifigRarityID.Rare:
                    return Localization.ENTRY.RARITY_RARE;
                case MinifigRarityID.Epic:
                    return Localization.ENTRY.RARITY_EPIC;
                case MinifigRarityID.Legendary:
                    return Localization.ENTRY.RARITY_LEGENDARY;
                default:
                    LogUtils.Error($"{nameof(MinifigRarityID)} does not contain a valid localization string for this ID of {rarityID}");
                    return string.Empty;
            }
        }

        /// <summary>
        /// Resolves the ability category name from the ABILITIES table; an unlisted AbilityType
        /// logs an error and yields an empty string.
        /// </summary>
        public static string GetLoc(this AbilityType abilityID)
        {
            switch (abilityID)
            {
                case AbilityType.Ultimate:
                    return Localization.ABILITIES.ABILITY_TYPE_ULTIMATE;
                case AbilityType.Basic:
                    return Localization.ABILITIES.ABILITY_TYPE_BASIC;
                case AbilityType.Special:
                    return Localization.ABILITIES.ABILITY_TYPE_SPECIAL;
                case AbilityType.Passive:
                    return Localization.ABILITIES.ABILITY_TYPE_PASSIVE;
                default:
                    LogUtils.Error($"{nameof(AbilityType)} does not contain a valid localization string for this ID of {abilityID}");
                    return string.Empty;
            }
        }
    }

    public static class TownSquareObjectTypeEx
    {
        /// <summary>
        /// Names the gated content behind each town square object; the Shop type reads the STORE
        /// entry.
        /// </summary>
        public static string GetLoc(this TownSquareObjectType type)
        {
            switch (type)
            {
                case TownSquareObjectType.Campaigns:
                    return Localization.ENTRY.GATED_CONTENT_CAMPAIGNS;
                case TownSquareObjectType.Events:
                    return Localization.ENTRY.GATED_CONTENT_EVENTS;
                case TownSquareObjectType.PvP:
                    return Localization.ENTRY.GATED_CONTENT_PVP;
                case TownSquareObjectType.Guilds:
                    return Localization.ENTRY.GATED_CONTENT_GUILDS;
                case TownSquareObjectType.Sets:
                    return Localization.ENTRY.GATED_CONTENT_SETS;
                case TownSquareObjectType.Challenges:
                    return Localization.ENTRY.GATED_CONTENT_CHALLENGES;
                case TownSquareObjectType.Shop:
                    return Localization.ENTRY.GATED_CONTENT_STORE;
                default:
                    LogUtils.Error($"{nameof(TownSquareObjectType)} does not contain a valid localization string for this ID of {type}");
                    return string.Empty;
            }
        }
    }


    public static class VictoryConditionEx
    {
        /// <summary>
        /// Gets the failure conditions of the given victory conditions
        /// <para>Example: ProtectYourAllies --> Allies were defeated</para>
        /// </summary>
        public static string GetFailureLoc(this VictoryCondition type)
        {
            // Only ProtectYourAllies and DefeatAllEnemies have failure text; any other condition
            // logs an error and gives an empty string, so callers showing the result should expect
            // that.
            switch(type)
            {
                case VictoryCondition.ProtectYourAllies:
                    return Localization.ENTRY.VICTORY_CONDITION_FAIL_PROTECT;
                case VictoryCondition.DefeatAllEnemies:
                    return Localization.ENTRY.VICTORY_CONDITION_FAIL_DEFEATALL;
                default:
                    LogUtils.Error($"{nameof(VictoryCondition)} does not contain a valid localization string for this ID of {type}");
                    return string.Empty;
            }
        }
    }

    public static class DayOfWeekEx
    {
        /// <summary>
        /// Short day labels come from the CAMPAIGNS table. All seven System.DayOfWeek values have a
        /// case, so the default is reached only by a value cast outside the range 0 to 6.
        /// </summary>
        public static string GetShortLoc(this DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return Localization.CAMPAIGNS.DAY_SUN;
                case DayOfWeek.Monday:
                    return Localization.CAMPAIGNS.DAY_MON;
                case DayOfWeek.Tuesday:
                    return Localization.CAMPAIGNS.DAY_TUE;
                case DayOfWeek.Wednesday:
                    return Localization.CAMPAIGNS.DAY_WED;
                case DayOfWeek.Thursday:
                    return Localization.CAMPAIGNS.DAY_THU;
                case DayOfWeek.Friday:
                    return Localization.CAMPAIGNS.DAY_FRI;
                case DayOfWeek.Saturday:
                    return Localization.CAMPAIGNS.DAY_SAT;
                default:
                    LogUtils.Error($"{nameof(DayOfWeek)} does not contain a valid localization string for this ID of {day}");
                    return string.Empty;
            }
        }
    }
}
