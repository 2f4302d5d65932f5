/*
 * Holds login streak state: a day-to-reward map, the current streak count, a streak group ID, a
 * repeat flag and a level range. ParseDailyStreak builds it from a JSON object with the keys
 * streakId, repeatable, minLevel, maxLevel and rewards. It carries the current streak count over
 * from the player profile's existing streak data. Serialize and Deserialize round-trip through
 * JObject, and ResetLoginStreak restarts the count.
 */
using Game;
using System.Collections.Generic;
using Common;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// The Daily report that the 7 days streak gives the player
    /// </summary>
    public class DailyStreakData
    {
        public Dictionary<int, DailyLoginItem> StreakWeek = new Dictionary<int, DailyLoginItem>();
        public int CurrLoginStreak;
        public int CurrStreakGroup;
        public bool IsRepeatable;
        public int MinLevel;
        public int MaxLevel;

        [Newtonsoft.Json.JsonConstructor]
        public DailyStreakData()
        {
            // Defaults for a new or missing record: no streak, group 0, not repeatable, levels 1
            // to 100.
            CurrLoginStreak = 0;
            CurrStreakGroup = 0;
            IsRepeatable = false;
            MinLevel = 1;
            MaxLevel = 100;
        }

        public DailyStreakData(Newtonsoft.Json.Linq.JObject data)
        {
            // Deserializes through the JsonConstructor and copies each field onto this instance.
            DailyStreakData copyData = data.ToObject<DailyStreakData>();
            StreakWeek = copyData.StreakWeek;
            CurrLoginStreak = copyData.CurrLoginStreak;
            CurrStreakGroup = copyData.CurrStreakGroup;
            IsRepeatable = copyData.IsRepeatable;
            MinLevel = copyData.MinLevel;
            MaxLevel = copyData.MaxLevel;
        }

        public static DailyStreakData ParseDailyStreak(Newtonsoft.Json.Linq.JObject data)
        {
            DailyStreakData finalData = new DailyStreakData();

            bool hasKey1 = data.TryGetValue("streakId", out var streakId);
            bool hasKey2 = data.TryGetValue("repeatable", out var repeatable);
            bool hasKey3 = data.TryGetValue("minLevel", out var minLevel);
            bool hasKey4 = data.TryGetValue("maxLevel", out var maxLevel);
            bool hasKey5 = data.TryGetValue("rewards", out var rewards);

            // The assert only reports a problem. The check below still guards, so a missing key
            // returns the constructor defaults with an empty StreakWeek.
            LogUtils.Assert(hasKey1 && hasKey2 && hasKey3 && hasKey4 && hasKey5,
                "Parameter missing from daily streak json");

            if (hasKey1 && hasKey2 && hasKey3 && hasKey4 && hasKey5)
            {
                finalData.CurrStreakGroup = int.Parse(streakId.ToString());
                finalData.IsRepeatable = repeatable.ToObject<bool>();
                finalData.MinLevel = int.Parse(minLevel.ToString());
                finalData.MaxLevel = int.Parse(maxLevel.ToString());
                // Keeps the existing streak count so reparsing does not reset progress;
                // PlayerProfile.Instance and its DailyStreakData must already exist at this point.
                finalData.CurrLoginStreak = PlayerProfile.Instance.DailyStreakData.CurrLoginStreak;

                foreach (JToken item in rewards)
                {
                    // Each reward needs itemId, amount and day; an entry missing any of them is
                    // skipped after the assert.
                    JObject itemObject = item.ToObject<JObject>();
                    bool hasItemId = itemObject.TryGetValue("itemId", out var itemId);
                    bool hasAmount = itemObject.TryGetValue("amount", out var amount);
                    bool hasDay = itemObject.TryGetValue("day", out var day);

                    LogUtils.Assert(hasItemId && hasAmount && hasDay,
                        "Parameter missing from daily streak json in rewards");

                    if (hasItemId && hasAmount && hasDay)
                    {
                        DailyLoginItem newEntry = new DailyLoginItem();
                        newEntry.ItemId = itemId.ToString();
                        newEntry.Amount = int.Parse(amount.ToString());
                        newEntry.IsClaimed = false;

                        int dayAssignment = int.Parse(day.ToString());
                        // Add throws ArgumentException on a repeated day number, such as two
                        // rewards that both have day 3.
                        finalData.StreakWeek.Add(dayAssignment, newEntry);
                    }
                }
            }

            return finalData;
        }

        // Serialization --------------------------------------------------------------------------------

        /// <summary>
        /// For DailyStreakData
        /// </summary>
        public Newtonsoft.Json.Linq.JObject Serialize()
        {
            return Newtonsoft.Json.Linq.JObject.FromObject(this);
        }

        public static DailyStreakData Deserialize(Newtonsoft.Json.Linq.JObject data)
        {
            // A null JObject yields the constructor defaults.
            return data != null ? new DailyStreakData(data) : new DailyStreakData();
        }

        public void ResetLoginStreak()
        {
            // Resets to 1, not to the constructor's 0.
            CurrLoginStreak = 1;
        }
    }
}
