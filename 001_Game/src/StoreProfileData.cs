/*
 * Persists per-store state, keyed by StoreType, along with an energy refresh counter. Deserialize
 * turns a null object into an empty profile.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class StoreProfileData
	{
		/// <summary>
		/// The private setter is still filled on load, because the property carries JsonProperty.
		/// </summary>
		[JsonProperty("stores")]
		public Dictionary<StoreType, StoreData> Stores { get; private set; } = new Dictionary<StoreType, StoreData>();

		[JsonProperty("re")]
		public int TimesRefreshedEnergy { get; set; } = 0;

		[JsonConstructor]
		public StoreProfileData() {}

		public JObject Serialize()
		{
			return JObject.FromObject(this);
		}

		public static StoreProfileData Deserialize(JObject data)
		{
			return data?.ToObject<StoreProfileData>() ?? new StoreProfileData();
		}

		/// <summary>
		/// Each entry keeps a generated level, seed, visited flag and the ids bought there.
		/// </summary>
		public class StoreData
		{
			[JsonProperty("gl")]
			public uint GeneratedLevel;

			[JsonProperty("ss")]
			public int StoreSeed;

			[JsonProperty("sv")]
			public bool Visited;

			[JsonProperty("pi")]
			public List<string> PurchasedItems = new List<string>();

			[JsonConstructor]
			public StoreData() {}
		}
	}
}
