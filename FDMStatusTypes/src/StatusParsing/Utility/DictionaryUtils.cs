/*
 * Adds a Reverse extension that builds a new dictionary with keys and values swapped.
 */
using System.Collections.Generic;

namespace FDMStatusTypes.StatusParsing.Utility
{
    public static class DictionaryUtils
    {
        public static Dictionary<TValue, TKey> Reverse<TKey, TValue>(this Dictionary<TKey, TValue> source)
        {
            Dictionary<TValue, TKey> dictionary = new Dictionary<TValue, TKey>();
            foreach (var pair in source)
            {
                // A repeated value keeps the first key met during enumeration instead of throwing;
                // e.g. {a→1, b→1, c→2} yields {1→a, 2→c} when a comes before b.
                if (!dictionary.ContainsKey(pair.Value))
                {
                    dictionary.Add(pair.Value, pair.Key);
                }
            }
            return dictionary;
        }
    }
}
