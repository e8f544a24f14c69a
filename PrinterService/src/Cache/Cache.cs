/*
 * Keeps string-keyed values that are built lazily and expire at an absolute UTC tick time, and
 * calls each built value's Cleanup when its entry leaves the cache. Each entry wraps its factory
 * in a Lazy, so a value is built at most once, on its first read. Add and AddOrGetExisting keep a
 * live entry and replace an expired one, Set always replaces, and Get and Remove drop any expired
 * entry they find. A timer sweeps out expired entries on the polling interval. Dispose also runs
 * on domain unload or on a terminating unhandled exception, and it stops the timer and clears the
 * cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Timers;

namespace PrinterService.Cache
{
    /// <summary>
    /// Entries expire by absolute UTC tick time. A timer pass removes and cleans up expired values;
    /// a later Get, Add or Set that finds them expired also removes them.
    /// </summary>
    public class Cache<T> : IDisposable where T : ICacheItem
    {
        /// <summary>
        /// Receives the exception, the entry key and the name of the operation where it was caught,
        /// such as AddOrGetExisting or OnItemRemoved.
        /// </summary>
        public delegate void CacheExceptionCallback(Exception e, string key, string message);

        /// <summary>
        /// One entry: its key, its absolute expiry in ticks, and its factory wrapped in a Lazy
        /// whose progress ExtractValue records in _state.
        /// </summary>
        private class CacheItem<T1> where T1 : ICacheItem
        {
            /// <summary>
            /// The values of _state: it starts at CREATED (the field's default 0), becomes STARTED
            /// when the factory begins and DONE when it returns or throws.
            /// </summary>
            private const int CREATED = 0;
            private const int STARTED = 1;
            private const int DONE = 2;

            private readonly string _name;
            private readonly Func<T1> _factory;

            private int _state;

            public CacheItem(string name, long expirationDate, Func<T1> valueFactory)
            {
                _name = name;
                ExpirationDate = expirationDate;
                _factory = valueFactory;
                // ExecutionAndPublication makes concurrent Value readers share one factory run. If
                // the factory throws, Lazy caches that exception and rethrows it on every later
                // Value access, which is why failed entries can be evicted.
                Lazy = new Lazy<T1>(
                   ExtractValue,
                   LazyThreadSafetyMode.ExecutionAndPublication);
            }

            public long ExpirationDate { get; }

            public Lazy<T1> Lazy { get; }

            public T1 Value => Lazy.Value;

            /// <summary>
            /// The lock covers the whole factory call, and the finally sets DONE even when the
            /// factory throws.
            /// </summary>
            private T1 ExtractValue()
            {
                lock (this)
                {
                    try
                    {
                        _state = STARTED;
                        return _factory();
                    }
                    finally
                    {
                        _state = DONE;
                    }
                }
            }

            public bool IsRunning()
            {
                lock (this)
                {
                    return _state == STARTED;
                }
            }

            /// <summary>
            /// Returns the key, which the timer sweep uses to rebuild the exact key-value pair it
            /// removes.
            /// </summary>
            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// Cleans up only a value that was already built, so removing an unread or failed entry
            /// never runs the factory. An exception from Cleanup goes to the callback with this
            /// key, or is dropped when the callback is null.
            /// </summary>
            public void Cleanup(string message, CacheExceptionCallback callback)
            {
                try
                {
                    if (Lazy.IsValueCreated)
                    {
                        Lazy.Value.Cleanup();
                    }
                }
                catch (Exception ex)
                {
                    callback?.Invoke(ex, _name, message);
                }
            }
        }

        private readonly ConcurrentDictionary<string, CacheItem<T>> _cache;
        /// <summary>
        /// When true, an entry whose factory throws inside AddOrGetExisting or Set is removed, so
        /// the next call builds a fresh value instead of rethrowing the cached exception.
        /// </summary>
        private readonly bool _evictFailedItems;
        private readonly CacheExceptionCallback _callback;
        /// <summary>
        /// It is 0 while the cache is live and 1 once Dispose has run. It is set with
        /// Interlocked.Exchange, so only the first Dispose does the work.
        /// </summary>
        private int _disposed;
        private EventHandler _onAppDomainUnload;
        private UnhandledExceptionEventHandler _onUnhandledException;
        private readonly System.Timers.Timer _timer;

        /// <summary>
        /// The domain handlers are hooked before the timer starts. The interval is clamped to at
        /// least 1 ms, so a zero or negative polling interval gives a 1 ms sweep rather than an
        /// invalid Timer interval.
        /// </summary>
        public Cache(string name, TimeSpan pollingInterval, CacheExceptionCallback callback, bool evictFailedItems = false)
        {
            Name = name;

            _cache = new ConcurrentDictionary<string, CacheItem<T>>();
            _evictFailedItems = evictFailedItems;
            _callback = callback;

            InitDisposeHandlers();

            _timer = new System.Timers.Timer();
            var timerPeriodMilliSeconds = Math.Max(pollingInterval.TotalMilliseconds, 1);
            _timer.Interval = timerPeriodMilliSeconds;
            _timer.Elapsed += OnTimerElapsed;
            _timer.Start();
        }

        public string Name { get; }

        /// <summary>
        /// Stores the new entry only when the key is absent or its entry has expired, and returns
        /// true only then; the factory is not run here. Example: an entry expiring at tick 100 is
        /// kept when now is 50 (returns false), and is replaced and cleaned up when now is 150
        /// (returns true).
        /// </summary>
        public bool Add(string key, TimeSpan timeToLive, Func<T> valueFactory)
        {
            if (IsDisposed)
            {
                return false;
            }

            var now = DateTime.UtcNow.Ticks;
            var newValue = new CacheItem<T>(
                key,
                Ticks(timeToLive),
                valueFactory
            );

            CacheItem<T> oldValue = null;

            var result = _cache.AddOrUpdate(key, newValue, (k, v) =>
            {
                if (now < v.ExpirationDate)
                {
                    return v;
                }

                oldValue = v;

                return newValue;
            });

            OnItemRemoved(oldValue, _callback);

            return (result == newValue);
        }

        /// <summary>
        /// Checks only that the key is present, so an expired entry that has not been removed yet
        /// still counts.
        /// </summary>
        public bool Contains(string key)
        {
            return (!IsDisposed) && _cache.ContainsKey(key);
        }

        /// <summary>
        /// Works like Add, then reads the stored entry's value, which runs the factory on this
        /// thread if the value has not been built. A factory failure is reported to the callback,
        /// evicted if configured, and then rethrown.
        /// </summary>
        public T AddOrGetExisting(string key, TimeSpan timeToLive, Func<T> valueFactory)
        {
            if (IsDisposed)
            {
                return default(T);
            }

            var now = DateTime.UtcNow.Ticks;
            var newValue = new CacheItem<T>(
               key,
               Ticks(timeToLive),
               valueFactory
            );

            CacheItem<T> oldValue = null;

            var stored = _cache.AddOrUpdate(key, newValue, (k, v) =>
            {
                var expirationDate = v.ExpirationDate;

                if (now < expirationDate)
                {
                    return v;
                }

                oldValue = v;

                return newValue;
            });

            OnItemRemoved(oldValue, _callback);

            try
            {
                return stored.Value;
            }
            catch (Exception e)
            {
                _callback(e, key, nameof(AddOrGetExisting));

                if (_evictFailedItems)
                {
                    RemoveItem(key, stored);
                }

                throw;
            }
        }

        /// <summary>
        /// Replaces any existing entry, live or not, and cleans up the old value. It then builds
        /// and returns the new value, handling failures the same way as AddOrGetExisting.
        /// </summary>
        public T Set(string key, TimeSpan timeToLive, Func<T> valueFactory)
        {
            if (IsDisposed)
            {
                return default(T);
            }

            var newValue = new CacheItem<T>(key, Ticks(timeToLive), valueFactory);

            CacheItem<T> oldValue = null;

            var stored = _cache.AddOrUpdate(key, newValue, (k, v) =>
            {
                oldValue = v;

                return newValue;
            });

            OnItemRemoved(oldValue, _callback);

            try
            {
                return stored.Value;
            }
            catch (Exception e)
            {
                _callback(e, key, nameof(Set));

                if (_evictFailedItems)
                {
                    RemoveItem(key, stored);
                }

                throw;
            }
        }

        /// <summary>
        /// Returns default for a missing, expired or disposed entry. Reading Value may run the
        /// factory here, and its exception reaches the caller without the callback or eviction.
        /// </summary>
        public T Get(string key)
        {
            var stored = GetItem(key);

            return (stored != null) ? stored.Value : default(T);
        }

        /// <summary>
        /// A live entry's value is handed back without Cleanup, so the caller takes it over, and
        /// reading it may run the factory. An expired entry is cleaned up and default is returned.
        /// </summary>
        public T Remove(string key)
        {
            if (IsDisposed)
            {
                return default(T);
            }

            var now = DateTime.UtcNow.Ticks;

            _cache.TryRemove(key, out CacheItem<T> removed);

            if (removed == null)
            {
                return default(T);
            }

            if (now < removed.ExpirationDate)
            {
                return removed.Lazy.Value;
            }

            OnItemRemoved(removed, _callback);

            return default(T);
        }

        /// <summary>
        /// Returns the Lazy rather than the value, so the caller decides when the factory runs.
        /// </summary>
        private Lazy<T> GetItem(string key)
        {
            if (IsDisposed)
            {
                return null;
            }

            var now = DateTime.UtcNow.Ticks;

            _cache.TryGetValue(key, out var stored);

            if (stored == null)
            {
                return null;
            }

            if (now < stored.ExpirationDate)
            {
                return stored.Lazy;
            }

            RemoveItem(key, stored);

            return null;
        }

        private void RemoveItem(string key, CacheItem<T> expected)
        {
            if (IsDisposed)
            {
                return;
            }

            _cache.TryRemove(key, out CacheItem<T> removed);

            if ((removed != null) && (removed == expected))
            {
                OnItemRemoved(removed, _callback);
            }
        }

        /// <summary>
        /// Setting _disposed first makes the public methods, and any sweep that starts afterwards,
        /// return early before the timer is torn down and the entries are cleared.
        /// </summary>
        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
            {
                return;
            }

            _timer.Elapsed -= OnTimerElapsed;
            _timer.Dispose();

            Clear();

            DisposeHandlers();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks a snapshot of the values and removes expired entries through ICollection.Remove.
        /// That call matches key and entry together, so an entry that another thread has just
        /// replaced under the same key is left alone.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            var now = DateTime.UtcNow.Ticks;

            foreach (var item in _cache.Values)
            {
                if (item.IsRunning())
                {
                    // Don't delete actively running cache items
                    continue;
                }

                var expirationDate = item.ExpirationDate;

                // Only the pass that removes the entry calls Cleanup on it.
                if (now > expirationDate &&
                    ((ICollection<KeyValuePair<string, CacheItem<T>>>)_cache).Remove(
                        new KeyValuePair<string, CacheItem<T>>(item.ToString(), item)))
                {
                    OnItemRemoved(item, _callback);
                }
            }
        }

        private bool IsDisposed => (_disposed == 1);

        private void DisposeHandlers()
        {
            var domain = Thread.GetDomain();

            if (_onAppDomainUnload != null)
            {
                domain.DomainUnload -= _onAppDomainUnload;
            }

            if (_onUnhandledException != null)
            {
                domain.UnhandledException -= _onUnhandledException;
            }
        }

        /// <summary>
        /// Each handler field is set only after its subscription succeeds, so DisposeHandlers
        /// unsubscribes only what was added. If a subscription throws, the finally disposes the
        /// cache.
        /// </summary>
        private void InitDisposeHandlers()
        {
            var completed = false;

            try
            {
                var domain = Thread.GetDomain();

                var onAppDomainUnload = new EventHandler(OnAppDomainUnload);
                domain.DomainUnload += onAppDomainUnload;
                _onAppDomainUnload = onAppDomainUnload;

                var onUnhandledException = new UnhandledExceptionEventHandler(OnUnhandledException);
                domain.UnhandledException += onUnhandledException;
                _onUnhandledException = onUnhandledException;

                completed = true;
            }
            finally
            {
                if (!completed)
                {
                    Dispose();
                }
            }
        }

        private void OnAppDomainUnload(object unusedObject, EventArgs unusedEventArgs)
        {
            Dispose();
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs eventArgs)
        {
            if (!eventArgs.IsTerminating)
            {
                return;
            }

            Dispose();
        }

        /// <summary>
        /// Turns a time to live into an absolute UTC tick count. For 10 seconds it is now plus
        /// 100,000,000 ticks. Zero or a negative span gives now, so Get, Add and Remove already
        /// treat the entry as expired.
        /// </summary>
        private static long Ticks(TimeSpan timeToLive)
        {
            var offset = Offset(timeToLive);
            return new DateTimeOffset(offset).Ticks;
        }

        private static DateTime Offset(TimeSpan timeToLive)
        {
            if (timeToLive > TimeSpan.Zero)
            {
                return DateTime.UtcNow.Add(timeToLive);
            }

            return DateTime.UtcNow;
        }

        private static void OnItemRemoved(CacheItem<T> removed, CacheExceptionCallback callback)
        {
            removed?.Cleanup(nameof(OnItemRemoved), callback);
        }

        /// <summary>
        /// Takes the values before clearing, then cleans up each one with no callback, so Cleanup
        /// exceptions during Dispose are swallowed.
        /// </summary>
        private void Clear()
        {
            var entries = _cache.Values;

            _cache.Clear();

            foreach (var entry in entries)
            {
                OnItemRemoved(entry, null);
            }
        }
    }
}
