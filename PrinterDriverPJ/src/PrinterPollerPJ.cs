/*
 * Keeps the cached state of each printer in a printer list current by pinging it on two timers:
 * the cache interval triggers full refreshes and the status interval triggers quick ones.
 * RefreshPrinter handles one printer: a reachable printer gets RefreshCache or QuickRefreshCache,
 * and an unreachable one is passed to UpdatePrinter with false. The shared _printersRefreshing map
 * lets a new call for a printer that is already being refreshed return at once instead of pinging
 * again, and records whether that refresh must be full. Start runs a full pass at once and then
 * starts both timers; Stop only halts the timers.
 */
using System;
using NLog;
using PrinterService;
using System.Timers;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using PrinterDriverPJ.Interfaces;
using Timer = System.Timers.Timer;

namespace PrinterDriverPJ
{
    public class PrinterPollerPJ : IPrinterPoller
    {
        private readonly ILogger _logger;
        private readonly IPrinterList _printerList;
        private readonly Timer _refreshPrintersTimer;
        private readonly Timer _quickRefreshPrintersTimer;
        /// <summary>
        /// Maps a printer's UniqueId to true while a full refresh is wanted for it and to false
        /// while only a quick one is; an entry exists only while a refresh is in progress.
        /// </summary>
        private ConcurrentDictionary<string, bool> _printersRefreshing;

        public PrinterPollerPJ(IPrinterList printerList, int statusIntervalMs, int cacheIntervalMs, ILogger logger = null)
        {
            _printerList = printerList;
            _printersRefreshing = new ConcurrentDictionary<string, bool>();
            _logger = logger ?? LogManager.GetLogger(typeof(PrinterPollerPJ).FullName);
            _refreshPrintersTimer = new Timer(cacheIntervalMs);
            _refreshPrintersTimer.Elapsed += RefreshPrintersOnTick;
            _quickRefreshPrintersTimer = new Timer(statusIntervalMs);
            _quickRefreshPrintersTimer.Elapsed += QuickRefreshPrintersOnTick;
        }


        public void RefreshPrinters(List<IPrinterRemote> printerList, bool quickRefresh = false)
        {
			CancellationToken token = new CancellationToken();
            // RefreshPrinter returns at its first pending await, so the printers are pinged
            // concurrently rather than one after another.
            foreach (var printer in printerList)
            {
                try
                {
                    RefreshPrinter(printer, token, quickRefresh);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Unable to refresh printer status");
                }
            }
        }

        /// <summary>
        /// Async void because it runs from timer callbacks, so a failure to get the list is logged
        /// here like a failure of one printer.
        /// </summary>
        private async void RefreshPrinters(bool quickRefresh = false)
        {
            if (_logger.IsDebugEnabled)
            {
                var printerIds = _printerList.Select(p => p.UniqueId).ToArray();
                _logger.Debug("Polling printer list {0}: ({1})[{2}]", _printerList.Name, printerIds.Length, string.Join(", ", printerIds));
            }
            CancellationToken token = new CancellationToken();
            try
            {
                foreach (var printer in (await _printerList.GetPrintersList(true, token)))
                {
                    try
                    {
                        RefreshPrinter(printer, token, quickRefresh);
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e, "Unable to refresh printer status");
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Unable to get printer list {0}", _printerList.Name);
            }
        }

        public async void RefreshPrinter(IPrinterRemote printer, CancellationToken token, bool quickRefresh = false)
        {
            string printerKey = printer.UniqueId;
            if (_printersRefreshing.TryGetValue(printerKey, out var fullRefreshInProgress))
            {
                // A full request that arrives during a quick refresh upgrades it: the flag goes
                // from false to true, and the running refresh does the full cache refresh if it
                // has not yet read the flag after its ping. A quick request during any refresh
                // changes nothing.
                if (!quickRefresh)
                {
                    _printersRefreshing.TryUpdate(printerKey, true, false);
                }
                return;
            }

            _printersRefreshing.TryAdd(printerKey, !quickRefresh);
            try
            {
                var result = await printer.Ping(token);
                if (result)
                {
                    // The flag is read again after the ping, so an upgrade made while waiting for
                    // the ping is honoured.
                    if (_printersRefreshing.TryGetValue(printerKey, out fullRefreshInProgress) && fullRefreshInProgress)
                    {
                        printer.RefreshCache();
                    }
                    else
                    {
                        ((IPrinterPJ)printer).QuickRefreshCache();
                    }
                }
                else if (!_printerList.UpdatePrinter(printer, false))
                {
					_logger.Error("Refresh printer: Printer {0} cannot be updated", printer.UniqueId);
                }

                _logger.Info("Refresh printer: {0} Printer {1} (id={2}) at IP address {3} is {4}",
                    _printerList.Name, printer.Name, printer.UniqueId, printer.IpAddress,
                    result ? "reachable" : "not reachable");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Refresh printer: {0} Printer {1} (id={2}) at IP address {3} Failed",
                    _printerList.Name, printer.Name, printer.UniqueId, printer.IpAddress);
            }
            finally
            {
                // The entry is removed even after a failure, so the next tick can refresh this
                // printer again.
                _printersRefreshing.TryRemove(printerKey, out _);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed repeatedly on thread pool threads, so a pass can
        /// start while an earlier one is still running.
        /// </summary>
        private void RefreshPrintersOnTick(object sender, ElapsedEventArgs e)
        {
            RefreshPrinters();
        }

        private void QuickRefreshPrintersOnTick(object sender, ElapsedEventArgs e)
        {
            RefreshPrinters(true);
        }

        public void Start()
        {
            // A full pass runs at once instead of waiting for the first cache interval.
            RefreshPrinters();
            _refreshPrintersTimer.Start();
            _quickRefreshPrintersTimer.Start();
        }

        public void Stop()
        {
            _refreshPrintersTimer.Stop();
            _quickRefreshPrintersTimer.Stop();
        }
    }
}
