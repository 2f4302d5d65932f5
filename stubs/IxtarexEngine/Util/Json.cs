// Stand-in for the engine's JSON helpers (Ixtarex.Util.Json): parse text into an object or an array, and write compact text.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
	public static class Json
	{
		public static JObject LoadObject(string text) => JObject.Parse(text);

		public static JArray LoadArray(string text) => JArray.Parse(text);

		public static string ToCompactString(JToken token) => token.ToString(Formatting.None);
	}
}
