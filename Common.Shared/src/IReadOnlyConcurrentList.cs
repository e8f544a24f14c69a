using System.Collections;
using System.Collections.Generic;

namespace Common.Shared
{
    /// <summary>
    /// Handlers receive the single item that was removed or added.
    /// </summary>
    public delegate void ItemRemovedEventHandler<in T>(T itemRemoved);
    public delegate void ItemAddedEventHandler<in T>(T itemAdded);

    /// <summary>
    /// Read-only view of a list that raises events when items are added or removed.
    /// </summary>
    public interface IReadOnlyConcurrentList<T> : IEnumerable<T>, IReadOnlyCollection<T>
    {
        /// <summary>
        /// The event to subscribe to when we need to listen to this list on changes.
        /// </summary>
        event ItemAddedEventHandler<T> ItemAdded;

        /// <summary>
        /// The event to subscribe to when we need to listen to this list on changes.
        /// </summary>
        event ItemRemovedEventHandler<T> ItemRemoved;

        /// <summary>
        /// Used for getting an enumerable based on the sub list.
        /// </summary>
        /// <typeparam name="TDest">The sub list type.</typeparam>
        /// <returns>A list of all elements from all entities.</returns>
		IEnumerable<TDest> OfType<TDest>() where TDest : T;

        /// <summary>
        /// Used for getting an enumerator based on the sub list.
        /// </summary>
        /// <typeparam name="TDest">The sub list type.</typeparam>
        /// <returns>An enumerator to be used in a foreach loop.</returns>
        IEnumerator<TDest> GetEnumerator<TDest>() where TDest : T;
    }
}
