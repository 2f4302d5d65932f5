/*
 * Models one side of an account linking conflict as read from JSON, and derives display values
 * from it: a formatted player name, a level from experience, and the social network types found
 * among its credentials. Deserialize is the entry point, and the derived properties are marked
 * JsonIgnore so they are computed on each read rather than serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lannelia;
using SNS = lannelia.SocialSystem.SNS;

namespace Game
{
    public class SNSConflictProfileData
    {
        [JsonProperty("namePrefixId")]
        public string NamePrefixId { set; get; }
        [JsonProperty("nameRootId")]
        public string NameRootId { set; get; }
        [JsonProperty("nameSuffixId")]
        public string NameSuffixId { set; get; }
        [JsonProperty("experience")]
        public ulong Experience { set; get; }
        [JsonProperty("unlockedMinifigsCount")]
        public ulong UnlockedMinifigsCount { set; get; }
        [JsonProperty("unlockedSetsCount")]
        public ulong UnlockedSetsCount { set; get; }
        [JsonProperty("softCurrencyCount")]
        public long SoftCurrencyCount { set; get; }
        [JsonProperty("hardCurrencyCount")]
        public long HardCurrencyCount { set; get; }
        [JsonProperty("awesomenessCount")]
        public long AwesomenessCount { set; get; }
        [JsonProperty("credentials")]
        public string[] Credentials { set; get; }

        /// <summary>
        /// Built anew on every access from the three name id properties.
        /// </summary>
        [JsonIgnore]
        private PlayerNameData PlayerNameData => new PlayerNameData {PrefixId = NamePrefixId, RootId = NameRootId, SuffixId = NameSuffixId};
        [JsonIgnore]
        public string FormattedName => PlayerNameData.GetFormattedName();
        /// <summary>
        /// Returns -1 when no game database instance exists, instead of computing a level.
        /// </summary>
        [JsonIgnore]
        public int Level => (GameDatabase.Instance == null) ? -1 : LevelInfo.CalculateLevel(GameDatabase.Instance, (long) Experience);
        /// <summary>
        /// Takes the text before the first colon of each credential, so "gamecenter:42" yields
        /// GameCenter; prefixes the converter does not recognise are dropped.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<SNS> SNSTypes => Credentials.Select(c => SNSStringConverter.FromString(c.Split(':').First())).Where(s => s.HasValue).Select(s => s.Value);

        public static SNSConflictProfileData Deserialize(JObject root)
        {
            try
            {
                SNSConflictProfileData res = root.ToObject<SNSConflictProfileData>();
                return res;
            }
            catch (JsonException exception)
            {
                // On a JsonException the error is logged and null is returned, so callers must
                // check for null.
                LogUtils.Error("Error occurred during json deserialization " + exception.Message);
            }

            return null;
        }
    }
}
