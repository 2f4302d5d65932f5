/*
 * Holds a minifig's store id, growth data, profile type and spawn location; only "id" and "gr"
 * take part in JSON because membership is opt-in. The nested converter reads JSON by building the
 * object from "id", then populating the remaining members, then copying the store id into the
 * growth data. Tags and hidden tags are loaded lazily from the game database and cached per
 * instance.
 */
using Common;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Game
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class MinifigData
    {
        public class MinifigDataConverter : JsonConverter
        {
            protected MinifigData Create(System.Type objectType, JObject jObject)
            {
                // A missing "id" fails the assertion and still returns null, so ReadJson returns
                // null without populating anything.
                LogUtils.Assert(jObject["id"] != null, "id cannot be null!");
                if (jObject["id"] != null)
                {
                    return new MinifigData(jObject["id"].ToString());
                }
                return null;
            }

            public override bool CanConvert(System.Type objectType)
            {
                return typeof(MinifigData).IsAssignableFrom(objectType);
            }

            /// <summary>
            /// With CanWrite false, Json.NET writes MinifigData with its default serializer instead
            /// of calling WriteJson.
            /// </summary>
            public override bool CanWrite { get { return false; } }
            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                JObject jObject = JObject.Load(reader);
                MinifigData profile = Create(objectType, jObject);
                if (profile != null)
                {
                    serializer.Populate(jObject.CreateReader(), profile);
                    // Populate may replace Growth with the object read from "gr", which would lose
                    // the id set by the constructor, so it is copied again.
                    profile.Growth.StoreId = profile.StoreId;
                }
                return profile;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {

                serializer.Serialize(writer, value);
            }
        }
        [JsonProperty("id")]
        public string StoreId
        {
            set;
            get;
        }
        [JsonProperty("gr")]
        public MinifigGrowth Growth
        {
            set;
            get;
        } = new MinifigGrowth()
        {
            Level = 1,
            Experience = 0,
            Rank = 1
        };
        /// <summary>
        /// Null until first requested; the getters fill them from the database.
        /// </summary>
        private List<string> Tags;
        private List<string> HiddenTags;
        public MinifigProfileType ProfileType
        {
            set;
            get;
        } = MinifigProfileType.None;

        public NodeSpawnLocation SpawnLocation { get; set; } = NodeSpawnLocation.FirstAvailable;

        [JsonConstructor]
        public MinifigData(string storeId)
        {
            StoreId = storeId;
            Growth.StoreId = StoreId;
        }

        /// <summary>
        /// The tag lists are shared by reference with other, not copied; a null other leaves every
        /// default with StoreId null.
        /// </summary>
        public MinifigData(MinifigData other)
        {
            if (other != null)
            {
                StoreId = other.StoreId;
                Growth = other.Growth;
                Tags = other.Tags;
                HiddenTags = other.HiddenTags;
                ProfileType = other.ProfileType;
                SpawnLocation = other.SpawnLocation;
            }
        }

        public List<string> GetTags()
        {
            if (Tags == null)
            {
                // Tags are cached on first call from the game database; an unknown StoreId yields
                // an empty list.
                Tags = new List<string>((IEnumerable<string>)GameDatabase.Instance.TryGetMinifigItem(StoreId)?.Tags ?? new string[0]);
            }
            return Tags;
        }

        public List<string> GetHiddenTags()
        {
            if (HiddenTags == null)
            {
                // Same caching as GetTags, read from the item's hidden tags.
                HiddenTags = new List<string>((IEnumerable<string>)GameDatabase.Instance.TryGetMinifigItem(StoreId)?.HiddenTags ?? new string[0]);
            }
            return HiddenTags;
        }

        public ThemeID GetTheme()
        {
            var item = GameDatabase.Instance.TryGetMinifigItem(StoreId);

            if (item != null)
                return item.Theme;

            // An unknown StoreId gives ThemeID.None, and the result is not cached.
            return ThemeID.None;
        }

        public bool HasTag(string tag)
        {
            // Exact, case-sensitive comparison; the first call loads and caches the tags.
            return GetTags().Contains(tag);
        }

    }
}
