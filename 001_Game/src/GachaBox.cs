/*
 * Rolls and previews rewards for gacha boxes defined in the game database. A box holds several
 * GachaBoxItem slots; each slot has its own chance to pay out and names a weighted loot table
 * whose entries may point to further loot tables. Opening a box rolls each slot, merges the
 * results by id, grants them to the player's inventory, reports the income and switches to the
 * reveal sequence. The same tables are also flattened to list every possible reward, grouped by
 * inventory category with quantity ranges and drop chances, which are computed once and then
 * cached on the box.
 */
using Ixtarex.Engine;
using Game;
using Common;
using Game.Components.UI;
using System.Collections.Generic;
using System.Linq;

public class GachaBoxItem
{
    /// <summary>
    /// Percent is compared against a fresh NextDouble draw, so it works as a fraction: with Percent
    /// 0.25 the slot pays out only when the draw is at most 0.25, and with Percent 0 only on a draw
    /// of exactly zero.
    /// </summary>
    public bool DidGetReward()
    {
        FastRandom fr = new FastRandom();
        float chance = (float)fr.NextDouble();
        if (chance <= Percent)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An id counts as a nested table purely by being a key in LootTables, so an item id must never
    /// match a table name.
    /// </summary>
    public bool IsLootTable(string id)
    {
        if (GameDatabase.Instance.LootTables.ContainsKey(id))
        {
            return true;
        }
        return false;
    }

    public bool IsGoldenReward { get; set; } = false;
	public float Percent { get; set; } = 0.0f;
	public string RewardTable { get; set; } = string.Empty;

    /// <summary>
    /// Returns the odds of this slot's table yielding storeId, keyed by quantity, assuming the slot
    /// fires. Example: top-level weights 6 and 4, with the 4 being a sub-table in which the item
    /// has weight 1 of 5, gives 4/10 times 1/5, or 0.08.
    /// </summary>
    public Dictionary<int, float> GetDropChanceForItem(string storeId)
    {
        Dictionary<int, float> dropChance = new Dictionary<int, float>();
        if (GameDatabase.Instance.LootTables.TryGetValue(RewardTable, out List<GachaTableEntry> table))
        {
            // The total is over all top-level entries, so each entry's share is its weight divided
            // by this sum.
            int totalWeight = table.Select(entry => entry.Weight).Sum();
            foreach (GachaTableEntry entry in table)
            {
                if (IsLootTable(entry.Id))
                {
                    // The sub-table is expanded only once here, so an item sitting below two more
                    // levels of tables is not found and adds no odds.
                    List<GachaTableEntry> flattenedTable = RecursiveFlattenTable(GameDatabase.Instance.LootTables[entry.Id]);
                    GachaTableEntry itemData = flattenedTable.Where(entry => entry.Id == storeId).FirstOrDefault();
                    if (itemData != null)
                    {
                        int flattenedTotalWeight = flattenedTable.Sum(entry => entry.Weight);
                        float chanceOfItemInTable = (float)itemData.Weight / (float)flattenedTotalWeight;
                        float chanceOfTable = (float)entry.Weight / (float)totalWeight;
                        // The key is the quantity, so a second entry with the same item and the
                        // same quantity adds its odds to that key. Different quantities of one item
                        // each get their own odds.
                        dropChance.TryGetValue(itemData.Quantity, out float existingChance);
                        dropChance[itemData.Quantity] = existingChance + chanceOfItemInTable * chanceOfTable;
                    }
                }
                else if (entry.Id == storeId)
                {
                    float chanceOfTable = (float)entry.Weight / (float)totalWeight;
                    dropChance.TryGetValue(entry.Quantity, out float existingChance);
                    dropChance[entry.Quantity] = existingChance + chanceOfTable;
                }
            }
        }
        return dropChance;
    }

	/// <summary>
	/// Picks one entry by weight and keeps re-rolling inside any nested table until a plain item is
	/// reached, then scales its quantity by a random multiplier. Returns null after an assert when
	/// RewardTable is missing.
	/// </summary>
	public GachaReward GetReward()
	{
        if (GameDatabase.Instance.LootTables.TryGetValue(RewardTable, out List<GachaTableEntry> table))
        {
            int weightSum = 0;
            table.ForEach( g => weightSum += g.Weight );
            FastRandom fr = new FastRandom();
            // Weighted pick: walk the entries, subtracting each weight until the remainder falls
            // inside one. Example: weights 5, 3, 2 and a roll of 6 skip the first (6 becomes 1)
            // and stop on the second, since 1 is below 3.
            int random = fr.Next(0, weightSum);
            
            // Starts as an empty entry, so a walk that matches nothing still leaves a non-null
            // entry for the lookups below.
            GachaTableEntry entry = new GachaTableEntry();
            foreach(GachaTableEntry g in table)
            {
                if (random < g.Weight)
                {
                    entry = new GachaTableEntry(g);
                    break;
                }
                else
                {
                    random -= g.Weight;
                }
            }

            // Each pass replaces entry with a pick from the table it names, so nesting of any
            // depth resolves to a leaf; the pick is copied, leaving the database entries
            // unchanged.
            while (IsLootTable(entry.Id))
            {
                fr = new FastRandom();
                List<GachaTableEntry> RareCaseLootTable = GameDatabase.Instance.LootTables[entry.Id];
                weightSum = 0;
                RareCaseLootTable.ForEach(g => weightSum += g.Weight);
                random = fr.Next(0, weightSum);
                foreach (GachaTableEntry g in RareCaseLootTable)
                {
                    if (random < g.Weight)
                    {
                        entry = new GachaTableEntry(g);
                        break;
                    }
                    else
                    {
                        random -= g.Weight;
                    }
                }
            }

            // The +1 lets MultiplierMax itself be drawn when Next excludes its upper bound; the
            // base quantity is multiplied, so quantity 10 with multipliers 1 to 3 gives 10, 20 or
            // 30.
            int randomMultiplierAmount = fr.Next(entry.MultiplierMin, entry.MultiplierMax + 1);

            GachaReward reward = new GachaReward()
            {
                Id = entry.Id,
                Quantity = entry.Quantity * randomMultiplierAmount
            };
            reward.SetVFX(entry.VFX);

            return reward;
        }
        else
        {
            LogUtils.Assert(false, RewardTable + " table not found.");
            return null;
        }
    }

    /// <summary>
    /// Lists every leaf entry reachable from this slot at its base quantity, with no multiplier and
    /// no odds applied.
    /// </summary>
    public List<GachaReward> GetAllRewards()
    {
        List<GachaReward> rewards = new List<GachaReward>();

        if (GameDatabase.Instance.LootTables.TryGetValue(RewardTable, out List<GachaTableEntry> table))
        {
            bool allLooptablesSolved = false;
            // Each pass expands one level of nested tables, so the loop repeats until no entry
            // still names a loot table.
            while (!allLooptablesSolved)
            {
                table = RecursiveFlattenTable(table);
                allLooptablesSolved = table.Where(g => IsLootTable(g.Id)).GetCount() == 0;
            }

            foreach (GachaTableEntry entry in table)
            {
                GachaReward reward = new GachaReward()
                {
                    Id = entry.Id,
                    Quantity = entry.Quantity
                };
                reward.SetVFX(entry.VFX);
                rewards.Add(reward);
            }

            return rewards;
        }
        else
        {
            LogUtils.Assert(false, RewardTable + " table not found.");
            return null;
        }
    }

    /// <summary>
    /// Replaces each nested-table entry with copies of that table's entries and copies plain
    /// entries as they are. Only one level is expanded per call, and weights are copied unchanged,
    /// not rescaled.
    /// </summary>
    private List<GachaTableEntry> RecursiveFlattenTable(List<GachaTableEntry> table)
    {
        List<GachaTableEntry> flattenedTable = new List<GachaTableEntry>();
        foreach (GachaTableEntry entry in table)
        {
            if (IsLootTable(entry.Id))
            {
                List<GachaTableEntry> recursiveTable = GameDatabase.Instance.LootTables[entry.Id];
                foreach (GachaTableEntry recursiveEntry in recursiveTable)
                {
                    flattenedTable.Add(new GachaTableEntry(recursiveEntry));
                }
            }
            else
            {
                flattenedTable.Add(new GachaTableEntry(entry));
            }
        }
        return flattenedTable;
    }
}

/// <summary>
/// A box is a list of slots plus a gold status rolled once per instance; GoldBoxStatus and the
/// cached reward lists are per-instance state.
/// </summary>
public class GachaBox
{
    /// <summary>
    /// Uses the database box as a template and builds a fresh copy, so each created box gets its
    /// own gold roll through the copying constructor. Returns null when the id is unknown.
    /// </summary>
    public static GachaBox CreateGachaBox(string gachaID)
    {
        GachaBox gacha = null;
        if (GameDatabase.Instance.GachaBoxes.TryGetValue(gachaID, out gacha))
        {
            gacha = new GachaBox(gachaID, gacha);
        }

        return gacha;
    }

    public bool IsGoldGachaBox => GoldBoxStatus == GoldGachaStatus.Gold;
    public int NumRewardsGiven => mGachaTable.Count;
    /// <summary>
    /// Unset means no gold roll has been made; IsGoldGachaBox treats it the same as NotGold.
    /// </summary>
    private enum GoldGachaStatus
    {
        Unset = -1,
        NotGold = 0,
        Gold = 1
    };
    private GoldGachaStatus GoldBoxStatus { get; set; } = GoldGachaStatus.Unset;
    private string StoreId = string.Empty;
    private List<GachaBoxItem> mGachaTable { get; set; } = new List<GachaBoxItem>();
    private List<GachaReward> mAllPossibleRewards = new List<GachaReward>();
    private Dictionary<InventoryItemType, GachaRewardCategory> mAllRewardTypes = new Dictionary<InventoryItemType, GachaRewardCategory>();

    /// <summary>
    /// This constructor makes no gold roll, so the box stays Unset and behaves as not gold.
    /// </summary>
    public GachaBox(string storeId, List<GachaBoxItem> rewardsList)
    {
        rewardsList.ForEach(item => mGachaTable.Add(item));
        StoreId = storeId;
    }

    public GachaBox(string storeId, GachaBox box)
    {
        // The slot objects are shared with the template box, not copied.
        box.mGachaTable.ForEach(item => mGachaTable.Add(item));
        StoreId = storeId;
        CheckGoldenBox();
    }

    /// <summary>
    /// Forces the gold status, bypassing the roll in CheckGoldenBox.
    /// </summary>
    public GachaBox(string storeId, GachaBox box, bool isGold)
    {
        box.mGachaTable.ForEach(item => mGachaTable.Add(item));
        StoreId = storeId;
        GoldBoxStatus = isGold ? GoldGachaStatus.Gold : GoldGachaStatus.NotGold;
    }

    /// <summary>
    /// Rolls gold at most once: the early return keeps any status already set. Only the first
    /// golden slot decides; without one the status stays Unset.
    /// </summary>
    private void CheckGoldenBox()
    {
        if (GoldBoxStatus != GoldGachaStatus.Unset)
        {
            return;
        }

        GachaBoxItem goldBox = mGachaTable.Find(item => item.IsGoldenReward);
        if (goldBox != null)
        {
            GoldBoxStatus = goldBox.DidGetReward() ? GoldGachaStatus.Gold : GoldGachaStatus.NotGold;
        }
    }

    /// <summary>
    /// Rolls the rewards, sorts them into tracking buckets, grants each one and then starts the
    /// reveal state with the same list it returns.
    /// </summary>
    public List<GachaReward> OpenBox()
    {
        List<GachaReward> rewards = GetGachaBoxRewards();

        Dictionary<string, int> nonCurrencyRewards = new Dictionary<string, int>();
        Dictionary<string, int> hardCurrencyRewards = new Dictionary<string, int>();
        int totalHardCurrency = 0;
        int totalXP = 0;

        for (int i = 0; i < rewards.Count; i++)
		{
            GachaReward gachaReward = rewards[i];
            // XP is tallied separately, but like every other reward it is still passed to AddItem
            // below.
            if (gachaReward.Id == "ProfileXP")
            {
                totalXP += gachaReward.Quantity;
            }
            else if(!System.Enum.GetNames(typeof(StoreCurrency)).Cast<string>().ToList().Contains(gachaReward.Id))
            {
                if (!nonCurrencyRewards.ContainsKey(gachaReward.Id)) nonCurrencyRewards.Add(gachaReward.Id, 0);
                nonCurrencyRewards[gachaReward.Id] += gachaReward.Quantity;
            }
            else
            {
                // The two hard currency ids are summed into one total; other currencies are summed
                // per id in hardCurrencyRewards despite its name.
                if (gachaReward.Id == "HardCurrency" || gachaReward.Id == "PaidHardCurrency") totalHardCurrency += gachaReward.Quantity;
                else
                {
                    if (!hardCurrencyRewards.ContainsKey(gachaReward.Id))
                    {
                        hardCurrencyRewards.Add(gachaReward.Id, 0);
                    }
                    hardCurrencyRewards[gachaReward.Id] += gachaReward.Quantity;
                }
            }

            PlayerProfile.Instance?.InventoryData.AddItem(gachaReward.Id, gachaReward.Quantity, false);
        }

        TrackingEventHelper.CreateInventoryIncomeEvent(TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_LOTTERY_GACHA,
         (TRACKING_ITEM_NAME)TrackingEventHelper.GetInternalItemID(StoreId), 0, totalHardCurrency, nonCurrencyRewards, hardCurrencyRewards, totalXP);

        PlayerProfile.Instance.ProfileStatistics.IncrementBlindBagsOpened();

        AchievementManager.Instance.UpdateAchievements (ActivitySubType.OpenGacha, 1, null, true);

        GameStateManager gsm = GameStateManager.Instance;
        if (gsm != null)
        {
            gsm.GoToState<GSGachaSequence>(new GSGachaSequence(StoreId, rewards));
        }
        return rewards;
    }

    /// <summary>
    /// Builds the flat list of all possible rewards and, for ids with a known inventory type,
    /// groups them into categories with quantity ranges and drop chances.
    /// </summary>
    private void SetupAllPossibleRewards() 
    {
        List<GachaReward> runningRewardsList = new List<GachaReward>();

        foreach (GachaBoxItem gachaBoxItem in mGachaTable)
        {
            List<GachaReward> rewards = gachaBoxItem.GetAllRewards();
            foreach (GachaReward reward in rewards)
            {
                runningRewardsList.Add(reward);

                InventoryItemType type = GameDatabase.Instance.TryGetCategoryType(reward.Id);
                if (type != InventoryItemType.None)
                {
                    if (!mAllRewardTypes.ContainsKey(type))
                    {
                        GachaRewardCategory category = new GachaRewardCategory(type);
                        category.AddReward(reward);
                        mAllRewardTypes.Add(type, category);
                    }
                    else
                    {
                        mAllRewardTypes[type].AddReward(reward);
                    }
                    // Drop chances come from the slot being scanned, so when several slots can
                    // give the same id, the last slot scanned sets the stored odds.
                    mAllRewardTypes[type].SetDropChance(reward.Id, gachaBoxItem.GetDropChanceForItem(reward.Id));
                }
            }
        }
        mAllPossibleRewards = runningRewardsList;
    }

    /// <summary>
    /// Returns the odds from the first slot that can yield the item at all, without combining odds
    /// across slots; empty when no slot can.
    /// </summary>
    public Dictionary<int, float> GetDropChanceForItem(string storeId)
    {
        foreach (GachaBoxItem boxItem in mGachaTable)
        {
            Dictionary<int, float> dropChance = boxItem.GetDropChanceForItem(storeId);
            if (dropChance.Any()) return dropChance;
        }
        return new Dictionary<int,float>();
    }

    public List<GachaReward> GetAllPossibleGachaBoxRewards()
    {
        // An empty list is read as not yet built, so a box with no possible rewards rebuilds on
        // every call.
        if (mAllPossibleRewards.Count == 0) SetupAllPossibleRewards();
        return mAllPossibleRewards;
    }

    /// <summary>
    /// Keeps the first reward seen for each id in table order; later entries with other quantities
    /// are dropped.
    /// </summary>
    public List<GachaReward> GetAllUniqueRewards()
    {
        List<string> uniqueRewards = new List<string>();
        if (mAllPossibleRewards.Count == 0) SetupAllPossibleRewards();
        List<GachaReward> dedupedRewards = new List<GachaReward>();
        foreach (GachaReward reward in mAllPossibleRewards)
        {
            if (uniqueRewards.Contains(reward.Id))  continue;
            dedupedRewards.Add(reward);
            uniqueRewards.Add(reward.Id);
        }
        return dedupedRewards;
    }

    public Dictionary<InventoryItemType, GachaRewardCategory> GetAllPossibleRewardCategories()
    {
        if (mAllRewardTypes.Count == 0) SetupAllPossibleRewards();
        return mAllRewardTypes;
    }

    #region Helper Methods
    /// <summary>
    /// The golden reward, when present, is always placed first, followed by the merged non-golden
    /// rewards.
    /// </summary>
    public List<GachaReward> GetGachaBoxRewards()
    {
        List<GachaReward> rewards = new List<GachaReward>();
        Dictionary<string, GachaReward> nonGoldenRewards = GetNonGoldenRewards();
        GachaReward goldenReward = GetGoldenReward();
        if (goldenReward != null)
        {
            rewards.Add(goldenReward);
        }

        rewards.AddRange(nonGoldenRewards.Values);

        return rewards;
    }

    /// <summary>
    /// Rolls every non-golden slot; a gold box skips the roll and pays out every slot. Rewards with
    /// the same id are merged by adding quantities.
    /// </summary>
    private Dictionary<string, GachaReward> GetNonGoldenRewards()
    {
        Dictionary<string, GachaReward> rewardsDictionary = new Dictionary<string, GachaReward>();
        foreach (GachaBoxItem boxItem in mGachaTable)
        {
            if (boxItem.IsGoldenReward)
            {
                continue;
            }

            if (boxItem.DidGetReward() || IsGoldGachaBox)
            {
                GachaReward reward = boxItem.GetReward();
                if (rewardsDictionary.ContainsKey(reward.Id))
                {
                    rewardsDictionary[reward.Id].Quantity += reward.Quantity;
                }
                else
                {
                    // A copy is stored, so later additions change only the merged copy and not the
                    // reward returned by GetReward.
                    rewardsDictionary.Add(reward.Id, new GachaReward(reward));
                }
            }
        }

        return rewardsDictionary;
    }

    /// <summary>
    /// Only a gold box yields a golden reward, taken from the first golden slot; otherwise returns
    /// null.
    /// </summary>
    private GachaReward GetGoldenReward()
    {
        if (IsGoldGachaBox)
        {
            GachaBoxItem boxItem = mGachaTable.Find(boxItem => boxItem.IsGoldenReward);
            if (boxItem != null)
            {
                return boxItem.GetReward();
            }
        }
        return null;
    }
    #endregion
}

public class GachaReward
{
    public string Id { get; set; }
    public int Quantity { get; set; }
    public GachaBoxVFX VFX { get; private set; }
    
    public GachaReward() {}
    public GachaReward(string id, int quantity)
    {
        Id = id;
        Quantity = quantity;
    }

    /// <summary>
    /// Copies VFX too, which the plain constructors leave at its default.
    /// </summary>
    public GachaReward(GachaReward reward)
    {
        Id = reward.Id;
        Quantity = reward.Quantity;
        VFX = reward.VFX;
    }

    public RewardInfo ToInfo()
    {
        RewardInfo info = new RewardInfo();
        info.Key = Id;
        info.ActualAmount = Quantity;
        info.FirstTimeReward = false;

        return info;
    }

    public void SetVFX(GachaBoxVFX inVFX)
    {
        VFX = inVFX;
    }

    /// <summary>
    /// Raw values at or above Count fall back to None instead of being cast to an undefined enum
    /// value.
    /// </summary>
    public void SetVFX(uint inVFX)
    {
        if ( inVFX < (uint)GachaBoxVFX.Count )
        {
            VFX = (GachaBoxVFX)inVFX;
        }
        else
            VFX = GachaBoxVFX.None;
    }

    /// <summary>
    /// Rarity levels without a template, including None, return an empty string.
    /// </summary>
    public string GetVFXTemplate()
    {
        switch ( VFX )
        {
            case GachaBoxVFX.Common:
                return "Templates/VFX/ui/vfx_gatcha_bag_open_common.tx";
            case GachaBoxVFX.Uncommon:
                return "Templates/VFX/ui/vfx_gatcha_bag_open_uncommon.tx";
            case GachaBoxVFX.Rare:
                return "Templates/VFX/ui/vfx_gatcha_bag_open_rare.tx";
            case GachaBoxVFX.Epic:
                return "Templates/VFX/ui/vfx_gatcha_bag_open_epic.tx";
            case GachaBoxVFX.Legendary:
                return "Templates/VFX/ui/vfx_gatcha_bag_open_legendary.tx";
            default:
                return string.Empty;
        }
    }
    public string GetVFXTypeString()
    {
        switch (VFX)
        {
            case GachaBoxVFX.Uncommon:
                return "uncommon";
            case GachaBoxVFX.Common:
                return "common";
            case GachaBoxVFX.Rare:
                return "rare";
            case GachaBoxVFX.Epic:
                return "epic";
            case GachaBoxVFX.Legendary:
                return "legendary";
            default:
                return string.Empty;
        }
    }
}

/// <summary>
/// Holds one reward id with the smallest and largest quantity seen and its odds keyed by quantity.
/// </summary>
public class GachaRewardRange
{
    public string Id { get; private set; }
    public int Min { get; private set; }
    public int Max { get; private set; }
    /// <summary>
    /// Filled by SetDropChance, which swaps in the dictionary produced by GetDropChanceForItem
    /// rather than copying it.
    /// </summary>
    public Dictionary<int, float> DropChance = new Dictionary<int, float>();

    /// <summary>
    /// The first quantity seen sets both ends of the range; AddNewAmount widens it.
    /// </summary>
    public GachaRewardRange(GachaReward reward)
    {
        Id = reward.Id;
        Min = Max = reward.Quantity;
    }

    public void AddNewAmount(int amount)
    {
        Min = System.Math.Min(Min, amount);
        Max = System.Math.Max(Max, amount);
    }
}

/// <summary>
/// Groups reward ranges of one inventory type, and also tracks the smallest and largest quantity
/// across all of them.
/// </summary>
public class GachaRewardCategory
{
    public InventoryItemType RewardType { get; private set; } = InventoryItemType.None;
    /// <summary>
    /// -1 marks that no reward has been added yet; the first reward replaces it.
    /// </summary>
    public int MinAmount { get; private set; } = -1;
    public int MaxAmount { get; private set; } = -1;
    public List<GachaRewardRange> Rewards { get; private set; } = new List<GachaRewardRange>();

    public GachaRewardCategory(InventoryItemType rewardType)
    {
        RewardType = rewardType;
    }

    /// <summary>
    /// Range objects are shared with the source category, so later changes to a range show in both.
    /// </summary>
    public GachaRewardCategory(InventoryItemType rewardType, GachaRewardCategory categoryToClone)
    {
        RewardType = rewardType;
        MinAmount = categoryToClone.MinAmount;
        MaxAmount = categoryToClone.MaxAmount;
        Rewards.AddRange(categoryToClone.Rewards);
    }

    /// <summary>
    /// Widens the range of an existing id or starts a new one, then updates the category-wide
    /// bounds. Example: quantities 5 then 2 leave MinAmount 2 and MaxAmount 5.
    /// </summary>
    public void AddReward(GachaReward reward)
    {
        GachaRewardRange range = Rewards.Find(r => r.Id == reward.Id);
        if (range != null)
        {
            range.AddNewAmount(reward.Quantity);
        }
        else
        {
            range = new GachaRewardRange(reward);
            Rewards.Add(range);
        }

        if (MinAmount < 0 || reward.Quantity < MinAmount) MinAmount = reward.Quantity;
        // No sentinel check is needed here, since any quantity above -1 replaces the initial
        // value.
        if (reward.Quantity > MaxAmount) MaxAmount = reward.Quantity;
    }

    /// <summary>
    /// An id with no range is silently ignored, so AddReward must run before SetDropChance for the
    /// same id.
    /// </summary>
    public void SetDropChance(string storeId, Dictionary<int, float> dropChance)
    {
        GachaRewardRange range = Rewards.Find(r => r.Id == storeId);
        if (range != null)
        {
            range.DropChance = dropChance;
        }
    }

    public Dictionary<int, float> GetDropChance(string storeId)
    {
        GachaRewardRange range = Rewards.Find(r => r.Id == storeId);
        // Returns null rather than an empty dictionary when the id has no range.
        return range != null ? range.DropChance : null;
    }

    /// <summary>
    /// Ranges are appended as they are, so an id present in both categories appears twice and Find
    /// returns the earlier one.
    /// </summary>
    public void Combine(GachaRewardCategory categoryToClone)
    {
        foreach(GachaRewardRange reward in categoryToClone.Rewards)
        {
            Rewards.Add(reward);
            if (MinAmount < 0 || reward.Min < MinAmount) MinAmount = reward.Min;
            if (reward.Max > MaxAmount) MaxAmount = reward.Max;
        }
    }
}
