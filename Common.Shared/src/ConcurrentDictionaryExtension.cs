using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Common.Shared
{
    /// <summary>
    /// Concurrent dictionary extension
    /// </summary>
    /// <typeparam name="TKey">dictionary key</typeparam>
    /// <typeparam name="TValue">dictionary value</typeparam>
    public class ConcurrentDictionaryExtension<TKey, TValue> : ConcurrentDictionary<TKey, TValue>
    {
        /// <summary>
        /// Dictionary Keys
        /// </summary>
        public new IEnumerable<TKey> Keys => base.Keys;

        /// <summary>
        /// Dictionary Values
        /// </summary>
        public new IEnumerable<TValue> Values => base.Values;
    }
}
