/*
 * Holds an event id and its parameters, and serializes them to JSON under only the "type" and
 * "data" keys picked by the opt-in attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TrackingEvent
    {
        [JsonProperty("type")]
        public int mEventId { get; set; }

        [JsonProperty("data")]
        private Dictionary<string, object> mParameters;

        public IReadOnlyDictionary<string, object> Parameters => mParameters;

        public TrackingEvent(int eventId, Dictionary<string, object> param)
        {
            mEventId = eventId;
            // Parameters are inserted in ascending key order, so keys b and a go in as a, then b;
            // a null dictionary throws from ToList.
            var sorted = param.ToList();
            sorted.Sort((A, B) => { return A.Key.CompareTo(B.Key); });
            mParameters = sorted.ToDictionary((p) => p.Key, (p) => p.Value);
        }

        public async Task<string> Serialize()
        {
            return Newtonsoft.Json.Linq.JObject.FromObject(this).ToString();
        }
    }
}
