/*
 * Polls the printer list on two timers. On each fast tick it fetches statuses through
 * OriginAPIService with one request per printer array. It then either refreshes each ORIGIN
 * printer's cached status or hands the printer back to the list for updating. The slow timer
 * starts job and history refreshes for every printer that is an IOriginPrinter. The constructor
 * attaches both handlers, Start and Stop drive both timers together, and Dispose detaches the
 * handlers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using PrinterDriverORIGIN.Interfaces;
using PrinterDriverORIGIN.Services;
using PrinterService;
using PrinterService.PSUtil;

namespace PrinterDriverORIGIN
{
    public class PrinterPollerORIGIN : IPrinterPoller
    {
        private readonly ILogger _logger;
        private readonly OriginAPIService _apiService;
        private readonly IPrinterList _printerList;
        private readonly ITimer _fastCacheTimer;
        private readonly ITimer _slowCacheTimer;

        /// <summary>
        /// The logger and API service are optional; a missing logger falls back to an NLog logger
        /// named after this class.
        /// </summary>
        public PrinterPollerORIGIN(IPrinterList printerList, ITimer fastCacheTimer, ITimer slowCacheTimer, ILogger logger = null, OriginAPIService originAPIService = null)
        {
            _printerList = printerList;
            _fastCacheTimer = fastCacheTimer;
            _fastCacheTimer.Elapsed += RefreshPrintersCacheOnTick;
            _slowCacheTimer = slowCacheTimer;
            _slowCacheTimer.Elapsed += RefreshJobsCacheOnTick;
            _logger = logger ?? LogManager.GetLogger(typeof(PrinterPollerORIGIN).FullName);
            _apiService = originAPIService;
        }

        /// <summary>
        /// Reloads the list's printers, then has the list call UpdatePrintersStatuses with arrays
        /// of its printers.
        /// </summary>
        private async Task RefreshPrintersCache()
        {
            // The id array is built only when debug logging is on, so normal polls skip that work.
            if (_logger.IsDebugEnabled)
            {
                var printerUniqueIds =
                    _printerList.Select(p => p.UniqueId)
                                .ToArray();
                _logger.Debug("Polling printer list {0}: ({1})[{2}]",
                              _printerList.Name,
                              printerUniqueIds.Length,
                              string.Join(", ", printerUniqueIds));
            }

            _printerList.GetPrinters(true);
            await _printerList.IteratePrinters(UpdatePrintersStatuses);
        }

        /// <summary>
        /// Null or empty input returns early. Otherwise one API call fetches statuses for every
        /// printer id in the array, and any exception stops processing of that whole array and is
        /// logged.
        /// </summary>
        private async Task UpdatePrintersStatuses(IPrinterRemote[] printers)
        {
            if (printers == null || !printers.Any()) return;

            try
            {
                var printerIds = printers.Select(p => p.UniqueId).ToArray();
                var printersResponse = await _apiService.GetPrintersStatuses(printerIds);

                foreach (var printer in printers)
                {
                    // Printers missing from the response, or with UpdatedAt of 0, are skipped with
                    // an error log.
                    if (!printersResponse.TryGetValue(printer.UniqueId, out var printerStatus) 
                        || printerStatus?.UpdatedAt == 0 )
                    {
                        _logger.Error("Refresh printer: Printer {0} status not found or not updated", printer.UniqueId);
                        continue;
                    }

                    // UpdatedAt is milliseconds since the Unix epoch in UTC, converted to local
                    // time so it can be compared with DateTime.Now.
                    var updatedDate = new System.DateTime(1970, 1, 1, 0, 0, 0,  DateTimeKind.Utc)
                        .AddMilliseconds(printerStatus.UpdatedAt)
                        .ToLocalTime();
                    
                    // add some leeway to prevent local machine issues
                    var isOnlineForNowCase = System.DateTime.Now - updatedDate <= TimeSpan.FromMinutes(5d);
                    // A status updated three minutes ago refreshes the printer's cache. One
                    // updated ten minutes ago, or a printer that is not an IOriginPrinter, goes to
                    // UpdatePrinter instead. RefreshCache is async void, so it runs without being
                    // awaited.
                    if (isOnlineForNowCase && printer is IOriginPrinter originPrinter)
                    {
                        originPrinter.RefreshCache();
                        continue;
                    }

                    if (!_printerList.UpdatePrinter(printer, false))
                    {
                        _logger.Error("Refresh printer: Printer {0} cannot be updated", printer.UniqueId);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Refresh Printer Failed");
            }
        }

        /// <summary>
        /// Fetches the printers from the list with a default token, which is never cancelled, and
        /// starts job and history refreshes for each one.
        /// </summary>
        private async Task RefreshJobsCache()
        {
            if (_logger.IsDebugEnabled)
            {
                var printerUniqueIds =
                    _printerList.Select(p => p.UniqueId)
                                .ToArray();
                _logger.Debug("Polling printer list {0}: ({1})[{2}]",
                              _printerList.Name,
                              printerUniqueIds.Length,
                              string.Join(", ", printerUniqueIds));
            }

            var token = new System.Threading.CancellationToken();
            var printers = await _printerList.GetPrinters(false, token);

            foreach (var printer in printers)
            {
                RefreshJobCache(_printerList, printer, token);
            }
        }
        
        private void RefreshJobCache(IPrinterList printerList, IPrinterRemote printer, System.Threading.CancellationToken token)
        {
            // RefreshJobs and RefreshHistory are started without awaiting, so both run
            // concurrently and this loop does not wait for them.
            if (printer is IOriginPrinter originPrinter)
            {
                originPrinter.RefreshJobs();
                originPrinter.RefreshHistory();
            }
        }
        
        /// <summary>
        /// async void is needed for the timer event. Exceptions from RefreshPrintersCache are
        /// caught and logged here, so none are raised on the timer thread.
        /// </summary>
        private async void RefreshPrintersCacheOnTick(object sender, EventArgs e)
        {
            try
            {
                await RefreshPrintersCache();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Refresh Printers Cache Failed");
            }
        }

        /// <summary>
        /// async void matches the timer event signature.
        /// </summary>
        private async void RefreshJobsCacheOnTick(object sender, EventArgs e)
        {
            await RefreshJobsCache();
        }

        public void Start()
        {
            _fastCacheTimer.Start();
            _slowCacheTimer.Start();
        }

        /// <summary>
        /// Stops both timers; the handlers stay attached until Dispose.
        /// </summary>
        public void Stop()
        {
            _fastCacheTimer.Stop();
            _slowCacheTimer.Stop();
        }

        /// <summary>
        /// Detaches both handlers so later timer ticks no longer reach this poller.
        /// </summary>
        public void Dispose()
        {
            _fastCacheTimer.Elapsed -= RefreshPrintersCacheOnTick;
            _slowCacheTimer.Elapsed -= RefreshJobsCacheOnTick;
        }
    }
}
