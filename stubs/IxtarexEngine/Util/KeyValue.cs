// Stand-in for the engine's pair helper (Ixtarex.Util.KeyValue): a key and value pair with the types inferred.
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public static class KeyValue
	{
		public static KeyValuePair<TKey, TValue> Create<TKey, TValue>(TKey key, TValue value) => new KeyValuePair<TKey, TValue>(key, value);
	}
}
