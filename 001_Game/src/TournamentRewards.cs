/*
 * Turns a JSON array of award entries into Award objects with Json.NET. Each award holds a list of
 * gifts and two integer bounds. Gift reads its store id from "name" and its amount from "value";
 * Award fields bind by their own names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Game
{
    public class TournamentRewards
    {
        public class Gift
        {
            [JsonProperty("name")]
            public string StoreId = "";
            [JsonProperty("value")]
            public int Amount = 0;

            public Gift() { }
            public Gift(string storeId, int amount) { StoreId = storeId; Amount = amount; }
        };

        public class Award
        {
            public List<Gift> Gifts = new List<Gift>();
            /// <summary>
            /// Filled from JSON as given; nothing here checks that LowerBound is not above
            /// UpperBound.
            /// </summary>
            public int LowerBound = 0;
            public int UpperBound = 0;
        };

        public List<Award> Awards = new List<Award>();

        public static TournamentRewards Deserialize(JArray awardArray)
        {
            TournamentRewards rewards = new TournamentRewards();
            // The list from ToObject replaces the default empty list, and an empty array yields no
            // awards.
            rewards.Awards = awardArray.ToObject<List<Award>>();
            return rewards;
        }
    };
}
