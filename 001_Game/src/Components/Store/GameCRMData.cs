using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Components.Store
{
    /// <summary>
    /// Server-side settings for the game. Missing caps or streak lists stay empty rather than null.
    /// </summary>
    public class GameCRMData
    {
        private readonly CrashlyticsCRMData mCrashlyticsData;

        /// <summary>
        /// False when the crashlytics block is missing or disabled.
        /// </summary>
        public bool Crashlytics { get => mCrashlyticsData?.Enable == true; }

        public Dictionary<string, int> CoppaRefreshCaps { get; set; } = new Dictionary<string, int>();

        public Dictionary<string, int> CampaignRefreshCaps { get; set; } = new Dictionary<string, int>();

        public List<DailyStreaksCRMData> DailyStreaks { get; set; } = new List<DailyStreaksCRMData>();

        /// <summary>
        /// The JSON constructor receives the crashlytics block as raw JSON and converts it here;
        /// null stays null.
        /// </summary>
        [JsonConstructor]
        public GameCRMData(JObject CrashlyticsParams)
        {
            mCrashlyticsData = CrashlyticsParams?.ToObject<CrashlyticsCRMData>();
        }
    }

    public class CrashlyticsCRMData
    {
        public bool Enable { get; set; }
    }

    public struct DailyStreaksCRMData
    {
        [JsonProperty("maxLevel")]
        public int MaxLevel { get; set; }

        [JsonProperty("minLevel")]
        public int MinLevel { get; set; }

        [JsonProperty("repeatable")]
        public bool Repeatable { get; set; }

        [JsonProperty("rewards")]
        public List<DailyStreaksRewardsCRMData> Rewards { get; set; }
    }

    public struct DailyStreaksRewardsCRMData
    {
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("day")]
        public int Day { get; set; }

        /// <summary>
        /// Serialized as "itemId" but holds a store id.
        /// </summary>
        [JsonProperty("itemId")]
        public string StoreId { get; set; }
    }
}
