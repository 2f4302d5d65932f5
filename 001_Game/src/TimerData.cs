/*
 * Keeps a timer start time in UTC for JSON and converts it to and from local time through the
 * StartTime property.
 */
using System;
using Newtonsoft.Json;
using Common;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class TimerData
    {
        #region Properties
        [JsonProperty("StartTime")]
        private DateTime mStartTime;
        public DateTime StartTime
        {
            get { return mStartTime.ToLocalTime(); }
            set { mStartTime = value.ToUniversalTime(); }
        }
        #endregion
    }
}
