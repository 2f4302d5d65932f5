using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Common;

namespace Game
{
	/// <summary>
	/// Holds the reward list for a battle and rolls the actual amounts once, on first request, then
	/// reorders and filters that list.
	/// </summary>
	public class BattleRewards : GameComponent
	{
		public System.Collections.Generic.List<RewardInfo> Rewards { get; set; } = new System.Collections.Generic.List<RewardInfo>();
		public System.Collections.Generic.List<RewardInfo> GetRewards()
		{
			// The roll happens only once per instance, so later calls return the same outcome
			// instead of rerolling.
			if (!mCalculated)
			{
				CalculateActualRewards();
			}

			// Rewards that rolled zero, or were skipped as already earned, are left out of the
			// result.
			return Rewards.Where((reward) =>
			{
				return reward.ActualAmount > 0;
			}).ToList();
		}

		private bool mCalculated = false;
		private void CalculateActualRewards()
		{
			// Set before rolling, so a failure partway through still prevents a second roll on the
			// next call.
			mCalculated = true;

			ActionPhaseDataManager adm = ActionPhaseDataManager.Instance;

			// Check for rewards from completed segments now! Previously, this function returned early
			// if `ActionPhaseDataManager.CurrentCampaign == null` (which is always true for a Not-the-Nexus Scout battle).
			ChapterCompletionData chapter = adm.CurrentCampaign != null ? PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData(adm.CurrentCampaign.CampaignId, adm.CurrentChapterIndex) : null;
			
			List<RewardInfo> tableRewards = new List<RewardInfo>();

			Ixtarex.Engine.FastRandom r = new Ixtarex.Engine.FastRandom();
			foreach (RewardInfo info in Rewards)
			{
				// Reset first so a skipped or failed roll leaves the entry at zero rather than a
				// stale amount.
				info.ActualAmount = 0;

				if (info.FirstTimeReward && (chapter != null && chapter.IsBattleComplete(adm.CurrentBattle.TemplatePath)))
				{
					continue;
				}

				// Next(0, 101) yields 0 to 100, so a DropChance of 100 always passes and 0 still
				// passes about one roll in 101.
				if (r.Next(0, 101) <= info.DropChance)
				{
					if (info.RewardDropCategory == RewardInfo.DropCategory.Table)
					{
						// For this specific reward id, grab all associated items in the reward table it may roll for.
						GameDatabase.Instance.NodeRewardTables.TryGetValue(info.Key, out var rewardTableItems);

						// Prespecified loot tables were not augmented with branched loot tables, so aggregate the weights
						var groupedNodeRewardTableItems = rewardTableItems.GroupBy(r => (float)r.Weight)
																		  .ToDictionary(r => r.Key, r => r.AsEnumerable());

						// Roll for one of these items, using the weights associated with them.
						var rolledReward = groupedNodeRewardTableItems.GetWeightedRandom();

						RewardInfo newInfo = new RewardInfo
						{
							// What item id the rolled table item represents
							Key = rolledReward.Item,

							// How much they will get from this rolled item
							ActualAmount = rolledReward.Quantity,

							// Braindead method of how much will receive, just being used for visuals here
							MinimumAmount = rolledReward.Quantity,
							MaximumAmount = rolledReward.Quantity,

							// Table rewards can never be first-time-only, so just set to false
							FirstTimeReward = false
						};

						// Add visual info
						tableRewards.Add(newInfo);
					}
					else
					{
						// The upper bound of Next is exclusive, hence the +1; Min 2, Max 5 gives 2
						// to 5 inclusive.
						info.ActualAmount = r.Next((int)info.MinimumAmount, (int)info.MaximumAmount + 1);
					}
				}
				else
				{
					LogUtils.Info("Failed drop chance check");
				}
			}

			// The lists are split on FirstTimeReward, with first-time entries kept first in the
			// final order.
			List<RewardInfo> repeatRewards = Rewards.Where(x => x.FirstTimeReward).ToList();
			List<RewardInfo> firstTimeRewards = Rewards.Where(x => !x.FirstTimeReward).ToList();
			firstTimeRewards.AddRange(tableRewards);

			foreach (var item in repeatRewards)
			{
				// A first-time reward that paid out removes every other entry with the same key,
				// including rolled table items.
				if (item.ActualAmount > 0
					&& firstTimeRewards.Exists((x) => x.Key == item.Key))
				{
					firstTimeRewards.RemoveAll(x => x.Key == item.Key);
				}
			}

			// The table entry itself stays in the list with a zero amount, so GetRewards filters
			// it out.
			Rewards = repeatRewards;
			Rewards.AddRange(firstTimeRewards);
		}

		/// <summary>
		/// Expands a table reward into one entry per possible item, each at its fixed quantity, for
		/// display.
		/// </summary>
		public System.Collections.Generic.List<RewardInfo> GetTableAsRewardsList(RewardInfo table)
		{
			List<RewardInfo> rewardTables = new List<RewardInfo>();

			if (table.RewardDropCategory == RewardInfo.DropCategory.Table)
			{
				GameDatabase.Instance.NodeRewardTables.TryGetValue(table.Key, out var rewardTableItems);
				foreach (GameDatabase.NodeRewardTableItem item in rewardTableItems)
				{
					RewardInfo newInfo = new RewardInfo
					{
						Key = item.Item,

						ActualAmount = item.Quantity,

						MinimumAmount = item.Quantity,
						MaximumAmount = item.Quantity,

						FirstTimeReward = false
					};
					rewardTables.Add(newInfo);
				}
			}
			else
			{
				// For a non-table input, an empty list is returned after the assert.
				LogUtils.Assert(false, "table passed into GetTableAsRewardsList did not have table as a RewardDropCategory type");
			}
			return rewardTables;
		}
	}
}
