// Stand-in for the engine's safe JSON readers (Ixtarex.Util): the value under a key of an object, or the fallback when the key is missing or the value does not convert.
using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
	public static class JsonExtensions
	{
		public static string SafeGetString(this JToken token, string key, string fallback = null) => SafeGet(token, key, fallback);

		public static int SafeGetInt(this JToken token, string key, int fallback = 0) => SafeGet(token, key, fallback);

		public static bool SafeGetBool(this JToken token, string key, bool fallback = false) => SafeGet(token, key, fallback);

		static T SafeGet<T>(JToken token, string key, T fallback)
		{
			JToken value = (token as JObject)?[key];
			if (value == null || value.Type == JTokenType.Null)
				return fallback;
			try { return value.ToObject<T>(); }
			catch (Exception) { return fallback; }
		}
	}
}
