/*
 * Abstract base for inbox messages. It maps the id, created, expiration and unread JSON fields,
 * and leaves the type, tracking source, readability and validity to subclasses.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public abstract class InboxMessageData
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("created")]
        public long Created { get; set; }

        [Newtonsoft.Json.JsonProperty("expiration")]
        public long Expiration { get; set; }

        [Newtonsoft.Json.JsonProperty("unread")]
        public bool Unread { get; set; }

        public abstract InboxMessageType Type { get; }

        public virtual string Title => "";

        public virtual string Message => "";

        /// <summary>
        /// Builds a new empty list on each call unless a subclass overrides it.
        /// </summary>
        public virtual System.Collections.Generic.List<System.Tuple<string, int>> Items => new System.Collections.Generic.List<System.Tuple<string, int>>();

        public abstract TRACKING_INCOME_SOURCE TrackingSource { get; }

        public abstract bool CanRead();

        public abstract bool IsValid();

        /// <summary>
        /// Returns default(T) when obj is null or lacks the key; otherwise it converts the token to
        /// T.
        /// </summary>
        internal T SafeConvertValue<T>(JObject obj, string key)
        {
            JToken result;
            return (obj != null && obj.TryGetValue(key, out result) ? result.ToObject<T>() : default);
        }
    }
}
