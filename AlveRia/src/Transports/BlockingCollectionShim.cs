/*
 * Wraps a BlockingCollection so each queued item carries its own wait-time and backlog metrics.
 * Add wraps the item in a BlockingEntry, whose BlockingMetric starts a WaitTime timer and
 * increments a Backlog counter. Each successful take calls OnTake, which stops the timer and
 * decrements the counter at most once. With the parameterless constructor the metrics context is
 * null and no metrics are recorded. AsyncTimerContext records the time elapsed from its
 * construction to its first Close.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace AlveRia.Transports
{
    public class BlockingCollectionShim<T> : IBlockingCollection<T>
    {
        private readonly Metrics.MetricsContext _metricsCtx;
        private readonly BlockingCollection<BlockingEntry<T>> _core = new BlockingCollection<BlockingEntry<T>>();

        public BlockingCollectionShim()
        {
            _metricsCtx = null;
        }

        public BlockingCollectionShim(Metrics.MetricsContext parentMetricsCtx, string collectName)
        {
            // Metrics for this collection go into a context obtained from the parent under
            // collectName.
            _metricsCtx = parentMetricsCtx.Context(collectName);
        }

        public void CompleteAdding()
        {
            _core.CompleteAdding();
        }

        public bool IsAddingCompleted => _core.IsAddingCompleted;
        public bool IsCompleted => _core.IsCompleted;

        public void Add(T item)
        {
            var entry = new BlockingEntry<T>(item, _metricsCtx);
            _core.Add(entry);
        }

        /// <summary>
        /// Blocks until an item is available; once adding is completed and the collection is empty,
        /// BlockingCollection.Take throws InvalidOperationException.
        /// </summary>
        public T Take()
        {
            return TakeWithMetrics().Value;
        }

        public BlockingEntry<T> TakeWithMetrics()
        {
            var entry = _core.Take();
            entry.BlockingMetric.OnTake();

            return entry;
        }

        public bool TryTake(out T input)
        {
            BlockingEntry<T> entry;
            // Returns false at once when nothing is queued, leaving the default value and touching
            // no metrics.
            bool isSuccess = _core.TryTake(out entry);
            if (!isSuccess)
            {
                input = default(T);
                return false;
            }
            else
            {
                entry.BlockingMetric.OnTake();

                input = entry.Value;
                return true;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerating a BlockingCollection does not remove items, so OnTake is not called and
            // each entry's backlog count and wait timer stay open.
            foreach (var entry in _core)
            {
                yield return entry.Value;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class BlockingEntry<T>
    {
        private readonly T _value;
        public T Value => _value;

        private readonly BlockingMetric<T> _blockingMetric;
        public BlockingMetric<T> BlockingMetric => _blockingMetric;

        internal BlockingEntry(T value, Metrics.MetricsContext metricsCtx)
        {
            _value = value;
            _blockingMetric = new BlockingMetric<T>(metricsCtx);
        }
    }

    public class AsyncTimerContext
    {
        private readonly Metrics.Timer _timer;
        private readonly long _start;
        private bool _completed;

        internal AsyncTimerContext(Metrics.Timer timer)
        {
            _timer = timer;
            // The start reading is kept so Close can record the difference, in nanoseconds,
            // against the timer's end reading.
            _start = _timer.StartRecording();
        }

        public void Close()
        {
            lock (this)
            {
                // Only the first Close records a duration; later calls do nothing.
                if (!_completed)
                {
                    _timer.Record(_timer.EndRecording() - _start, Metrics.TimeUnit.Nanoseconds);
                    _completed = true;  // to remove a potential race for calling a close Task and closeAsync
                }
            }
        }
    }

    public static class MetricsTimerExtensions
    {
        public static AsyncTimerContext NewAsyncContext(this Metrics.Timer timer)
        {
            return new AsyncTimerContext(timer);
        }
    }


    public class BlockingMetric<T>
    {
        private readonly AsyncTimerContext _waitTimerContext;
        public AsyncTimerContext WaitTimerContext => _waitTimerContext;

        private readonly Metrics.Counter _backlogCounter;
        public Metrics.Counter BacklogCounter => _backlogCounter;

        /// <summary>
        /// Guards OnTake so the timer is closed and the backlog decremented at most once per entry.
        /// </summary>
        private bool _isConcluded = false;

        internal BlockingMetric(Metrics.MetricsContext metricsContext)
        {
            // With a null context both fields stay null, and OnTake checks each before use.
            if (metricsContext != null)
            {
                var waitTimer = metricsContext.Timer("WaitTime", Metrics.Unit.Requests);
                _waitTimerContext = waitTimer.NewAsyncContext();

                _backlogCounter = metricsContext.Counter("Backlog", Metrics.Unit.Requests);
                // Each new entry raises the backlog by one and OnTake lowers it again, so the
                // counter tracks entries added but not yet taken.
                _backlogCounter.Increment();
            }
        }

        public void OnTake()
        {
            lock (this)
            {
                if (!_isConcluded)
                {
                    _isConcluded = true;
                    if (_waitTimerContext != null)
                    {
                        _waitTimerContext.Close();
                    }
                    if (_backlogCounter != null)
                    {
                        _backlogCounter.Decrement();
                    }
                }
            }
        }
    }
}
