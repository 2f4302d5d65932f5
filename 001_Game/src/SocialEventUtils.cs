/*
 * Extension helpers that read tournament data from a social event's internal JSON. One helper
 * takes the leaderboard name from tournament.leaderboard. Another deserializes tournament.awards
 * into LeaderboardAward tiers. A third converts the Unix end timestamp to a DateTime. A reverse
 * lookup scans GameDatabase events for one whose leaderboard name matches.
 */
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public static class SocialEventUtils
    {
        public static string GetLeaderboardIdFromSocialEvent(this lannelia.SocialEvent evt)
        {
            // Whenever either nested lookup yields null, the method falls back to an empty string.
            JObject tournament = evt.InternalJson.GetJObjectValue("tournament");

            if (tournament != null)
            {
                JObject leaderboard = tournament.GetJObjectValue("leaderboard");

                if (leaderboard != null)
                {
                    string lbId = leaderboard.SafeGetString("name", string.Empty);

                    return lbId;
                }
            }

            return string.Empty;
        }

        public static List<LeaderboardAward> GetAllLeaderboardRewardTiers(this lannelia.SocialEvent evt)
        {
            List<LeaderboardAward> allTiers = new List<LeaderboardAward>();

            // The null-conditional returns null when there is no tournament, so the caller gets an
            // empty list, not an exception.
            JArray awards = evt.InternalJson.GetJObjectValue("tournament")?.GetJArrayValue("awards");

            if (awards != null)
            {
                // Deserialization maps each element through LeaderboardAward's gifts and
                // rank_interval property names.
                allTiers = awards.ToObject<List<LeaderboardAward>>();
            }

            return allTiers;
        }

        public static DateTime GetEventEndDate(this lannelia.SocialEvent evt)
        {
            return TimeUtils.UnixTimeStampToDateTime(evt.EndDate);
        }

        public static lannelia.SocialEvent GetSocialEventFromLeaderboardId(string lbId)
        {
            if (GameDatabase.Instance.EventsDataList.Count > 0)
            {
                // Find returns the first match in list order. An empty lbId matches any event that
                // has no leaderboard name.
                lannelia.SocialEvent socialEvent = GameDatabase.Instance.EventsDataList.Values.ToList().Find(evt => evt.GetLeaderboardIdFromSocialEvent() == lbId);

                if (socialEvent != null)
                {
                    return socialEvent;
                }
            }

            return null;
        }
    }
}
