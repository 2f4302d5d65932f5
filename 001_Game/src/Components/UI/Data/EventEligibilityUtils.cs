/*
 * Turns a battle's restrictions into UI lists and a pass/fail verdict. GetRequirementsList builds
 * the restriction entries and GetEligibleData builds the ordered candidate minifigs and sets.
 * GetEventEligibility then checks those candidates against the entries, using GetNumItemsRequired
 * and GetTotalEligibleOfType so that counted candidates never exceed what the battle needs. All
 * methods are static and keep no state; they read the player profile, minifig manager and game
 * database singletons at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Components.UI.Data
{
    public class EventEligibilityUtils
    {
        /// <summary>
        /// Counts the eligible candidates of the restriction's item type, caps that count at the
        /// number required, and lets the restriction judge the result. For example, 5 eligible
        /// minifigs against NumMinifigsRequired 3 passes 3 and 3.
        /// </summary>
        public static bool GetIsRestrictionMetEnoughTimes(List<EligibilityItemUIData> eligibleList, RestrictionItemData req, BattleRestrictions restrictions)
        {
            int reqNum = GetNumItemsRequired(req.ItemType, restrictions);
            int totalEligible = Math.Min(GetTotalEligibleOfType(eligibleList, req.ItemType), reqNum);

            return req.GetIsRestrictionMetEnoughTimes(totalEligible, reqNum);
        }
        /// <summary>
        /// Returns how many items of a type the battle needs. With null restrictions a minifig
        /// needs 1 and a set needs 0. Any other type, such as All, adds the two counts (2 minifigs
        /// plus a required set gives 3), falling back to 1 when restrictions is null.
        /// </summary>
        public static int GetNumItemsRequired(EligibilityItemType itemType, BattleRestrictions restrictions)
        {
            switch(itemType)
            {
                case EligibilityItemType.Minifig:
                    return restrictions?.NumMinifigsRequired ?? 1;
                case EligibilityItemType.Set:
                    return restrictions != null && restrictions.IsSetRequired ? 1 : 0;
            }

            return restrictions != null ? restrictions.NumMinifigsRequired + (restrictions.IsSetRequired ? 1 : 0) : 1;
        }

        /// <summary>
        /// Grades the candidates in this order: HardFail when no minifig is eligible or any
        /// required restriction fails, SoftFail when the capped minifig and set counts together
        /// fall short of the total needed, and Pass otherwise.
        /// </summary>
        public static EventEligibility GetEventEligibility(List<EligibilityItemUIData> eligibleList, List<RestrictionItemData> reqList, BattleRestrictions restrictions)
        {
            int reqNumMinifigs = GetNumItemsRequired(EligibilityItemType.Minifig, restrictions);
            int reqNumSets = GetNumItemsRequired(EligibilityItemType.Set, restrictions);

            // Capping each count at its own requirement keeps surplus minifigs from covering a
            // missing set. With 3 minifigs and a set required, 5 eligible minifigs and no set give
            // 3 + 0 < 4, so the result is SoftFail.
            int totalMinifigsEligible = Math.Min(GetTotalEligibleOfType(eligibleList, EligibilityItemType.Minifig), reqNumMinifigs);
            int totalSetsEligble = Math.Min(GetTotalEligibleOfType(eligibleList, EligibilityItemType.Set), reqNumSets);

            if (totalMinifigsEligible == 0)
            {
                return EventEligibility.HardFail;
            }

            // Restrictions that report themselves as not required are skipped, so only required
            // ones can produce HardFail here.
            for (int i = 0; i < reqList.Count; ++i)
            {
                RestrictionItemData req = reqList[i];
                if (req.GetIsRestrictionRequired())
                {
                    // The result of the per-restriction check is negated: a false return gives
                    // HardFail and a true return moves on to the next restriction.
                    if (!GetIsRestrictionMetEnoughTimes(eligibleList, req, restrictions))
                    {
                        return EventEligibility.HardFail;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            if (totalMinifigsEligible + totalSetsEligble < reqNumMinifigs + reqNumSets)
            {
                return EventEligibility.SoftFail;
            }
            return EventEligibility.Pass;
        }

        /// <summary>
        /// Counts entries whose ItemType equals the given type exactly and whose requirements are
        /// all met; an empty list gives 0.
        /// </summary>
        public static int GetTotalEligibleOfType(List<EligibilityItemUIData> eligibleList, EligibilityItemType type)
        {
            return eligibleList.Where(item => item.ItemType == type && item.AreAllRequirementsMet).Count();
        }

        /// <summary>
        /// Collects candidate minifigs and sets for a battle and returns them as one list in six
        /// groups. Eligible unlocked minifigs come first by Power, then eligible unlocked sets by
        /// Rank, then the ineligible unlocked ones in the same two orders, then locked minifigs and
        /// locked sets by CurrentShards, each descending.
        /// </summary>
        public static List<EligibilityItemUIData> GetEligibleData(BattleRestrictions r)
        {
            List<EligibilityItemUIData> retArr = new List<EligibilityItemUIData>();
            MinifigManagerComponent mfManager = MinifigManagerComponent.Instance;
            PlayerProfile profile = PlayerProfile.Instance;
            GameDatabase gameDatabase = GameDatabase.Instance;

            // Only Role and Theme filters narrow the candidates; filters of any other type are
            // ignored here.
            List<BattleFilter> mfFilters = r.MinifigFilters.FindAll(bf => bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);
            List<BattleFilter> setFilters = r.SetFilters.FindAll(bf => bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);

            List<MinifigData> unlockedMfs = new List<MinifigData>() { };
            List<MinifigItem> lockedMfs = new List<MinifigItem>() { };
            List<LegoSetData> unlockedSets = new List<LegoSetData>() { };
            List<SetItem> lockedSets = new List<SetItem>() { };
            
            // Each filter adds the minifigs it matches, so several filters combine as a union. The
            // Exists check against what is already gathered keeps a minifig that matches two
            // filters from appearing twice, and anything carrying the non-playable tag is left
            // out.
            if (mfFilters.Count > 0)
            {
                for (int curMf = 0; curMf < mfFilters.Count; curMf++)
                {
                    BattleFilterType mfFilterType = mfFilters[curMf].FilterType;
                    string mfTagID = mfFilters[curMf].TagID;

                    unlockedMfs.AddRange(mfManager.GetAllUnlockedMinifigs()
                        .Where(mfData => !unlockedMfs.Exists(mf =>
                            mf.StoreId == mfData.Value.StoreId)
                                && mfFilterType.GetIsMatch(mfTagID, mfData.Value.GetTheme(), mfData.Value.GetTags(), false)
                                    && !mfData.Value.GetTags().Contains(MinifigTags.kNonPlayableTag))
                        .Select(mf => mf.Value).ToList());

                    // Locked minifigs come from item data, so a null Tags or HiddenTags is
                    // tolerated, and a minifig with no hidden tags is kept.
                    lockedMfs.AddRange(mfManager.GetAllLockedMinifigs()
                        .Where(mfData => !lockedMfs.Exists(mf =>
                            mf.StoreId == mfData.Value.StoreId)
                                && mfFilterType.GetIsMatch(mfTagID, mfData.Value.Theme, mfData.Value.Tags?.ToList(), true)
                                    && !(mfData.Value.HiddenTags?.Contains(MinifigTags.kNonPlayableTag) ?? false))
                        .Select(mf => mf.Value).ToList());
                }
            }
            else
            {
                // Without Role or Theme filters, every playable minifig is a candidate.
                unlockedMfs = mfManager.GetAllUnlockedMinifigs()
                    .Where(mfData => !mfData.Value.GetHiddenTags().Contains(MinifigTags.kNonPlayableTag))
                        .Select(mf => mf.Value).ToList();

                lockedMfs = mfManager.GetAllLockedMinifigs()
                    .Where(mfData => !(mfData.Value.HiddenTags?.Contains(MinifigTags.kNonPlayableTag) ?? false))
                        .Select(mf => mf.Value).ToList();
            }

            // A named required set replaces all set filtering: only that one set is offered. It
            // comes from the player's data if they own it, otherwise it is listed as a locked
            // database item.
            if (!string.IsNullOrEmpty(r.RequiredSet))
            {
                LegoSetData setData = profile.LegoSetsProfileData.GetLegoSetData(r.RequiredSet);
                if (setData != null)
                {
                    unlockedSets.Add(setData);
                }
                else
                {
                    lockedSets.Add(gameDatabase.TryGetSetItem(r.RequiredSet));
                }
            }
            else if (setFilters.Count > 0)
            {
                // The same union-without-duplicates rule as the minifig filters, applied to owned
                // sets and to locked set items.
                for (int curSet = 0; curSet < setFilters.Count; curSet++)
                {
                    BattleFilterType setFilterType = setFilters[curSet].FilterType;
                    string setTagID = setFilters[curSet].TagID;

                    unlockedSets.AddRange(profile.LegoSetsProfileData.UnlockedSets
                        .Where(setData => !unlockedSets.Exists(set =>
                            set.StoreID == setData.StoreID)
                                && setFilterType.GetIsMatch(setTagID, setData.GetTheme(), setData.GetTags(), false)
                                    && !setData.GetTags().Contains(MinifigTags.kNonPlayableTag)).ToList());
                    lockedSets.AddRange(gameDatabase.TryGetAllLockedSetItems()
                        .Where(setData => !lockedSets.Exists(set =>
                            set.StoreId == setData.StoreId)
                                && setFilterType.GetIsMatch(setTagID, setData.Theme, setData.GetTagsList(), true)
                                    && !setData.Tags.Contains(MinifigTags.kNonPlayableTag)).ToList());
                }
            }
            else
            {
                // Without filters, every playable set, owned or locked, is a candidate.
                unlockedSets = profile.LegoSetsProfileData.UnlockedSets
                    .Where(setData => !setData.GetTags().Contains(MinifigTags.kNonPlayableTag)).ToList();
                lockedSets = gameDatabase.TryGetAllLockedSetItems()
                    .Where(setData => !setData.Tags.Contains(MinifigTags.kNonPlayableTag)).ToList();
            }

            List<EligibilityItemUIData> unlockedAndEligibleMinifigs = new List<EligibilityItemUIData>();
            List<EligibilityItemUIData> unlockedAndEligibleSets = new List<EligibilityItemUIData>();
            List<EligibilityItemUIData> unlockedAndIneligibleMinifigData = new List<EligibilityItemUIData>();
            List<EligibilityItemUIData> unlockedAndIneligibleSetData = new List<EligibilityItemUIData>();
            List<EligibilityItemUIData> lockedMinifigData = new List<EligibilityItemUIData>();
            List<EligibilityItemUIData> lockedSetData = new List<EligibilityItemUIData>();

            // Unlocked entries are split by AreAllRequirementsMet; locked entries go to their own
            // groups whatever their requirements.
            foreach (MinifigData mfData in unlockedMfs)
            {
                EligibilityItemUIData data = new EligibilityItemUIData(mfData.StoreId, r, EligibilityItemType.Minifig);
                if (data.AreAllRequirementsMet)
                {
                    unlockedAndEligibleMinifigs.Add(data);
                }
                else
                {
                    unlockedAndIneligibleMinifigData.Add(data);
                }
            }

            foreach (MinifigItem mfData in lockedMfs)
            {
                EligibilityItemUIData data = new EligibilityItemUIData(mfData.StoreId, r, EligibilityItemType.Minifig);

                lockedMinifigData.Add(data);
            }

            foreach (LegoSetData setData in unlockedSets)
            {
                EligibilityItemUIData data = new EligibilityItemUIData(setData.StoreID, r, EligibilityItemType.Set);

                if (data.AreAllRequirementsMet)
                {
                    unlockedAndEligibleSets.Add(data);
                }
                else
                {
                    unlockedAndIneligibleSetData.Add(data);
                }
            }

            foreach (SetItem setData in lockedSets)
            {
                EligibilityItemUIData data = new EligibilityItemUIData(setData.StoreId, r, EligibilityItemType.Set);

                lockedSetData.Add(data);
            }

            // OrderByDescending is stable, so ties keep the order in which candidates were
            // gathered.
            retArr.AddRange(unlockedAndEligibleMinifigs.OrderByDescending(mf => mf.Power));
            retArr.AddRange(unlockedAndEligibleSets.OrderByDescending(set => set.Rank));
            retArr.AddRange(unlockedAndIneligibleMinifigData.OrderByDescending(mf => mf.Power));
            retArr.AddRange(unlockedAndIneligibleSetData.OrderByDescending(set => set.Rank));
            retArr.AddRange(lockedMinifigData.OrderByDescending(mf => mf.CurrentShards));
            retArr.AddRange(lockedSetData.OrderByDescending(set => set.CurrentShards));

            return retArr;
        }

        /// <summary>
        /// Builds the restriction entries shown for a battle, in this order: one Item entry per
        /// required minifig, one for a required set, then rank entries, then tag entries.
        /// </summary>
        public static List<RestrictionItemData> GetRequirementsList(BattleRestrictions r)
        {
            List<RestrictionItemData> retArr = new List<RestrictionItemData>();

            for (int i = 0; i < r.RequiredMinifigs.Count; ++i)
            {
                RestrictionItemData data = new RestrictionItemData(RestrictionType.Item, EligibilityItemType.Minifig, r.RequiredMinifigs[i]);
                retArr.Add(data);
            }

            if (!string.IsNullOrEmpty(r.RequiredSet))
            {
                RestrictionItemData data = new RestrictionItemData(RestrictionType.Item, EligibilityItemType.Set, r.RequiredSet);
                retArr.Add(data);
            }

            // Equal minifig and set ranks collapse into one All entry, and a rank of 1 or less
            // adds nothing. For example, ranks 3 and 3 give one All rank-3 entry, while 3 and 1
            // give only a Minifig rank-3 entry.
            if (r.RequiredMinifigRank == r.RequiredSetRank)
            {
                if (r.RequiredMinifigRank > 1)
                {
                    RestrictionItemData data = new RestrictionItemData(RestrictionType.Rank, EligibilityItemType.All, r.RequiredMinifigRank);
                    retArr.Add(data);
                }
            }
            else
            {
                if (r.RequiredMinifigRank > 1)
                {
                    RestrictionItemData data = new RestrictionItemData(RestrictionType.Rank, EligibilityItemType.Minifig, r.RequiredMinifigRank);
                    retArr.Add(data);
                }
                if (r.RequiredSetRank > 1)
                {
                    RestrictionItemData data = new RestrictionItemData(RestrictionType.Rank, EligibilityItemType.Set, r.RequiredSetRank);
                    retArr.Add(data);
                }
            }

            // Works on a copy, so set filters merged into minifig filters below can be removed
            // without changing r.SetFilters.
            List<BattleFilter> setFilters = r.SetFilters.ToList();

            for (int i = 0; i < r.MinifigFilters.Count; ++i)
            {
                BattleFilter filter = r.MinifigFilters[i];
                if(filter.FilterType == BattleFilterType.Theme || filter.FilterType == BattleFilterType.Role)
                {
                    // A set filter with the same type and tag as a minifig filter merges with it
                    // into a single All tag entry. It is then removed from the copy so the set
                    // loop does not list it again.
                    BattleFilter setFilter = setFilters.Find(s => s.FilterType == filter.FilterType && s.TagID == filter.TagID);
                    EligibilityItemType itemType = EligibilityItemType.Minifig;
                    if(setFilter != null)
                    {
                        setFilters.Remove(setFilter);
                        itemType = EligibilityItemType.All;
                    }
                    RestrictionItemData data = new RestrictionItemData(RestrictionType.Tag, itemType, filter.TagID);
                    retArr.Add(data);
                }
            }
            // Any remaining Role or Theme set filters become Set-only tag entries.
            for(int i = 0; i < setFilters.Count; ++i)
            {
                BattleFilter filter = setFilters[i];
                if (filter.FilterType == BattleFilterType.Theme || filter.FilterType == BattleFilterType.Role)
                {
                    RestrictionItemData data = new RestrictionItemData(RestrictionType.Tag, EligibilityItemType.Set, filter.TagID);
                    retArr.Add(data);
                }
            }

            return retArr;
        }
    }
}
