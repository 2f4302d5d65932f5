using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using System.ComponentModel;
using Ixtarex.Templates;

namespace Game
{
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class PvpProfileData
	{
		/// <summary>
		/// Store ID of the currently selected set.
		/// </summary>
		[JsonProperty("ss")]
		[TemplateIgnore(true)]
		[Browsable(false)]
		public string SelectedSet { get; set; } = string.Empty;

		/// <summary>
		/// List of currently equipped minifig store IDs.
		/// </summary>
		[JsonProperty("team")]
		[TemplateIgnore(true)]
		[Browsable(false)]
		public List<string> PvpBattleTeam { get; set; } = new List<string> ();

        /// <summary>
        /// The number of Pvp Battles that the player has played today.
        /// Used to determine how many more battles a player can do today.
        /// </summary>
		[JsonProperty("pbp")]
		[TemplateIgnore(true)]
		[Browsable(false)]
		public int PvpBattlesPlayed { get; set; } = 0;

        /// <summary>
        /// Used to determine if the player resets their daily enemies with tempos or with a soft currency/ad.
        /// </summary>
		[JsonProperty("dr")]
		[TemplateIgnore(true)]
		[Browsable(false)]
		public int PvpDailyRefreshes { get; set; } = 0;

        /// <summary>
        /// Used to determine if the player skips a cooldown with a hard currency/ad or from ever winning.
        /// </summary>
		[JsonProperty("dcs")]
		[TemplateIgnore(true)]
		[Browsable(false)]
		public int PvpDailyCooldownSkips { get; set; } = 0;

        /// <summary>
        /// Gets the total combat score of a selected team
        /// </summary>
		public int GetPvpTeamPower()
		{
			var totalPower = 0;
			foreach(var minifigId in PvpBattleTeam)
			{
				var powerCalc = Game.GameDatabase.Instance.GetMinifigAttributesCalculator(minifigId);
				// Team entries the player no longer owns are skipped and add zero power.
				if(PlayerProfile.Instance.UnlockedMinifigs.TryGetValue(minifigId, out var minifig))
				{
					totalPower += powerCalc.GetPowerLevel(minifig.Growth);
				}
			}

			return totalPower;
		}

        public PvpOpponentData GenericPvPData()
        {
            var myOffense = new PvpOpponentData
            {
                Credential = TorNetServerManager.Instance.Credential,
                GuildIconBackerColour = TorNetServerManager.Instance.MyGuildData?.IconBackerColor ?? 0,
                GuildIconBorderColour = TorNetServerManager.Instance.MyGuildData?.IconBorderColor ?? 0,
                GuildIconId = TorNetServerManager.Instance.MyGuildData?.IconId ?? string.Empty,
				GuildName = TorNetServerManager.Instance.MyGuildData?.GuildName ?? string.Empty,
                Name = PlayerProfile.Instance.ProfileFieldsData.mPlayerName,
                SelectedSet = SelectedSet,
                SetRank = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(SelectedSet)?.Rank ?? 0
            };

            foreach (var minifigId in PvpBattleTeam)
            {
                if (PlayerProfile.Instance.UnlockedMinifigs.TryGetValue(minifigId, out var minifig))
                {
                    myOffense.PvpBattleTeam.Add(minifig);
                }
            }

            // Falls back to rank 0 when the server manager is unavailable.
            myOffense.LeaderboardRank = TorNetServerManager.Instance?.MyRankForPVPFight ?? 0;

            return myOffense;
        }

		public static PvpProfileData Deserialize(JObject data)
		{
			// A missing section yields an empty team and zeroed daily counters.
			return data?.ToObject<PvpProfileData>() ?? new PvpProfileData();
		}

		public JObject Serialize()
		{
			return JObject.FromObject(this);
		}

        /// <summary>
        /// Returns the number of attacks a player has left, with a daily cap of at least 1
        /// </summary>
		public int GetBattlesRemaining()
        {
            // A missing key leaves dailyCap at 0, which the floor below lifts to 1.
            GameDatabase.Instance.DefaultNodeCaps.TryGetValue("PvPDailyCap", out int dailyCap);
            var maxDailyCap = System.Math.Max(dailyCap, 1);

            // Can go negative once battles played exceed the cap, e.g. cap 3 with 4 played gives
            // -1.
            return maxDailyCap - PvpBattlesPlayed;
        }

		/// <summary>
        /// Resets the refreshes, battles played, and cooldown skip values.
        /// </summary>
        public void ResetDailyRefreshes()
		{
			PvpDailyRefreshes = 0;
            PvpDailyCooldownSkips = 0;
            PvpBattlesPlayed = 0;
        }
    }
}
