using System.Collections.Generic;

namespace ServiceCommon
{
    /// <summary>
    /// Dictionary lookups that .NET Framework 4.8 lacks.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>The value stored under key, or default(TValue) when the key is absent.</summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
