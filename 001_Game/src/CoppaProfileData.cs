using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Both counters keep the lowercase JSON names shown; changing a name loses the saved values.
    /// </summary>
    public class CoppaProfileData
    {
        /// <summary>
        /// A log stat of the amount of times a players store has been refreshed this day
        /// </summary>
        [JsonProperty("storeTimesRefreshed")]
        public int StoreTimesRefreshed { get; set; }

        /// <summary>
        /// A log stat of the amount of times a players energy has been refreshed this day
        /// </summary>
        [JsonProperty("energyTimesRefreshed")]
        public int EnergyTimesRefreshed { get; set; }

        public JObject Serialize()
        {
            return JObject.FromObject(this);
        }

        public static CoppaProfileData Deserialize(JObject data)
        {
            if (data == null)
            {
                return new CoppaProfileData();
            }

            // Fields missing from the JSON are left at zero.
            return data.ToObject<CoppaProfileData>();

        }
    }
}
