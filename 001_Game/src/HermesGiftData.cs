/*
 * Holds a gift as two strings, a reward name and an amount, which both default to empty. Both are
 * round-tripped through a JObject under the keys "name" and "value".
 */
using System.ComponentModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Templates;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class HermesGiftData
    {
        /// <summary>
        /// Name of gift (reward ID)
        /// </summary>
        [JsonProperty("name")]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Value of gift (amount of resource)
        /// </summary>
        [JsonProperty("value")]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public string Value { get; set; } = "";

        public JObject Serialize()
        {
            return JObject.FromObject(this);
        }

        public static HermesGiftData Deserialize(JObject data)
        {
            // A key missing from data leaves that property's empty-string default in place.
            var obj = data.ToObject<HermesGiftData>();

            return obj;
        }
    }
}
