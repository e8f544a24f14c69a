using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using PrinterService.Facade;
using Timer = System.Timers.Timer;

namespace PrinterService
{
    /// <summary>
    /// Register of printers keyed by UniqueId, each paired with a volatile online flag. Reads
    /// return new lists built from a snapshot, so callers may keep them while entries are added or
    /// removed concurrently.
    /// </summary>
    public class PrinterList : IPrinterList, IEnumerable<IPrinterRemote>
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Key is IPrinterRemote.UniqueId, and every lookup and removal uses that key. A second
        /// printer with the same id updates or replaces the existing entry instead of adding a new
        /// one.
        /// </summary>
        private readonly ConcurrentDictionary<string, PrinterRemoteState> _printers = new ConcurrentDictionary<string, PrinterRemoteState>();
        private readonly Timer _timer;
        private readonly int _secToStoreCachedPrinter;
        /// <summary>
        /// 86400 seconds. The day-based constructor multiplies by this, so 30 days becomes
        /// 2,592,000 seconds. A very large day count overflows int.
        /// </summary>
        private const int DayAsSec = 24 * 60 * 60;

        protected IClock Clock { get; }

        /// <summary>
        /// Constructs a printer list with a specified name. 
        /// </summary>
        /// <param name="clock">IClock interface providing current time</param>
        /// <param name="name">Name of printer list (used for logging)</param>
        /// <param name="daysToStoreCachedPrinter">Where offline printer entries have not been seen online
        /// for more than this number of days they will be automatically removed. If 0 then removal is never performed</param>
        public PrinterList(IClock clock, string name, int daysToStoreCachedPrinter)
            : this(clock, name, daysToStoreCachedPrinter * DayAsSec, DayAsSec)
        {
        }

        /// <summary>
        /// Constructs a printer list with a specified name. 
        /// </summary>
        /// <param name="clock">IClock interface providing current time</param>
        /// <param name="name">Name of printer list (used for logging)</param>
        /// <param name="secToStoreCachedPrinter">Where offline printer entries have not been seen online
        /// for more than this number of seconds they will be automatically removed. If 0 then removal is never performed</param>
        /// <param name="expireCheckPeriodSec">Period in seconds for checking of stale offline entries.
        /// Check is only done if secToStoreCachedPrinter > 0.</param>
        public PrinterList(IClock clock, string name, int secToStoreCachedPrinter, int expireCheckPeriodSec)
        {
            Clock = clock ?? throw new ArgumentNullException(nameof(clock));
            Name = name;
            _secToStoreCachedPrinter = secToStoreCachedPrinter;

            // A zero or negative value for either argument creates no timer, so expired offline
            // entries are then never swept. AddOrUpdate still rejects expired offline printers.
            if (expireCheckPeriodSec > 0 && secToStoreCachedPrinter > 0)
            {
                // The interval is in milliseconds, so the default 86400-second period becomes
                // 86,400,000 ms, which is one sweep a day.
                _timer = new Timer(expireCheckPeriodSec * 1000); // period is a property in seconds
                _timer.Elapsed += timer_Elapsed;
                // One-shot timer. timer_Elapsed restarts it after each sweep, so a slow sweep can
                // never overlap the next one.
                _timer.AutoReset = false;
                _timer.Enabled = true;
            }
        }

        /// <summary>
        /// Gets the name of the PrinterList instance.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the current number of printers.
        /// </summary>
        public int Count => _printers.Count;

        /// <summary>
        /// Returns a <see cref="List{IPrinterRemote}" /> containing the online printers in the list.
        /// </summary>
        /// <returns>a list with the online printers</returns>
        public List<IPrinterRemote> GetOnlinePrinters()
            => _printers.Values.ToList().Where(printer => printer.Online).Select(printer => printer.Remote).ToList();

        /// <summary>
        /// Returns a <see cref="List{IPrinterRemote}" /> containing the offline printers in the list.
        /// </summary>
        /// <returns>a list with the offline printers</returns>
        public List<IPrinterRemote> GetOfflinePrinters()
            => _printers.Values.ToList().Where(printer => printer.Online == false).Select(printer => printer.Remote).ToList();

        /// <summary>
        /// Gets a copy of the collection of printers.
        /// </summary>
        /// <param name="includeOffline">if set to <c>true</c> the list will include offline printers.</param>
        public virtual List<IPrinterRemote> GetPrintersList(bool includeOffline) => GetPrinters(includeOffline);

        /// <summary>
        /// Gets a copy of the collection of printers.
        /// </summary>
        /// <param name="includeOffline">if set to <c>true</c> the list will include offline printers.</param>
        public virtual List<IPrinterRemote> GetPrinters(bool includeOffline) 
            => includeOffline ? _printers.Values.ToList().Select(printer => printer.Remote).ToList() : GetOnlinePrinters();

        /// <summary>
        /// Gets a printer by its key from the list.
        /// </summary>
        /// <param name="printerId">The key of the printer.</param>
        /// <param name="online">Indicates whether the printer is online or not</param>
        /// <returns>A <see cref="IPrinterRemote" /> for the printer with the key specified by key paramater, or <c>null</c> if the printer was not found in the list.</returns>
        public IPrinterRemote GetPrinter(string printerId, out bool online)
        {
            if (_printers.TryGetValue(printerId, out var printerState))
            {
                online = printerState.Online;
                return printerState.Remote;
            }

            online = false;
            return null;
        }

        private static IPrinterRemote _FromState(PrinterRemoteState printer, out bool online)
        {
            online = printer != null && printer.Online;
            return printer?.Remote;
        }

        /// <summary>
        /// Returns a <see cref="IPrinterRemote"/> that matches the supplied Ip
        /// </summary>
        /// <param name="ipAddress">IP address to find in the printer collection</param>
        /// <param name="online">returns true if the found printers state is online</param>
        /// <returns><see cref="IPrinterRemote"/> with matching IP address</returns>
        public IPrinterRemote GetPrinterByIp(string ipAddress, out bool online)
        {
            // Lazy query. It runs over the dictionary twice, once for each FirstOrDefault, and the
            // entries can change between the two passes.
            IEnumerable<PrinterRemoteState> matches = _printers.Values.Where(printer => printer.Remote.IpAddress == ipAddress);

            // Prefer printers that are online
            // If multiple are online, then the result will be non-deterministic
            PrinterRemoteState onlinePrinter = matches.FirstOrDefault(printer => printer.Online);
            if (onlinePrinter != null)
            {
                return _FromState(onlinePrinter, out online);
            }

            // Or pass back one of the offline printers if everything offline
            return _FromState(matches.FirstOrDefault(), out online);
        }

        /// <summary>
        /// Determines if a printer already exists in the list of printers.
        /// </summary>
        /// <param name="printerId">The unique identifier of the printer.</param>
        /// <returns><c>true</c> if the printer exists in the list; otherwise, <c>false</c>.</returns>
        public bool IsPrinterAlreadyKnown(string printerId)
        {
            // ConcurrentDictionary.TryGetValue throws on a null key, so a null printerId throws
            // here and in GetPrinter.
            _printers.TryGetValue(printerId, out var printer);
            return printer != null;
        }

        /// <summary>
        /// Check if offline printer entry can be ignored as never to be seen again
        /// </summary>
        /// <param name="printer">The printer to be checked</param>
        /// <returns><c>true</c> if the printer has expired; otherwise, <c>false</c>.</returns>
        public bool IsOfflinePrinterExpired(IPrinter printer)
        {
            // An unknown offline printer is always expired
            if(printer == null)
            {
                return true;
            }

            // Assumes LastSeenOnline is UTC, matching Clock.UtcNow(). A future timestamp gives a
            // negative age, which never counts as expired.
            var seenOnlineAgoRaw = Clock.UtcNow() - printer.LastSeenOnline;
            var seenOnlineAgoSec = seenOnlineAgoRaw.TotalSeconds;

            // A limit of zero means entries never expire. Expiry needs strictly more seconds than
            // the limit: with a 2-day limit, an age of exactly 172800 s does not expire.
            if(_secToStoreCachedPrinter > 0 && seenOnlineAgoSec > _secToStoreCachedPrinter)
            {
                // The day figures are rounded down by integer division, so a 36-hour limit is
                // logged as 1 day.
                Logger.Info("Printer {0} has not been seen online in over {1} days (last seen {2} days ago);", printer.Name, _secToStoreCachedPrinter / DayAsSec, (int)(seenOnlineAgoSec / DayAsSec));
                return true;
            }

            return false;
        }

        private void timer_Elapsed(object source, ElapsedEventArgs e)
        {
            try
            {
                Logger.Info($"Checking offline printer for expired entries");

                // Enumerating a ConcurrentDictionary while removing from it is allowed. Entries
                // added or changed during the sweep may or may not be seen.
                foreach(var entry in _printers)
                {
                    // The expiry test runs on every entry, online ones included. The Online check
                    // is what keeps online printers, so the expiry logging can appear for printers
                    // that are not removed.
                    if(IsOfflinePrinterExpired(entry.Value.Remote) && !entry.Value.Online)
                    {
                        _printers.TryRemove(entry.Key, out var x);
                    }
                }

                // Restarting here and in the catch block keeps the periodic sweep going after a
                // failure. Without it one exception would stop expiry for good.
                _timer.Start();
            }
            catch(Exception ex)
            {
                Logger.Error("Exception thrown while periodically checking offline printer list for expired entries");
                Logger.Error(ex);

                _timer.Start();
            }
        }

        /// <summary>
        /// Removes a printer from the list of printers based on its key.
        /// </summary>
        /// <param name="key">The key of the printer.</param>
        /// <param name="remote">The removed printer or null</param>
        /// <returns>True if the printer is removed otherwise false</returns>
        public virtual bool RemoveOfflinePrinter(string key, out IPrinterRemote remote)
        {
            remote = null;

            bool online = false;
            // An online printer is never removed. The online check and the removal are separate
            // steps, so a printer that comes online in between can still be removed.
            if (GetPrinter(key, out online) == null || online)
            {
                return false;
            }

            PrinterRemoteState printerState;
            bool removed = _printers.TryRemove(key, out printerState);
            if (removed)
            {
                remote = printerState.Remote;
            }
            return removed;
        }

        /// <summary>
        /// Removes all printers from the list of printers
        /// </summary>
        internal void ClearPrinters()
        {
            _printers.Clear();
        }

        /// <summary>
        /// Composes the status reported for a disconnected printer.
        /// </summary>
        /// <param name="key">The key of the printer.</param>
        /// <returns>A disconnected status.</returns>
        private PrinterStatus ComposeDisconnectedPrinterStatus(string key)
        {
            // The key is not used, so every missing or offline printer gets an identical status.
            return new PrinterStatus()
            {
                State = "Disconnected",
                GenericState = GenericPrinterState.Offline,
                CurrentPrintJob = null,
                Warnings = new List<Warning>()
            };
        }

        /// <summary>
        /// Gets the status of a printer by a key.
        /// </summary>
        /// <param name="key">The key of the printer.</param>
        /// <returns>The current status of the printer specified by the key parameters.</returns>
        public PrinterStatus GetPrinterStatus(string key)
        {
            bool online;
            IPrinterRemote remote = GetPrinter(key, out online);

            // A printer that is known but offline is reported as disconnected, and Status() is not
            // called on it.
            if (remote == null || !online)
            {
                Logger.Debug("Status not cached for printer with key: {0}", key);
                return ComposeDisconnectedPrinterStatus(key);
            }

            Logger.Debug("Status cached for printer with key: {0}", key);
            return remote.Status();
        }

        /// <summary>
        /// Gets the status of a printer for an offline printer by a key.
        /// It does not trigger a ping call to the printer
        /// </summary>
        /// <param name="key">The key of the printer.</param>
        /// <returns>The current status of the printer specified by the key parameters.</returns>
        public PrinterStatus GetOfflinePrinterStatus(string key)
        {
            IPrinterRemote remote;
            bool online;
            remote = GetPrinter(key, out online);
            // Unlike GetPrinterStatus, this asks the remote for its status whether it is online or
            // offline, and falls back to disconnected only when the key is unknown.
            if (remote != null)
            {
                return remote.Status();
            }

            return ComposeDisconnectedPrinterStatus(key);
        }

        /// <summary>
        /// Gets a copy of the collection of printers.
        /// </summary>
        /// <param name="includeOffline">if set to <c>true</c> the list will include offline printers.</param>
        /// <param name="token">An object that communicates the status of the asynchronous request.</param>
        /// <returns>A <see cref="Task{TResult}"/> object of type List{IPrinterRemote} that represents the asynchronous operation.
        /// The list contains all printers or just online printers depending if <paramref name="includeOffline" /> is set to <c>true</c>.
        /// </returns>
        public Task<List<IPrinterRemote>> GetPrintersList(bool includeOffline, CancellationToken token)
            => Task.FromResult(GetPrintersList(includeOffline));

        /// <summary>
        /// Gets a copy of the collection of printers.
        /// </summary>
        /// <param name="includeOffline">if set to <c>true</c> the list will include offline printers.</param>
        /// <param name="token">An object that communicates the status of the asynchronous request.</param>
        /// <returns>A <see cref="Task{TResult}"/> object of type List{IPrinterRemote} that represents the asynchronous operation.
        /// The list contains all printers or just online printers depending if <paramref name="includeOffline" /> is set to <c>true</c>.
        /// </returns>
        public Task<List<IPrinterRemote>> GetPrinters(bool includeOffline, CancellationToken token)
            => Task.FromResult(GetPrinters(includeOffline));

        /// <summary>
        /// Returns a <see cref="List{IPrinterRemote}" /> containing the online printers in the list.
        /// </summary>
        /// <param name="cancellationToken">An object that communicates the status of the asynchronous request.</param>
        /// <returns>A <see cref="Task{TResult}"/> that represents the asynchronous operation.
        /// The list contains all online printers.
        /// </returns>
        public Task<List<IPrinterRemote>> GetOnlinePrinters(CancellationToken cancellationToken)
            => Task.FromResult(GetOnlinePrinters());

        /// <summary>
        /// Returns a <see cref="List{IPrinterRemote}" /> containing the offline printers in the list.
        /// </summary>
        /// <param name="cancellationToken">An object that communicates the status of the asynchronous request.</param>
        /// <returns>A <see cref="Task{TResult}"/> that represents the asynchronous operation.
        /// The list contains all offline printers.
        /// </returns>
        public Task<List<IPrinterRemote>> GetOfflinePrinters(CancellationToken cancellationToken)
            => Task.FromResult(GetOfflinePrinters());

        /// <summary>
        /// Default check whether a printer was modified: true when the two printers are different objects.
        /// </summary>
        /// <param name="arg1">The existing printer.</param>
        /// <param name="arg2">The new printer.</param>
        /// <returns>True if the printers are different objects, otherwise false</returns>
        public static bool ModifiedFunc(IPrinterRemote arg1, IPrinterRemote arg2)
        {
            // Reference comparison, so any new object with the same UniqueId counts as modified
            // and replaces the stored one.
            return arg1 != arg2;
        }

        /// <summary>
        /// Adds a printer to the Printer list or updates a printer if it alreay exists. 
        /// </summary>
        /// <param name="remote">The printer to add or update.</param>
        /// <param name="online">When true printer should be marked as online, when false then offline</param>
        /// <param name="replaced"><see cref="IPrinterRemote"/> that that specified printer replaced, null if no replace occurred</param>
        /// <param name="added">If remote did not previously exist then will be set true, otherwise false</param>
        /// <param name="modifiedFunc">Required function that is called to determine if items were modified</param>
        /// <returns>The added printer</returns>
        public IPrinterRemote AddOrUpdate(IPrinterRemote remote, bool online, out IPrinterRemote replaced, out bool added, Func<IPrinterRemote, IPrinterRemote, bool> modifiedFunc)
        {
            // An offline printer that has already expired is not added, and the out values report
            // neither an add nor a replace. Callers must handle the null return. A null remote
            // returns here only when offline; when online it fails at UniqueId.
            if (!online && IsOfflinePrinterExpired(remote))
            {
                added = false;
                replaced = null;

                return null;
            }

            IPrinterRemote oldValue = null;
            var printerState = new PrinterRemoteState(remote, online);
            var key = remote.UniqueId;
            var update = false;

            // Function to be called if an item is updated (not inserted)
            PrinterRemoteState Update(string k, PrinterRemoteState v)
            {
                // ConcurrentDictionary.AddOrUpdate may call this delegate more than once under
                // contention, so it only records its result in captured locals. The last call's
                // values win.
                update = true;

                // Check if relevant data within the printer was modified, ignore Online property
                IPrinterRemote existingRemote = v.Remote;

                // Remote is modified 
                if (modifiedFunc(existingRemote, remote))
                {
                    // Record the replaced version of the printer
                    oldValue = existingRemote;
                    // Replace the whole entry so that the new remote and the online flag are
                    // stored together.
                    return printerState;
                }
                else
                {
                    // Just update the online state
                    v.Online = online;
                    // Keep the existing entry and remote object and only change its online flag,
                    // so references held elsewhere stay current.
                    return v;
                }
            }

            // Update if exists or add new otherwise 
            var actual = _printers.AddOrUpdate(key, printerState, Update);

            // Record replaced (if set above) and the added status
            replaced = oldValue;
            // The delegate runs only when the key already existed, so this is true exactly when a
            // new entry was inserted.
            added = !update; // if not update then must be new

            // Return the added version of the printer which could be different to the one added
            return actual.Remote;
        }

        /// <summary>
        /// Adds a printer to the Printer list or updates a printer if it alreay exists. 
        /// </summary>
        /// <param name="remote">The printer to add or update.</param>
        /// <param name="online">When true printer should be marked as online, when false then offline</param>
        /// <param name="replaced"><see cref="IPrinterRemote"/> that that specified printer replaced, null if no replace occurred</param>
        /// <param name="added">If remote did not previously exist then will be set true, otherwise false</param>
        /// <returns>The added printer</returns>
        public IPrinterRemote AddOrUpdate(IPrinterRemote remote, bool online, out IPrinterRemote replaced, out bool added)
            => AddOrUpdate(remote, online, out replaced, out added, ModifiedFunc);

        /// <summary>
        /// Updates printer online state if printer is same object (for resolved scenario where the object has potentially been replaced)
        /// </summary>
        /// <param name="remote">The printer</param>
        /// <param name="online">When true printer should be marked as online, when false then offline</param>
        /// <returns>True if printer was updated, false otherwise</returns>
        public bool UpdatePrinter(IPrinterRemote remote, bool online)
        {
            var key = remote.UniqueId;

            if (_printers.TryGetValue(key, out var v))
            {
                // Only update if it is the same object
                if (v.Remote == remote)
                {
                    v.Online = online;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Adds a printer to the Printer list or updates a printer if it alreay exists. 
        /// </summary>
        /// <param name="remote">The printer to add or update.</param>
        /// <param name="online">When true printer should be marked as online, when false then offline</param>
        /// <returns>The added printer</returns>
        public IPrinterRemote AddOrUpdate(IPrinterRemote remote, bool online) => AddOrUpdate(remote, online, out var replaced, out var added);

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<IPrinterRemote> GetEnumerator()
        {
            foreach (var printer in _printers)
            {
                yield return printer.Value.Remote;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Iterates through the printers with a function (which could be an async function)
        /// </summary>
        /// <param name="action">Function called with an array of all printers</param>
        /// <returns>A task that completes when the function has completed</returns>
        public async Task IteratePrinters(Func<IPrinterRemote[], Task> action)
        {
            if (action == null || _printers == null)
            {
                return;
            }

            // Passes a snapshot array to the action. Printers added or removed while it runs are
            // not reflected, and an empty list passes an empty array.
            await action(_printers.Values?.Select(p => p.Remote)?.ToArray());
        }

        /// <summary>
        /// Holds the remote as read-only and the online flag as volatile, so the flag can change in
        /// place without swapping the dictionary entry.
        /// </summary>
        protected internal class PrinterRemoteState
        {
            private readonly IPrinterRemote _remote;
            private volatile bool _online;

            public PrinterRemoteState(IPrinterRemote remote, bool online)
            {
                this._remote = remote;
                this._online = online;
            }

            public IPrinterRemote Remote => _remote;

            public bool Online
            {
                get => _online;
                set => _online = value;
            }
        }
    }

    public static class SocketErrorCodes
    {
        public const int WSAETIMEDOUT = 10060; // Connection timed out.
        public const int WSAECONNREFUSED = 10061; // Connection refused (no process on the other end).
        public const int WSAEADDRNOTAVAIL = 10049; // Cannot assign requested address
        public const int WSAEHOSTUNREACH = 10065; // A socket operation was attempted to an unreachable host.
        public const int WSAENETUNREACH = 10051; // A socket operation was attempted to an unreachable network.
        public const int WSAECONNRESET = 10054; // Connection reset by peer.

        /// <summary>
        /// Socket error codes treated as meaning no device answers at the address. Connection
        /// refused and reset are left out.
        /// </summary>
        public static readonly int[] IP_NOT_FOUND_ERROR_CODES =
        {
            WSAETIMEDOUT,
            WSAEHOSTUNREACH,
            WSAENETUNREACH
        };
    }
}
