using System;
using System.Collections.Generic;
using System.Linq;

namespace Telnedex.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// The element with the largest key; the first one on a tie. Throws on an empty sequence.
        /// </summary>
        public static T GetMax<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector) where TKey : IComparable<TKey>
        {
            return source.Aggregate((best, next) => selector(next).CompareTo(selector(best)) > 0 ? next : best);
        }

        /// <summary>
        /// Little-endian bytes of each value in turn.
        /// </summary>
        public static byte[] ToByteArray(this short[] values)
        {
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }

        public static int GetArrayHashCode(this byte[] bytes)
        {
            return bytes.Aggregate(17, (hash, b) => unchecked(hash * 31 + b));
        }
    }
}
