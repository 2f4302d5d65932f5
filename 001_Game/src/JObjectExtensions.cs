/*
 * Read a named property of a JObject as a JObject or a JArray; a missing property yields null
 * through the null-conditional call.
 */
using Newtonsoft.Json.Linq;

namespace Game
{
    public static class JObjectExtensions
    {
        public static JObject GetJObjectValue(this JObject jObject, string propertyName) => jObject.GetValue(propertyName)?.ToObject<JObject>();
        public static JArray GetJArrayValue(this JObject jObject, string propertyName) => jObject.GetValue(propertyName)?.ToObject<JArray>();
    }
}
