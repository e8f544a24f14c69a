/*
 * Periodically polls every printer in an IPrinterList, one after another, on an injected timer.
 * Start runs one full poll, then starts the timer, and each Elapsed tick runs another poll. For
 * each printer, a successful ping starts a fire-and-forget RefreshCache, while a failed ping
 * reports the printer to the list as offline through UpdatePrinter. Failures are logged at both
 * the list level and the per-printer level, so one bad printer or list does not end polling.
 */
using NLog;
using PrinterService;
using PrinterService.PSUtil;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterDriverPBF
{
    public class PrinterPollerPBF
        : IPrinterPoller, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IPrinterList _printerList;
        private readonly ITimer _refreshPrintersCacheTimer;

        public PrinterPollerPBF(IPrinterList printerList, ITimer refreshPrintersCacheTimer, ILogger logger = null)
        {
            _printerList = printerList;
            _refreshPrintersCacheTimer = refreshPrintersCacheTimer;
            // Subscribed here and removed only in Dispose.
            _refreshPrintersCacheTimer.Elapsed += RefreshPrintersCacheOnTick;
            _logger = logger ?? LogManager.GetLogger(typeof(PrinterPollerPBF).FullName);
        }

        private async Task RefreshPrintersCache()
        {
            try
            {
                // The id list is built only when debug logging is on, so the list is not
                // enumerated for nothing otherwise.
                if (_logger.IsDebugEnabled)
                {
                    String[] ids = _printerList.Select(p => p.UniqueId).ToArray();
                    _logger.Debug("Polling printer list {0}: ({1})[{2}]", _printerList.Name, ids.Length, String.Join(", ", ids));
                }

                // A default token is never cancelled, so a poll cannot be stopped once it has
                // begun.
                CancellationToken token = new CancellationToken();
                // Printers are handled one at a time, so a slow ping delays every printer after it
                // in the list.
                foreach (var printer in await _printerList.GetPrinters(true, token))
                {
                    await RefreshPrinterCache(_printerList, printer, token);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Refresh printers: {0} poll failed", _printerList.Name);
            }
        }

        private async Task RefreshPrinterCache(IPrinterList printerList, IPrinterRemote printer, CancellationToken token)
        {

            try
            {
                bool isReachable = await printer.Ping(token);
                if (isReachable)
                {
                    // RefreshCache returns void and is not awaited. The log line below may run
                    // before the refresh ends, and its failures never reach this catch.
                    printer.RefreshCache();
                }
                else
                {
                    if (!_printerList.UpdatePrinter(printer, false))
                    {
                        _logger.Error("Refresh printer: Printer {0} cannot be updated", printer.UniqueId);
                    }
                }
                _logger.Info("Refresh printer: {0} Printer {1} (id={2}) at IP address {3} is {4}",
                    _printerList.Name,
                    printer.Name,
                    printer.UniqueId,
                    printer.IpAddress,
                    (isReachable) ? "reachable" : "not reachable");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Refresh printer: {0} Printer {1} (id={2}) at IP address {3} Failed",
                    _printerList.Name,
                    printer.Name,
                    printer.UniqueId,
                    printer.IpAddress);
            }
        }

        /// <summary>
        /// As an async void event handler, an exception thrown outside RefreshPrinterCache's try,
        /// such as from GetPrinters, cannot be caught by the timer, so RefreshPrintersCache logs it.
        /// </summary>
        private async void RefreshPrintersCacheOnTick(object sender, EventArgs e)
        {
            await RefreshPrintersCache();
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await. The timer starts only
        /// after the initial poll, which runs even if that poll failed, because
        /// RefreshPrintersCache catches its own errors.
        /// </summary>
        public async void Start()
        {
            await RefreshPrintersCache();
            _refreshPrintersCacheTimer.Start();
        }

        public void Stop()
        {
            _refreshPrintersCacheTimer.Stop();
        }
        public void Dispose()
        {
            // Only the handler is detached; the timer itself is not stopped or disposed here.
            _refreshPrintersCacheTimer.Elapsed -= RefreshPrintersCacheOnTick;
        }
    }
}
