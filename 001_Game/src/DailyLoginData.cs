/*
 * Holds a daily login reward event. ParseEvent builds it from a social event's embedded template
 * JSON, reading an optional month, a goal reward ID and a calendar that maps each reward day to
 * its list of items, with every item unclaimed. DaysLoggedIn starts at 1 and selects the calendar
 * day that GetHasBeenClaimedToday inspects. Serialize and Deserialize round-trip the object
 * through a Newtonsoft JObject. DailyLoginItem is the per-reward entry, and the streak data uses
 * it as well.
 */
using Game;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// The data here was based off of the daily streak class In DailyStreakData.cs
    /// </summary>
    public class DailyLoginData
    {
        /// <summary>
        /// Being a const, this is static and Newtonsoft does not write it into Serialize output.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public const string kCategory = "sem_lego_daily_login_event";

        public uint StartTime;
        public uint EndTime;

        public string Name;
        public int DaysLoggedIn;
        public int Month;
        public string CurrEventId;
        public string GoalReward;

        /// <summary>
        /// Stored under the JSON key "Calendar"; keys are reward day numbers.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Calendar")] public Dictionary<int, List<DailyLoginItem>> RewardsCalendar = new Dictionary<int, List<DailyLoginItem>>();

        public static DailyLoginData ParseEvent(lannelia.SocialEvent ev)
        {
            DailyLoginData newData = new DailyLoginData();
            JObject tuning = Newtonsoft.Json.Linq.JObject.Parse((string)ev.InternalJson["_template"]);
            // Re-parsed into its own JObject so ContainsKey can test for the optional "_Month"
            // entry.
            JObject eventTuning = Newtonsoft.Json.Linq.JObject.Parse(tuning["event_tuning"].ToString());
            if (eventTuning.ContainsKey("_Month"))
            {
                JToken monthValue = eventTuning["_Month"]["value"];
                // The month sits under the first property's first child as "_value"; int.Parse
                // throws if it is not numeric.
                newData.Month = int.Parse(monthValue.First.First["_value"].ToString());
            }

            JToken rewardsTable = eventTuning["_Rewards"]["value"];
            JToken goalReward = eventTuning["_GoalReward"]["value"];
            string goalRewardId = goalReward.First.First["id"].ToString();
            int goalRewardValue = int.Parse(goalReward.First.First["value"].ToString());

            newData.GoalReward = goalRewardId;

            // Each rewards entry gives a day number and its item list; a repeated day replaces the
            // earlier list, because the indexer assigns rather than adds.
            foreach (JToken item in rewardsTable)
            {
                int dayValue = int.Parse(item["_RewardDay"]["value"].ToString());
                JToken rewards = item["_RewardItem"]["value"];
                var items = new List<DailyLoginItem>();

                foreach (JToken reward in rewards)
                {
                    // Each reward wraps its id/value pair one property level down, read the same
                    // way as the goal reward.
                    JToken rewardData = reward["value"].First.First;
                    string id = rewardData["id"].ToString();
                    int itemValue = int.Parse(rewardData["value"].ToString());
                    DailyLoginItem dailyItem = new DailyLoginItem(id, itemValue, false);
                    items.Add(dailyItem);
                }

                newData.RewardsCalendar[dayValue] = items;
            }

            newData.Name = ev.EventName;
            newData.StartTime = ev.StartDate;
            newData.EndTime = ev.EndDate;
            newData.CurrEventId = ev.EventID; //this is to ensure we do not accidentally fetch a different event (i.e fetch non monthly long time running event)
            // Counting starts at 1, so the first calendar lookup uses day key 1.
            newData.DaysLoggedIn = 1;

            return newData;
        }

        [Newtonsoft.Json.JsonConstructor]
        public DailyLoginData()
        {
        }

        public DailyLoginData(Newtonsoft.Json.Linq.JObject data)
        {
            // Deserializes through the parameterless JsonConstructor and then copies each field
            // onto this instance.
            DailyLoginData copyData = data.ToObject<DailyLoginData>();
            RewardsCalendar = copyData.RewardsCalendar;
            StartTime = copyData.StartTime;
            EndTime = copyData.EndTime;
            Name = copyData.Name;
            CurrEventId = copyData.CurrEventId;
            DaysLoggedIn = copyData.DaysLoggedIn;
            GoalReward = copyData.GoalReward;
            Month = copyData.Month;
        }

        /// <summary>
        /// Returns true only when the current day's list exists, is non-empty and every item is
        /// claimed. For example, with DaysLoggedIn 3 and a day-3 list holding one claimed and one
        /// unclaimed item, it returns false. A missing or empty day also returns false.
        /// </summary>
        public bool GetHasBeenClaimedToday()
        {
            List<DailyLoginItem> rewardsObject;
            RewardsCalendar.TryGetValue(DaysLoggedIn, out rewardsObject);

            //In case the day object is null, a date did not have a reward object (aka the user has claimed all rewards)
            if (rewardsObject?.Count > 0)
            {
                foreach (var reward in rewardsObject)
                {
                    if (reward.IsClaimed == false)
                        return false;
                }

                return true;
            }

            return false;
        }

        // Serialization --------------------------------------------------------------------------------

        /// <summary>
        /// For DailyLoginData
        /// </summary>
        public Newtonsoft.Json.Linq.JObject Serialize()
        {
            return Newtonsoft.Json.Linq.JObject.FromObject(this);
        }

        public static DailyLoginData Deserialize(Newtonsoft.Json.Linq.JObject data)
        {
            // A null JObject yields a default instance with DaysLoggedIn 0 and an empty calendar.
            return data != null ? new DailyLoginData(data) : new DailyLoginData();
        }
    }


    public class DailyLoginItem
    {
        public string ItemId;
        public int Amount;
        public bool IsClaimed;

        public DailyLoginItem()
        {
        }

        /// <summary>
        /// Marked as the constructor Newtonsoft uses when it deserializes calendar items.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public DailyLoginItem(string itemId, int itemAmount, bool isClaimed)
        {
            ItemId = itemId;
            Amount = itemAmount;
            IsClaimed = isClaimed;
        }
    }
}
