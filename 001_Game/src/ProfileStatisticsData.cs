
/*
 * Keeps the running totals shown on a player's profile. Most are stored under JsonProperty keys
 * with private setters, which Json.NET can still assign on load. They change only through the
 * Increment, AddTo and CompareTo methods. TotalBattlesWon and TotalMinifigsOwned are computed on
 * each read and never saved. UpdateTotalCombinedMFPower recomputes power totals from the live
 * minifig collection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ProfileStatisticsData
	{
		[JsonProperty("TotalCombinePower")]
		public int TotalCombinedMFPower { get; private set; }

		/// <summary>
		/// Sums the arena wins and the three mission counters. For example, 3 arena, 10 normal, 2
		/// hard and 1 event gives 16.
		/// </summary>
		public int TotalBattlesWon => ArenaWins + TotalNormalMissionsCompleted + TotalHardMissionsCompleted + TotalEventMissionsCompleted;

		[JsonProperty("StrongestMFId")]
		public string StrongestMinifigId { get; private set; }

		/// <summary>
		/// Queried from the minifig manager on every read, so it reflects the current collection
		/// rather than a saved value.
		/// </summary>
		public int TotalMinifigsOwned => Game.MinifigManagerComponent.Instance.GetAllUnlockedMinifigs().Count;

		[JsonProperty("HighestArenaRankAchieved")]
		public int HighestArenaRankAchieved { get; private set; }

		[JsonProperty("ArenaWins")]
		public int ArenaWins { get; private set; }

		[JsonProperty("FlawlessArenaWins")]
		public int FlawlessArenaWins { get; private set; }

		[JsonProperty("TotalGuildContribution")]
		public int TotalGuildContribution { get; private set; }

		[JsonProperty("TotalDaysLoggedIn")]
		public int TotalDaysLoggedIn { get; private set; }

		[JsonProperty("LongestLoginStreak")]
		public int LongestLoginStreak { get; private set; }

		[JsonProperty("CurrentLogInStreak")]
		public int CurrentLogInStreak { get; private set; }

		[JsonProperty("TotalNormalMissionsCompleted")]
		public int TotalNormalMissionsCompleted { get; private set; }

		[JsonProperty("TotalHardMissionsCompleted")]
		public int TotalHardMissionsCompleted { get; private set; }

		[JsonProperty("TotalEventMissionsCompleted")]
		public int TotalEventMissionsCompleted { get; private set; }

		[JsonProperty("TotalAwesomeAbilitiesUsed")]
		public int TotalAwesomeAbilitiesUsed { get; private set; }

		[JsonProperty("TotalBlindBagsOpened")]
		public int TotalBlindBagsOpened { get; private set; }

		[JsonProperty("TotalMinifigTilesCollected")]
		public int TotalMinifigTilesCollected { get; private set; }

		[JsonProperty("TotalSetTilesCollected")]
		public int TotalSetTilesCollected { get; private set; }

		/// <summary>
		/// Calculates the total power of all unlocked minifigs and
		/// updates both the total power and strongest minifig id.
		/// </summary>
		public void UpdateTotalCombinedMFPower()
        {
            // The sum is rebuilt from zero, so repeated calls do not accumulate.
            var mfTotal = 0;

            var unlockedMinifigs = Game.MinifigManagerComponent.Instance.GetAllUnlockedMinifigs();
            Tuple<string, int> maxMFStats = null;
            foreach (var minifig in unlockedMinifigs.Values)
            {
                var powerCalc = Game.GameDatabase.Instance.GetMinifigAttributesCalculator(minifig.StoreId);
                var minifigPower = powerCalc.GetPowerLevel(minifig.Growth);

                // The strict less-than keeps the first minifig found on a tie. For example, powers
                // 5, 9, 9 give a total of 23, and the id is the first 9's.
                if (maxMFStats == null || maxMFStats.Item2 < minifigPower)
                {
                    maxMFStats = new Tuple<string, int>(minifig.StoreId, minifigPower);
                }

				mfTotal += minifigPower;
            }

            TotalCombinedMFPower = mfTotal;
            // With no unlocked minifigs, the total becomes 0 and the strongest id becomes null.
            StrongestMinifigId = maxMFStats?.Item1;
        }

		public void CompareToHighestArenaRank(int currentRank)
		{
			// Only ever raises the record; lower or equal ranks leave it unchanged.
			if (currentRank > HighestArenaRankAchieved)
				HighestArenaRankAchieved = currentRank;
		}

		public void IncrementArenaBattlesWon()
		{ ArenaWins++; }

		public void IncrementNormalBattlesWon()
		{ TotalNormalMissionsCompleted++; }

		public void IncrementHardBattlesWon()
		{ TotalHardMissionsCompleted++; }

		public void IncrementEventBattlesWon()
		{ TotalEventMissionsCompleted++; }

		public void IncrementFlawlessArenaWins()
		{ FlawlessArenaWins++; }

		/// <summary>
		/// No range check is made, so a negative contribution lowers the total.
		/// </summary>
		public void AddToGuildContribution(int contribution)
		{ TotalGuildContribution += contribution; }

		public void IncrementDaysLoggedIn()
		{ TotalDaysLoggedIn++; }

		public void IncrementAwesomeAbilitiesUsed()
		{ TotalAwesomeAbilitiesUsed++; }

		public void IncrementBlindBagsOpened()
		{ TotalBlindBagsOpened++; }

		public void AddToTotalMinifigTilesCollected(int collected)
		{ TotalMinifigTilesCollected += collected; }

		public void AddToTotalSetTilesCollected(int collected)
		{ TotalSetTilesCollected += collected; }

		public void CompareToLongestLoginStreak(int currentStreak)
		{
			if (currentStreak > LongestLoginStreak)
				LongestLoginStreak = currentStreak;
		}

		public void IncrementCurrentLogInStreak()
		{
			// Also pushes the new count into the longest-streak record. For example, current 4 and
			// longest 4 become 5 and 5.
			var newStreakCount = CurrentLogInStreak + 1;
			CurrentLogInStreak = newStreakCount;
			CompareToLongestLoginStreak(newStreakCount);
		}

		/// <summary>
		/// Only the current streak is cleared; LongestLoginStreak keeps its record.
		/// </summary>
		public void ResetCurrentLogInStreak()
		{ CurrentLogInStreak = 0; }

		/// <summary>
		/// Serializes the profile statistics to be saved on disk
		/// </summary>
		public JObject Serialize()
		{
			return  JObject.FromObject(this);
		}

		public static ProfileStatisticsData Deserialize(JObject data)
		{
			// A missing object yields all counters at 0 and a null strongest id.
			if (data == null)
			{
				return new ProfileStatisticsData();
			}

			var profileStats = data.ToObject<ProfileStatisticsData>();
			return profileStats;
		}
	}
}
