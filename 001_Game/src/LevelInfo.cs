/*
 * Holds the player's level data: a table mapping each level to the total experience it needs, and
 * a per-level reward table. CalculateLevel turns a total experience into a level by stepping
 * through GetExpRequirement. GetLevelRewards, GetSoftCurrencyReward and GetHardCurrencyReward read
 * the rewards for one level.
 */
using System.Collections.Generic;
using Common;

namespace Game
{
    public class LevelInfo
    {
        /// <summary>
        /// Levels run from kMinLevel to kMaxLevel. Level 1 needs no experience, and CalculateLevel
        /// never goes past 40.
        /// </summary>
        public const int kMinLevel = 1;
        public const int kMaxLevel = 40;

        public Dictionary<int, long> ExpTable
        {
            get { return this.mExpTable; }
        }

        public TierRewardContainer LevelUpRewardTable
        {
            get { return this.mLevelUpRewardTable; }
        }

        /// <summary>
        /// Passes each reward to the container's SetTierReward under the given level.
        /// </summary>
        public void AddReward(int level, string item, uint amount)
        {
            this.mLevelUpRewardTable.SetTierReward(level, new Reward(item, amount));
        }

        /// <summary>
        /// Setting exp table
        /// </summary>
        public void SetExperienceTable(Dictionary<int, long> _expTable)
        {
            this.mExpTable = _expTable;
        }

        /// <summary>
        /// Returns 0 for level 1 without using the table. Any level missing from the table, or a
        /// table never set, asserts and returns -1.
        /// </summary>
        public long GetExpRequirement(int level)
        {
            if (level == LevelInfo.kMinLevel)
                return 0;

            long val;
            if (this.ExpTable == null
                || !this.ExpTable.TryGetValue(level, out val))
            {
                LogUtils.Assert(false, string.Format("Failed to retrieve exp requirement for level: {0}", level));
                return -1;
            }

            return val;
        }

        /// <summary>
        /// Calculates the player level from a given total experience number
        /// </summary>
        public static int CalculateLevel(GameDatabase db, long experience)
        {
            // Find the level
            int level = 0;
            // Counts up while the experience covers the next level's requirement. Example with
            // 2→100 and 3→250 in the table and experience 120: level 1 needs 0, passes; level 2
            // needs 100, passes; level 3 needs 250, fails, so the result is 2. A missing entry's
            // -1 is passed by any non-negative experience.
            while (level < LevelInfo.kMaxLevel && experience >= db.LevelInfo.GetExpRequirement(level + 1))
                ++level;

            return level;
        }

        /// <summary>
        /// Retrieve the rewards for a level
        /// </summary>
        public List<Reward> GetLevelRewards(int level)
        {
            List<Reward> rewards = new List<Reward>();
            // TryGetValue sets rewards to null when the level has no entry, so the new list is
            // replaced and callers get null.
            this.mLevelUpRewardTable.Rewards.TryGetValue(level, out rewards);

            return rewards;
        }

        public long GetSoftCurrencyReward(int level)
        {
            List<Reward> rewards;
            this.mLevelUpRewardTable.Rewards.TryGetValue(level, out rewards);

            // Returns the first positive SoftCurrency amount. A level with no entry or no match
            // gives 0. GetHardCurrencyReward works the same way for HardCurrency.
            for (int i = 0; rewards != null && i < rewards.Count; i++)
            {
                if (rewards[i].StoreID != string.Empty && rewards[i].Amount > 0 && rewards[i].StoreID == "SoftCurrency")
                {
                    return (long)rewards[i].Amount;
                }
            }
            return 0;
        }

        public long GetHardCurrencyReward(int level)
        {
            List<Reward> rewards;
            this.mLevelUpRewardTable.Rewards.TryGetValue(level, out rewards);

            for (int i = 0; rewards != null && i < rewards.Count; i++)
            {
                if (rewards[i].StoreID != string.Empty && rewards[i].Amount > 0 && rewards[i].StoreID == "HardCurrency")
                {
                    return (long)rewards[i].Amount;
                }
            }
            return 0;
        }

        // the tier reward that holds all the data about levels
        TierRewardContainer mLevelUpRewardTable = new TierRewardContainer();
        /// <summary>
        /// Stays null until SetExperienceTable is called; GetExpRequirement checks for that.
        /// </summary>
        Dictionary<int, long> mExpTable;
    }
}
