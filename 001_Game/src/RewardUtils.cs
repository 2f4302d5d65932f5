/*
 * Deposits rewards into the player's profile and reports them to tracking. Before depositing,
 * every path rejects a null or empty list and checks that the server, inventory, action-phase and
 * tracking managers exist. The battle, gacha and plain reward overloads convert their input to
 * RewardInfo and funnel into the same path. DepositToInventory sends profile XP to pending
 * experience, puts every other key into inventory and builds one income event. The loot variant
 * also sends a match-simulated event built from the battle path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;

using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components.UI;

namespace Game
{
    public static class RewardUtils
    {
        //Overload for battle rewards because BattleRewards isn't a struct
        public static bool TryGiveRewards(BattleRewards rewards, TRACKING_INCOME_SOURCE source)
        {
            // A null BattleRewards becomes an empty list, which the main overload rejects with
            // false. Criteria is passed as 0.
            var reward_list = rewards?.GetRewards() ?? new List<RewardInfo>();
            if (RewardUtils.TryGiveRewards(reward_list, source, 0))
            {
                return true;
            }

            return false;
        }


        public static bool TryGiveRewards(List<global::GachaReward> rewards, TRACKING_INCOME_SOURCE source, TRACKING_ITEM_NAME criteria)
        {
            var rewardInfos = new List<RewardInfo>();
            // Each reward is converted with ToInfo, keeping list order, before the shared
            // validation runs.
            foreach (var r in rewards) rewardInfos.Add(r.ToInfo());
            return TryGiveRewards(rewardInfos, source, criteria);
        }

        public static bool TryGiveRewards(List<Reward> rewards, TRACKING_INCOME_SOURCE source, TRACKING_ITEM_NAME criteria = default)
        {
            var rewardInfos = new List<RewardInfo>();
            foreach (var r in rewards) rewardInfos.Add(r.ToInfo());
            return TryGiveRewards(rewardInfos, source, criteria);
        }


        /// <summary>
        /// Deposits the rewards into the player's inventory.
        /// </summary>
        public static bool TryGiveRewards(List<RewardInfo> rewards, TRACKING_INCOME_SOURCE source, TRACKING_ITEM_NAME criteria, int incomeStep = 0)
        {
            // An empty or null list is not an error: it logs at info level and returns false
            // without touching the profile.
            if (rewards == null || rewards.Count == 0)
            {
                LogUtils.Info("Empty or null rewards list passed. Ignoring as this might be on purpose.");
                return false; //Fail to give rewards as it's possible that we want to do this on purpose
            }

            // IsReady logs which dependency is missing. Nothing is deposited unless all of them
            // exist.
            if (!RewardUtils.IsReady())
            {
                return false;
            }

            DepositToInventory(rewards, source, criteria, incomeStep);
            return true;
        }

        public static bool TryGiveResourceFinderRewards(Campaign campaign, ResourceLocationType location, string targetItemId, int energyCost, List<RewardInfo> rewards, TRACKING_INCOME_SOURCE source)
        {
            if (rewards == null || rewards.Count == 0)
            {
                LogUtils.Info("Empty or null rewards list passed. Ignoring as this might be on purpose.");
                return false; //Fail to give rewards as it's possible that we want to do this on purpose
            }

            if (campaign == null)
            {
                LogUtils.Info("Campaign is null.");
                return false;
            }

            if (!RewardUtils.IsReady())
            {
                return false;
            }

            // The resource-find event goes out before the deposit. The target item id, mapped to
            // its internal id, is reused as the income event's criteria.
            TrackingEventHelper.CreateFindResourceEvent(location, TRACKING_SCREEN.TRACKING_SCREEN_MAP, targetItemId);

            DepositToInventory(rewards, source, (TRACKING_ITEM_NAME)TrackingEventHelper.GetInternalItemID(targetItemId), 0);
            return true;
        }

        public static bool TryGiveLootRewards(Campaign campaign, BattleData data, int energyCost, List<RewardInfo> rewards, TRACKING_INCOME_SOURCE source)
        {
            if (rewards == null || rewards.Count == 0)
            {
                LogUtils.Info("Empty or null rewards list passed. Ignoring as this might be on purpose.");
                return false; //Fail to give rewards as it's possible that we want to do this on purpose
            }

            if (campaign == null)
            {
                LogUtils.Info("Campaign is null.");
                return false;
            }

            if (data == null)
            {
                LogUtils.Info("BattleData is null.");
                return false;
            }

            if (!RewardUtils.IsReady())
            {
                return false;
            }

            // Loot income carries no criteria or income step.
            DepositToInventory(rewards, source, 0, 0);

            CampaignProfileData campaignData = PlayerProfile.Instance.CampaignProfileData;
            ChapterCompletionData chapterData = campaignData.GetChapterCompletionData(campaign.CampaignId, data.ChapterIndex);

            // Stays 1 when there is no completion record for this chapter or path. Otherwise the
            // node's daily completion count is reported.
            int matchPlayed = 1;

            if (chapterData != null)
            {
                var campaignNodeData = chapterData.CompletedBattleData.ContainsKey(data.Path) ? chapterData.CompletedBattleData[data.Path] : null;

                if(campaignNodeData != null)
                {
                    matchPlayed = campaignNodeData.DailyCompletions;
                }
            }

            int stageID = 0;
            // Drops the last three characters of the path and parses the final remaining character
            // as the stage id. For example, "x_7abc" becomes "x_7", giving 7. A non-digit there
            // leaves stageID at 0.
            var str = data.Path.Remove(data.Path.Length - 3);
            int.TryParse(str.Last().ToString(), out stageID);

            // A path containing "_H_" sets the final flag of the event.
            TrackingEventHelper.CreateMatchSimmed(campaign, data.ChapterIndex, stageID, matchPlayed, data.Path.Contains("_H_"));

            return true;
        }

        #region Helpers

        /// <summary>
        /// Checks each singleton in turn and returns false at the first one that is missing.
        /// </summary>
        private static bool IsReady()
        {
            if (TorNetServerManager.Instance == null)
            {
                LogUtils.Error("TorNetServerManager is null.");
                return false;
            }

            if (PlayerProfile.Instance?.InventoryData == null)
            {
                LogUtils.Error("InventoryData is null.");
                return false;
            }

            if (ActionPhaseDataManager.Instance == null)
            {
                LogUtils.Error("ActionPhaseDataManager is null.");
                return false;
            }

            if (LegoTrackingManager.Instance == null)
            {
                LogUtils.Error("LegoTrackingManager is null.");
                return false;
            }

            return true;
        }

        private static void DepositToInventory(List<RewardInfo> rewards, TRACKING_INCOME_SOURCE source, TRACKING_ITEM_NAME critera, int incomeStep)
        {
            var playerProfile = PlayerProfile.Instance;
            var inventory = playerProfile?.InventoryData;
            var actionManager = ActionPhaseDataManager.Instance;

            Dictionary<string, int> itemRewardsMap = new Dictionary<string, int>();
            Dictionary<string, int> currencyMap = new Dictionary<string, int>();

            int totalHardCurrency = 0;
            int totalXPEarned = 0;
            //Deposit rewards into inventory
            foreach (var reward in rewards)
            {
                // The ProfileXP key never goes into inventory; its amount is added as pending
                // experience and summed for tracking.
                if (reward.Key == "ProfileXP")
                {
                    totalXPEarned += (int)reward.ActualAmount;
                    playerProfile.ProfileFieldsData.AddPendingValue(ProfileFieldType.Experience, reward.ActualAmount);
                }
                else
                {
                    //both Currrency and Resources are stored in the inventory data
                    inventory.AddItem(reward.Key, reward.ActualAmount);

                    // Keys that are not StoreCurrency names count as items. Among currency names,
                    // HardCurrency and PaidHardCurrency are summed into one total, and other
                    // currencies are kept per key.
                    if (!Enum.GetNames(typeof(StoreCurrency)).Cast<String>().ToList().Contains(reward.Key))
                    {
                        if (!itemRewardsMap.ContainsKey(reward.Key)) itemRewardsMap.Add(reward.Key, 0);
                        // Amounts are cast to int and accumulated per key, so two rewards of 10
                        // and 5 for the same item report 15.
                        itemRewardsMap[reward.Key] += (int)reward.ActualAmount;
                    }
                    else
                    {                        
                        if(reward.Key == "HardCurrency" || reward.Key == "PaidHardCurrency")
                            totalHardCurrency += (int)reward.ActualAmount;
                        else
                        {
                            if (!currencyMap.ContainsKey(reward.Key)) currencyMap.Add(reward.Key, 0);
                            currencyMap[reward.Key] += (int)reward.ActualAmount;
                        }
                    }
                }
            }

            // One income event covers the whole list, with hard currency as a single total and
            // items and other currencies as per-key maps.
            TrackingEventHelper.CreateInventoryIncomeEvent(source, critera,
                                                            incomeStep, totalHardCurrency, itemRewardsMap, currencyMap, totalXPEarned);
        }
        #endregion
    }
}
