using System;
using System.Collections.Generic;

using Ixtarex.Engine;

using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// This data wrapper can be used to track time-limited events.
    /// Provides utility functions to manipulate and query the stored times.
    /// </summary>
    public class TimerProfileData
    {
        Dictionary<string, DateTime> mEndPoints = new Dictionary<string, DateTime>();

        /// <summary>
        /// The timezone that all dirty time points are currently stored in.
        /// </summary>
        public TimeSpan TimeZoneOffset { get; private set; }

        public JObject Serialize()
        {
            JObject savedata = new JObject();

            JObject innerData = new JObject();
            foreach (KeyValuePair<string, DateTime> pair in mEndPoints)
            {
                // End times are stored as whole Unix seconds, so any sub-second part is dropped on
                // save.
                innerData.Add(pair.Key, pair.Value.ToUnixTimeSeconds());
            }

            savedata["EndTimes"] = innerData;

            // The offset is written in whole minutes; Deserialize reads it back with
            // TimeSpan.FromMinutes.
            savedata["Offset"] = (long)TimeZoneOffset.TotalMinutes;

            return savedata;
        }

        public static TimerProfileData Deserialize(JObject data)
        {
            // Deserialize expects a save made by Serialize, which always writes both "Offset" and
            // "EndTimes".
            if (data == null) throw new ArgumentNullException();

            TimerProfileData profile = new TimerProfileData();

            // A missing "Offset" key makes GetValue return null, so reading it fails rather than
            // defaulting to zero.
            profile.TimeZoneOffset = TimeSpan.FromMinutes(data.GetValue("Offset").Value<long>());

            JObject times = data.GetJObjectValue("EndTimes");

            if (times != null)
            {
                foreach (KeyValuePair<string, JToken> node in times)
                {
                    // Loaded times are marked Utc, because FromUnixTimeSeconds yields a UTC
                    // instant. A duplicate key would make Add throw.
                    profile.mEndPoints.Add(node.Key, DateTime.SpecifyKind(DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(node.Value)).DateTime, DateTimeKind.Utc));
                }
            }

            return profile;
        }

        /// <summary>
        /// Updates <paramref name="id"/> in this object to the endpoint provided in <paramref name="timer"/>
        /// </summary>
        public void UpdateEndPoint(string id, TimeChecker timer)
        {
            DateTime? endDateTime = timer.GetEndPoint();

            SetEndPoint(id, endDateTime);
        }

        public void SetEndPoint(string id, DateTime? endPoint)
        {
            // A null end point removes the id, so a cleared timer is never serialized.
            if (endPoint == null)
            {
                mEndPoints.Remove(id);
            }
            else
            {
                mEndPoints[id] = endPoint.Value;
            }
        }

        public DateTime? RetrieveSavedEndPoint(string id)
        {
            if (mEndPoints.TryGetValue(id, out DateTime endpoint))
                return endpoint;
            return null;
        }
    }
}
