using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game
{
    public class LeaderboardGift
    {
        [JsonProperty("name")]
        public string StoreId = string.Empty;

        [JsonProperty("value")]
        public int Value = 0;
    }

    public class LeaderboardAward
    {
        [JsonProperty("gifts")]
        public List<LeaderboardGift> Gifts = new List<LeaderboardGift>();

        //What range of positions does this award apply to?
        //2 ints, [min, max]. Award is valid for [r] such as min <= r <= max
        [JsonProperty("rank_interval")]
        public List<int> RankInterval = new List<int>();

        /// <summary>
        /// RankInterval must hold at least two entries. Fewer throws ArgumentOutOfRangeException.
        /// Both ends are inclusive, so the interval [1, 3] matches ranks 1, 2 and 3.
        /// </summary>
        public bool IsWithinRankLimits(int yourRank)
        {
            // Make sure yourRank falls within the ranking interval range.
            if (yourRank >= RankInterval[0] &&
                yourRank <= RankInterval[1])
            {
                return true;
            }
            else
                return false;
        }
    }
}
