/*
 * Describes an opponent for a PvP fight: team, name, guild look and rank. It carries no OptIn
 * attribute, so Json.NET writes every public property. Those without JsonProperty use their own
 * names, and FullGuildIconPath is written but never read back.
 */
using System.Collections.Generic;
using Ixtarex.Templates;
using Newtonsoft.Json;
using UserInterface;

namespace Game
{
	public sealed class PvpOpponentData
	{
		[JsonProperty("Team")]
		public List<MinifigData> PvpBattleTeam { get; set; } = new List<MinifigData> ();

		/// <summary>
		/// "_name" holds the player's name, while "name" below holds the guild name.
		/// </summary>
		[JsonProperty("_name")]
		public PlayerNameData Name { get; set; } = new PlayerNameData ();

        [JsonProperty("credential")]
        public string Credential { get; set; } = string.Empty;
        
		[JsonProperty("fed_id")]
        public string FedId { get; set; } = string.Empty;

        public int LeaderboardRank { get; set; } = 0;
        public string SelectedSet { get; set; } = string.Empty;
        public int SetRank { get; set; } = 0;

        [JsonProperty("name")]
        public string GuildName { get; set; } = string.Empty;

        [JsonProperty("IconId")]
        public string GuildIconId { get; set; } = string.Empty;

        [JsonProperty("IconBackerColor")]
        public uint GuildIconBackerColour { get; set; } = 0;

        [JsonProperty("IconBorderColor")]
        public uint GuildIconBorderColour { get; set; } = 0;

        [JsonProperty("IsLocked")]
        public bool IsLocked { get; set; } = false;

        /// <summary>
        /// Computed from GuildIconId on each read.
        /// </summary>
        public string FullGuildIconPath => UIUtils.GuildIconPath(GuildIconId);

		/// <summary>
		/// Assigns the storeID to MinifigGrowthData.StoreId
		/// This is a temporary fix for ongoing NullRef checks
		/// in MinifigAttributesCalculator.
		/// </summary>
		public void AssignStoreIdToGrowthHack()
		{
			foreach(var minifig in PvpBattleTeam)
			{
				// Every team member needs a non-null Growth here, or the loop throws.
				minifig.Growth.StoreId = minifig.StoreId;
			}
		}
	}
}
