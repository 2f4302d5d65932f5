/*
 * Looks up a key in a Dictionary and returns its value, or the caller's fallback when the key is
 * absent.
 */
using System.Collections.Generic;

namespace Game
{
    public static class DictionaryExtensions
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> data, TKey key, TValue def = default(TValue))
        {
            TValue value;

            return data.TryGetValue(key, out value) ? value : def;
        }
    }
}
