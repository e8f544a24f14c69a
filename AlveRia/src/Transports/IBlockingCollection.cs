/*
 * Producer/consumer queue contract: Add feeds items, Take and TryTake remove them, CompleteAdding
 * closes input, and TakeWithMetrics also reports timings.
 */
using System.Collections.Generic;

namespace AlveRia.Transports
{
    public interface IBlockingCollection<T> : IEnumerable<T>
    {
        void CompleteAdding();
        bool IsAddingCompleted { get; }
        bool IsCompleted { get; }
        void Add(T item);
        T Take();
        BlockingEntry<T> TakeWithMetrics();
        bool TryTake(out T input);
    }
}
