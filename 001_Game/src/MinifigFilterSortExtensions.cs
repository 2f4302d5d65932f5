/*
 * Extension methods on the battle filter and minifig sort enums: they test a minifig against a
 * filter, map each enum value to a localization entry and order lists of collection UI data. Guild
 * lists are sorted by upcasting them to the collection type, sorting, and casting the same objects
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Game.Components.UI.Data;
using Ixtarex.Engine;

namespace Game
{
    public static class MinifigFilterSortExtensions
    {
        //***********************************************************************
        #region  Filtering

        //***********************************************************************
        public static bool GetIsMatch(this BattleFilterType filterType, string filterID, ThemeID mfTheme, List<string> mfTags, bool mfIsLocked)
        {
            // Filter types with no case here match everything.
            switch (filterType)
            {
                case BattleFilterType.All:
                    return true;
                case BattleFilterType.Theme:
                    // Compares against the theme's enum name, so filterID must spell that name
                    // exactly.
                    return (filterID == mfTheme.ToString());
                case BattleFilterType.Role:
                    // Null tags never match a role; otherwise one exact tag equal to filterID is
                    // enough.
                    if (mfTags != null)
                    {
                        for (int i = 0; i < mfTags.Count; ++i)
                        {
                            if (mfTags[i] == filterID)
                                return true;
                        }
                    }
                    return false;
                case BattleFilterType.Available:
                    return !mfIsLocked;
                case BattleFilterType.Locked:
                    return mfIsLocked;
            }

            return true;
        }//End of Function: GetIsMatch

        //***********************************************************************
        public static string GetLoc(this BattleFilterType filterType)
        {
            switch (filterType)
            {
                case BattleFilterType.Available: return Localization.ENTRY.FILTER_AVAILABLE;
                case BattleFilterType.Locked: return Localization.ENTRY.FILTER_LOCKED;
                case BattleFilterType.Role: return Localization.ENTRY.ROLE_TITLE;
                case BattleFilterType.Theme: return Localization.ENTRY.THEME_TITLE;
                case BattleFilterType.All: return Localization.ENTRY.FILTER_ALL;
            }

            // Unlisted values log an error and give an empty string rather than throwing.
            LogUtils.Error($"{nameof(BattleFilterType)} does not contain a valid localization string for this ID of {filterType}");
            return string.Empty;
        }//End of Function: GetLoc
        #endregion

        //***********************************************************************
        #region  Sorting

        //***********************************************************************
        public static string GetLoc(this MinifigSortingType mfSortType)
        {
            switch (mfSortType)
            {
                case MinifigSortingType.Theme: return Localization.ENTRY.THEME_TITLE;
                case MinifigSortingType.Rank: return Localization.ENTRY.RANK_TITLE;
                case MinifigSortingType.Name: return Localization.ENTRY.NAME_TITLE;
                case MinifigSortingType.Rarity: return Localization.ENTRY.RARITY_TITLE;
                case MinifigSortingType.Level: return Localization.ENTRY.LEVEL_TITLE;
                case MinifigSortingType.Gear: return Localization.ENTRY.STAT_GEAR; 
                case MinifigSortingType.Power: return Localization.ENTRY.STAT_POWER;
                case MinifigSortingType.All: return Localization.ENTRY.FILTER_ALL;
            }

            // As with the filter, an unlisted sort type gives an empty string after logging.
            LogUtils.Error($"{nameof(MinifigSortingType)} does not contain a valid localization string for this ID of {mfSortType}");
            return string.Empty;
        }//End of Function: GetLoc

        //***********************************************************************
        public static List<CollectionMinifigUIData> GetSortedMinifigs(this MinifigSortingType sortType, List<CollectionMinifigUIData> unorderedList)
        {
            List<CollectionMinifigUIData> ret;
            switch (sortType)
            {
                case MinifigSortingType.Theme:
                    // LINQ ordering is stable, and false sorts before true, so within one theme
                    // unlocked minifigs come first and ties otherwise keep input order.
                    ret = unorderedList.OrderBy(mf => mf.Theme).ThenBy(mf => mf.IsLocked).ToList();
                    break;
                case MinifigSortingType.Rank:
                    // The descending sorts below share this pattern: highest value first, unlocked
                    // before locked among equal values.
                    ret = unorderedList.OrderByDescending(mf => mf.Rank).ThenBy(mf => mf.IsLocked).ToList();
                        break;
                case MinifigSortingType.Name:
                    // Sorts by the localized display name in the current world's localization,
                    // with no tie-break on lock state.
                    var loc = GameApplication.Instance.World.GetLocalization();
                    ret = unorderedList.OrderBy(mf => loc.FormatString(mf.LocNameId)).ToList();
                    break;
                case MinifigSortingType.Rarity:
                    ret = unorderedList.OrderByDescending(mf => mf.Rarity).ThenBy(mf => mf.IsLocked).ToList();
                    break;
                case MinifigSortingType.Level:
                    ret = unorderedList.OrderByDescending(mf => mf.Level).ThenBy(mf => mf.IsLocked).ToList();
                    break;
                case MinifigSortingType.Gear:
                    ret = unorderedList.OrderByDescending(mf => mf.GearLevel).ThenBy(mf => mf.IsLocked).ToList();
                    break;
                case MinifigSortingType.Power:
                    // The key order is reversed here: every unlocked minifig precedes every locked
                    // one, and power decides within each group.
                    ret = unorderedList.OrderBy(mf => mf.IsLocked).ThenByDescending(mf => mf.Power).ToList();
                    break;
                default:
                    // The default order has three groups, in spite of the variable names: first
                    // locked minifigs with shard progress of at least 100, by power; then unlocked
                    // ones, by power; then locked ones below 100, by progress and then power.
                    // Example: unlocked A (power 50), locked B (progress 120) and locked C
                    // (progress 30) come out B, A, C.
                    var unlockedMinifgs = unorderedList.Where(mf => mf.IsLocked == true && mf.ShardProgress >= 100).OrderByDescending(mf => mf.Power).ToList();
                    var lockedNotStartedMinifigs = unorderedList.Where(mf => mf.IsLocked == false).OrderByDescending(mf => mf.Power).ToList();
                    var lockedStartedMinifigs = unorderedList.Where(mf => mf.IsLocked == true && mf.ShardProgress < 100).OrderByDescending(mf => mf.ShardProgress).ThenByDescending(mf => mf.Power).ToList();

                    ret = new List<CollectionMinifigUIData>(unlockedMinifgs.Count + lockedStartedMinifigs.Count + lockedNotStartedMinifigs.Count);
                    ret.AddRange(unlockedMinifgs);
                    ret.AddRange(lockedNotStartedMinifigs);
                    ret.AddRange(lockedStartedMinifigs);
                    break;
            }
            
            
            return ret;
        }

        public static List<GuildMinifigUIData> GetSortedMinifigs(this MinifigSortingType sortType, List<GuildMinifigUIData> unorderedList)
        {
            // The upcast relies on GuildMinifigUIData deriving from CollectionMinifigUIData; the
            // cast back succeeds because sorting returns the same objects.
            var unorderedList2 = GetSortedMinifigs(sortType, unorderedList.ToList<CollectionMinifigUIData>());
            return unorderedList2.Select(mf => (GuildMinifigUIData)mf).ToList();
        }
        #endregion
    }//End of Class: MinifigFilterSortExtensions
}
