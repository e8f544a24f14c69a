/*
 * Extension helpers that accept null: a null sequence becomes an empty array, a null array gives
 * index -1 from FindIndex, and GetValue returns default(V) for a missing key instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Parameters.Parameters
{
    public static class CollectionsExtensions
    {
        public static T[] ToArrayNotNull<T>(this IEnumerable<T> seq)
        {
            return seq == null ? new T[0] : seq.ToArray();
        }

        public static V GetValue<K, V>(this Dictionary<K, V> map, K key)
        {
            map.TryGetValue(key, out var val);
            return val;
        }

        public static int FindIndex<T>(this T[] seq, Predicate<T> predicate)
        {
            return seq == null ? -1 : Array.FindIndex(seq, predicate);
        }
    }
}
