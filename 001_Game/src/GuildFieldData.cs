using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	//This is the data for each user. Match column name to json names
	public class GuildFieldData
	{
		/// <summary>
		/// JSON names must match the server field names exactly, or the defaults stay in place.
		/// </summary>
		[JsonProperty("_name")]
		public PlayerNameData Name { get; set; } = new PlayerNameData();

		[JsonProperty("level")]
		public int Level { get; set; } = 0;
		
		[JsonProperty("raid_tickets")]
		public int    RaidTickets { get; set; } =   0;

		[JsonProperty("power")]
		public int    Power { get; set; } =   0;
		
		[JsonProperty("last_activity")]
		public long LastActivity { get; set; } = 0;

		/// <summary>
		/// Null input returns an instance with defaults rather than null.
		/// </summary>
		public static GuildFieldData Deserialize(JObject jsonData)
		{
			return jsonData?.ToObject<GuildFieldData>() ?? new GuildFieldData();
		}
	}
	
}
