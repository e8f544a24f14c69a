/*
 * Holds the firmware version table that maps a printer's model and firmware version to maintenance
 * targets. Initialize loads the table on a background task from local storage, falling back to an
 * embedded copy, then starts a polling timer. On each tick, and once right after initialization,
 * it asks LockedTableInfo for a refresh and, when one comes back, rewrites the local file. File
 * reads and writes share diskLock. Dispose stops the timer and is hooked to AppDomain unload and
 * to terminating unhandled exceptions.
 */
using NLog;
using System;
using System.Threading;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using System.Threading.Tasks;

namespace PrinterDriverFDM.Firmware
{
    public sealed class TableContainer : System.IDisposable, ITableContainer
    {
        private readonly IFileStorage store;
        private readonly Func<Task<FirmwareTable>> fetchCallback;
        private readonly LockedTableInfo lockedInfo;
        private Task initTask;
        private readonly Timer pollingTimer;

        private int isDisposed = 0;
        private EventHandler _onAppDomainUnload;
        private UnhandledExceptionEventHandler _onUnhandledException;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Refresh periods below this are raised to it.
        /// </summary>
        public static readonly double MinRefreshPeriodMillis = 1 * 60 * 1000; // 1min.

        /// <summary>
        /// Example: model "M" and firmware "1.2" give the key "M1.2". A missing model or version
        /// gives null, which LookUp treats as having no targets.
        /// </summary>
        public static string GetPrinterKey(PrinterFDM printer)
        {
            if (string.IsNullOrEmpty(printer.Model) || string.IsNullOrEmpty(printer.FirmwareVersion))
            {
                return null;
            }
            return printer.Model + printer.FirmwareVersion;
        }

        /// <summary>
        /// Serialises storage access between the initial read and WriteTable, which deletes and
        /// recreates the file.
        /// </summary>
        private readonly object diskLock = new object();

        public TableContainer(IFileStorage fileStore, Func<Task<FirmwareTable>> fetch, TimeSpan refreshPeriod)
        {
            this.store = fileStore;
            this.fetchCallback = fetch;
            // For example, a 30-second period is raised to 60 seconds.
            if (refreshPeriod.TotalMilliseconds < MinRefreshPeriodMillis)
            {
                refreshPeriod = TimeSpan.FromMilliseconds(MinRefreshPeriodMillis);
            }
            this.lockedInfo = new LockedTableInfo(refreshPeriod);
            InitDisposeHandlers();
            // The timer fires at one eighth of the period: every 21 hours for a 7-day period, or
            // every 7.5 s at the one-minute minimum. It is neither subscribed nor started until
            // Initialize.
            this.pollingTimer = new Timer(refreshPeriod.TotalMilliseconds/8);
        }

        public void Dispose()
        {
            // Interlocked.Exchange lets only the first of concurrent or repeated calls run the
            // teardown.
            if (Interlocked.Exchange(ref isDisposed, 1) > 0)
                return;

            // Stop the polling
            if (pollingTimer.Enabled)
            {
                pollingTimer.Stop();
            }
            pollingTimer.Elapsed -= PollingTimer_Elapsed;
            pollingTimer.Dispose();

            // Stop listening for disposal
            DisposeHandlers();
        }

        /// <summary>
        /// Handlers are removed only if they were stored, which matters when Dispose runs from
        /// InitDisposeHandlers after a partial subscription.
        /// </summary>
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

        // Initialize the dispose handlers, rolling back if there was a problem
        private void InitDisposeHandlers()
        {
            bool success = false;
            try
            {
                var domain = Thread.GetDomain();
                EventHandler onDomainUnload = OnAppDomainUnload;
                domain.DomainUnload += onDomainUnload;
                _onAppDomainUnload = onDomainUnload;

                UnhandledExceptionEventHandler onUnhandled = OnUnhandledException;
                domain.UnhandledException += onUnhandled;
                _onUnhandledException = onUnhandled;

                success = true;
            }
            finally
            {
                // if there was a problem, the dispose handlers need to be removed again.
                if (!success)
                    Dispose();
            }
        }

        private void OnAppDomainUnload(object unusedObject, EventArgs unusedEventArgs)
        {
            Dispose();
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs eventArgs)
        {
            // Only a terminating exception disposes the container; recoverable ones leave it
            // running.
            if (!eventArgs.IsTerminating)
                return;
            Dispose();
        }

        private void PollingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            UpdateIfNeeded();
        }

        /// <summary>
        /// Waits for the initial load before asking for a refresh, so refreshing never runs ahead
        /// of the first read. A null update task means there is nothing to write.
        /// </summary>
        private async void UpdateIfNeeded()
        {
            if (initTask == null)
            {
                Logger.Error("Firmware table container is not initialized");
            }
            else
            {
                await initTask;
                var updateTask = lockedInfo.Refresh(fetchCallback);
                if (updateTask != null)
                {
                    await updateTask;
                    WriteTable(updateTask.Result);
                }
            }
        }

        private void WriteTable(FirmwareTable table)
        {
            // A null table leaves the stored file untouched.
            if (table == null) return;

            lock (diskLock)
            {
                // Deleting and recreating happen under diskLock, so Initialize cannot read a
                // half-written file.
                if (store.FileExists())
                {
                    store.DeleteFile();
                }
                using (var output = store.CreateFile())
                {
                    table.ToStream(output);
                }
            }
        }

        public Task Initialize()
        {
            // Assigned before the timer starts, so timer-driven UpdateIfNeeded calls always find a
            // task to await.
            initTask = Task.Run(() =>
            {
                bool fromDisk;
                lock (diskLock)
                {
                    fromDisk = lockedInfo.ReadTableFromStorage(store);
                }

                // If the stored file could not be read, the embedded copy is loaded instead, so
                // lookups have a table before any download.
                if (!fromDisk)
                {
                    lockedInfo.ReadTableFromStorage(new EmbeddedStorage());
                    Logger.Info("Initializing with backup table for firmware updates");
                }
            });

            // Guards against subscribing the Elapsed handler twice when Initialize is called
            // again.
            if (!pollingTimer.Enabled)
            {
                pollingTimer.Elapsed += PollingTimer_Elapsed;
                pollingTimer.Start();
            }

            // Runs a refresh check at once instead of waiting for the first tick; it is not
            // awaited.
            UpdateIfNeeded();
            return initTask;
        }

        public VersionMaintenanceTargets LookUp(PrinterFDM printer)
        {
            var key = GetPrinterKey(printer);
            if (key == null) return null;
            VersionMaintenanceTargets result;
            // Cached results per key are returned directly; on a miss, LockedTableInfo resolves
            // the targets and stores them.
            return lockedInfo.TryGetCached(key, out result) ?
                result :
                lockedInfo.LookupAndCache(printer, key);
        }

        public bool NeedsUpdate()
        {
            return lockedInfo.NeedsUpdate();
        }
    }
}
