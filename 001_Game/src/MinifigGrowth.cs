/*
 * Serializable progress record for one minifig: level, experience, rank, gear and ability ranks,
 * saved under short JSON keys. StoreId is excluded from JSON and is what the calculator uses to
 * look up gear.
 */
using Newtonsoft.Json;

namespace Game
{
    public class MinifigGrowth
    {
        [JsonProperty("lv")]
        public int Level { get; set; } = 1;

        [JsonProperty("xp")]
        public int Experience { get; set; } = 0;

        [JsonProperty("rk")]
        public int Rank { get; set; } = 1;

        [JsonProperty("gr")]
        public MinifigGear Gear { get; set; } = new MinifigGear();

        [JsonProperty("ar")]
        public int[] AbilityRanks { get; set; } = new int[0];

        /// <summary>
        /// StoreId. A reference to GameDatabase.Instance.MinifigPrototypeInfo
        /// </summary>
        [JsonIgnore]
        public string StoreId;

        public MinifigGrowth()
        {
        }

        /// <summary>
        /// Gear and AbilityRanks are assigned by reference, so the new growth shares the same
        /// MinifigGear and array with the source; changing gear on one changes it on both.
        /// </summary>
        public MinifigGrowth(MinifigGrowth growth)
        {
            Level = growth.Level;
            Experience = growth.Experience;
            Rank = growth.Rank;
            Gear = growth.Gear;
            AbilityRanks = growth.AbilityRanks;
            StoreId = growth.StoreId;
        }

        /*
         * Locked means Locked in the you don't have it sense.
         * Rank sets it a depleted state.
         */
        public static MinifigGrowth Locked
        {
            get
            {
                // Each access builds a new instance with Rank 0, which makes the calculator's base
                // values all zero.
                return new MinifigGrowth()
                {
                    Rank = 0
                };
            }
        }
    }
}
