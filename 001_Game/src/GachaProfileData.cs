/*
 * Keeps the player's unopened gacha boxes for each gacha id as a list of gold flags. It adds and
 * consumes boxes, and converts itself to and from JSON through Newtonsoft.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Opt-in serialisation writes only mGachaData, under the name GachaData.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GachaProfileData
    {
        [JsonProperty("GachaData")]
        private Dictionary<string, List<bool>> mGachaData = new Dictionary<string, List<bool>>();

        public IReadOnlyDictionary<string, List<bool>> GachaData
        {
            get
            {
                return mGachaData;
            }
        }

        /// <summary>
        /// Takes the most recently added box. For [false, true] the count is 2, so index 1 gives a
        /// gold box and [false] remains. Returns null, removing nothing, when the id has no boxes
        /// or is not in the database.
        /// </summary>
        public GachaBox ConsumeGacha(string gachaId)
        {
            if (HasGacha(gachaId) && GameDatabase.Instance.GachaBoxes.ContainsKey(gachaId))
            {
                var gachaTier = GetNumberOfGachas(gachaId) - 1;
                var isGold = mGachaData[gachaId][gachaTier];
                mGachaData[gachaId].RemoveAt(gachaTier);

                var gachaBox = new GachaBox(gachaId, GameDatabase.Instance.GachaBoxes[gachaId], isGold);
                return gachaBox;
            }

            return null;
        }

        /// <summary>
        /// Returns -1 for an unknown id but 0 for a known id whose boxes have all been consumed.
        /// </summary>
        public int GetNumberOfGachas(string id)
        {
            if (mGachaData.ContainsKey(id))
            {
                return mGachaData[id].Count;
            }

            return -1;
        }
        public int GetTotalNumberOfGachas()
        {
            int gachaTotal = 0;
            mGachaData.ForEach(gacha => gachaTotal += gacha.Value.Count);
            return gachaTotal;
        }

        public bool HasAnyGachas()
        {
            foreach (var gachaData in mGachaData)
            {
                if (gachaData.Value.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasGacha(string id)
        {
            if (mGachaData.ContainsKey(id) && mGachaData[id].Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first box for an id creates its list; later boxes are appended, so ConsumeGacha
        /// takes them newest first.
        /// </summary>
        public void AddGacha(string id, bool isGold)
        {
            if (!mGachaData.ContainsKey(id))
            {
                mGachaData[id] = new List<bool>();
                mGachaData[id].Add(isGold);
            }
            else
            {
                mGachaData[id].Add(isGold);
            }
        }

        public JObject Serialize()
        {
            var jsonObject = JObject.FromObject(this);
            return jsonObject;
        }

        /// <summary>
        /// A null object gives an empty profile.
        /// </summary>
        public static GachaProfileData Deserialize(JObject data)
        {
            if (data == null)
            {
                return new GachaProfileData();
            }
            var gachaData = data.ToObject<GachaProfileData>();

            return gachaData;
        }
    }
}
