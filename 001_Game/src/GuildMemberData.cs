/*
 * Holds one guild member's name, credential, level, power, daily raid tickets, last activity time
 * and rank, with defaults for a level-1 member.
 */
using Newtonsoft.Json;

namespace Game
{
	public class GuildMemberData
	{
		/// <summary>
		/// The name is read from the JSON key "_name".
		/// </summary>
		[JsonProperty("_name")]
		public PlayerNameData PlayerName { get; set; } = new PlayerNameData();
		
		public string Credential{ get; set; } = string.Empty;

		public int Level{ get; set; } = 1;

		public int Power { get; set; }   = 0;

		public int DailyRaidTickets { get; set; }   = 0;

		public int LastActivityTimeStamp { get; set; }   = 0;
		
		public GuildRank Rank { get; set; } = GuildRank.Member;
	}
}
