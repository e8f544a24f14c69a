/*
 * Keeps the printers in one list fresh on two timers. The fast timer pings each printer and either
 * refreshes its cache or marks it offline in the list. The slow timer asks each SLA printer to
 * refresh its job queue and history. Each pass uses a token that is never cancelled. Start and
 * Stop only switch the timers on and off.
 */
using NLog;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrinterService;
using PrinterDriverSLA.Interfaces;
using PrinterService.PSUtil;

namespace PrinterDriverSLA
{
    public class SLAPrinterPoller : IPrinterPoller
    {
        private readonly ILogger _logger;

        private readonly IPrinterList _printerList;
        private readonly ITimer _fastCacheTimer;
        private readonly ITimer _slowCacheTimer;

        /// <summary>
        /// Handlers are attached here, but they run only after Start. A null logger falls back to
        /// one named after this class.
        /// </summary>
        public SLAPrinterPoller(IPrinterList printerList, ITimer fastCacheTimer, ITimer slowCacheTimer, ILogger logger = null)
        {
            _printerList = printerList;
            _fastCacheTimer = fastCacheTimer;
            _fastCacheTimer.Elapsed += RefreshPrintersCache;
            _slowCacheTimer = slowCacheTimer;
            _slowCacheTimer.Elapsed += RefreshJobsCache;
            _logger = logger ?? LogManager.GetLogger(typeof(SLAPrinterPoller).FullName);
        }

        /// <summary>
        /// The UniqueId listing is built only when debug logging is on, so the list is not walked
        /// for nothing otherwise.
        /// </summary>
        private async void RefreshPrintersCache(object sender, EventArgs e)
        {
            if (_logger.IsDebugEnabled)
            {
                var uniqueIdsBefore = _printerList.Select(p => p.UniqueId).ToArray();
                _logger.Debug("Polling printer list {0}: ({1})[{2}]",
                    _printerList.Name, uniqueIdsBefore.Length, string.Join(", ", uniqueIdsBefore));
            }

            var cancellationToken = new CancellationToken();

            var printers = await _printerList.GetPrinters(true, cancellationToken);
            foreach (var printer in printers)
            {
                // Printers are pinged one at a time, each awaited before the next, so a slow
                // printer delays those after it.
                await RefreshPrinterCache(_printerList, printer, cancellationToken);
            }
        }

        /// <summary>
        /// Fetches the printers with false and asks each one to refresh its jobs and history.
        /// Unlike the fast pass, the refresh calls are not awaited.
        /// </summary>
        private async void RefreshJobsCache(object sender, EventArgs e)
        {
            if (_logger.IsDebugEnabled)
            {
                var uniqueIdsBefore = _printerList.Select(p => p.UniqueId).ToArray();
                _logger.Debug("Polling printer list {0}: ({1})[{2}]",
                    _printerList.Name, uniqueIdsBefore.Length, string.Join(", ", uniqueIdsBefore));
            }

            var cancellationToken = new CancellationToken();

            var printers = await _printerList.GetPrinters(false, cancellationToken);
            foreach (var printer in printers)
            {
                RefreshJobCache(printer, cancellationToken);
            }
        }

        /// <summary>
        /// A reachable printer refreshes its own cache, and an unreachable one is updated in the
        /// list as offline. Any exception, including one from Ping, is logged and swallowed, so the
        /// remaining printers are still refreshed.
        /// </summary>
        private async Task RefreshPrinterCache(IPrinterList printerList, IPrinterRemote printer, CancellationToken token)
        {
            try
            {
                var onlineAndReachable = await printer.Ping(token);

                if (onlineAndReachable)
                {
                    printer.RefreshCache();
                }
                else
                {
                    // when printer is offline, remove it from primary list and put it in secondary list
                    // (live printer objects only will move to the offline list, NOT cached printers)
                    if (!_printerList.UpdatePrinter(printer, false))
                    {
                        _logger.Error("Refresh printer: Printer {0} cannot be updated", printer.UniqueId);
                    }
                }

                _logger.Info("Refresh printer: {0} Printer {1} (id={2}) at IP address {3} is {4}", _printerList.Name,
                    printer.Name, printer.UniqueId,
                    printer.IpAddress, onlineAndReachable ? "reachable" : "not reachable");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Refresh printer: {0} Printer {1} (id={2}) at IP address {3} Failed", _printerList.Name,
                    printer.Name,
                    printer.UniqueId, printer.IpAddress);
            }
        }

        /// <summary>
        /// Only printers that implement ISLAPrinter are refreshed; others are skipped. Jobs are
        /// refreshed before history.
        /// </summary>
        private void RefreshJobCache(IPrinterRemote printer, CancellationToken token)
        {
            if (printer is ISLAPrinter slaPrinter)
            {
                slaPrinter.RefreshJobs();
                slaPrinter.RefreshHistory();
            }
        }

        public void Start()
        {
            _fastCacheTimer?.Start();
            _slowCacheTimer?.Start();
        }

        public void Stop()
        {
            _fastCacheTimer?.Stop();
            _slowCacheTimer?.Stop();
        }
    }
}
