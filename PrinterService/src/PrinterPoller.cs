/*
 * Polls a printer list. Start starts the periodic timer and then runs a first refresh that blocks
 * for a bounded time, while each later tick refreshes without waiting. A refresh gets the
 * printers, pings each one, refreshes the cache of those that answer and marks the others through
 * UpdatePrinter(printer, false). Faults are logged by continuations that run only when a task
 * faults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using NLog;

namespace PrinterService
{
    internal class PrinterPoller : PrinterListTimer, IPrinterPoller
    {
        private readonly ILogger _logger;
        private const int NO_WAIT = 0;
        private readonly int _waitForRefreshMs;

        public PrinterPoller(ILogger logger, IPrinterList printerList, int statusIntervalMs, int waitForRefreshMs)
            : base(printerList, statusIntervalMs)
        {
            // A null logger falls back to a logger named after this class.
            _logger = logger ?? LogManager.GetLogger(typeof(PrinterPoller).FullName);
            _waitForRefreshMs = waitForRefreshMs; 
        }

        /// <summary>
        /// Refreshes all printers in the printer list
        /// </summary>
        private void StartRefresh()
        {
            // Result blocks the caller until the continuation finishes, including its bounded
            // wait, and throws an AggregateException if the refresh faulted.
            Task<int> refreshTask = RefreshAll(_waitForRefreshMs);
            _logger.Debug("Updated {0} printers on {1} printer list.", refreshTask.Result, Name);
        }

        /// <summary>
        /// The wait is in milliseconds, as passed to the constructor. Zero or less skips waiting and
        /// returns 0 instead of the count.
        /// </summary>
        protected Task<int> RefreshAll(int waitForRefreshMs) // waitForRefreshMs == 0 -> no wait at all
        {
            IPrinterList printerList = PrinterList();
            // Printer IDs are only listed when debug logging is on, which avoids walking the list
            // otherwise.
            if (_logger.IsDebugEnabled)
            {
                string[] printerIds = printerList.Select(p => p.UniqueId).ToArray();
                _logger.Debug("Polling printer list {0}: ({1})[{2}]", Name, printerIds.Length, string.Join(", ", printerIds));
            }
            // A default token can never be cancelled, so none of these tasks are ever cancelled.
            CancellationToken noCancellation = new CancellationToken();
            return printerList.GetPrinters(true, noCancellation).ContinueWith(task => 
            {
                // Result rethrows if getting the printers faulted, which faults this continuation
                // too.
                var printerDescriptors = task.Result;
                var tasks = new List<Task>();
                foreach (IPrinterRemote printer in printerDescriptors)
                {
                    tasks.Add(RefreshPrinter(printer, noCancellation));
                }
                int result = tasks.Count;
                // WaitAny returns when the first refresh finishes or the wait runs out, not when
                // all of them finish. The returned count is the number of refreshes started.
                // Example: 3 printers with a 500 ms wait returns 3 after at most about 500 ms.
                if (waitForRefreshMs > NO_WAIT && result > 0)
                {
                    Task.WaitAny(tasks.ToArray(), TimeSpan.FromMilliseconds(waitForRefreshMs));
                    return result;
                }
                // Returned both when no wait was asked for and when there are no printers.
                return NO_WAIT;
            }, noCancellation);
        }

        private Task RefreshPrinter(IPrinterRemote printer, CancellationToken token)
        {
            Task refreshTask = printer.Ping(token).ContinueWith(pingTask =>
                {
                    // Result rethrows if the ping faulted, which faults refreshTask and triggers
                    // the error continuation below.
                    var isReachable = pingTask.Result;
                    if (isReachable)
                    {
                        printer.RefreshCache();
                    }
                    else
                    {
                        if (!PrinterList().UpdatePrinter(printer, false))
                        {
                            _logger.Error("Refresh: Printer {0} cannot be updated", printer.UniqueId);
                        }
                    }
                    _logger.Info("Refresh: {0} Printer {1} (id={2}) at IP address {3} is {4}",Name, printer.Name, printer.UniqueId, printer.IpAddress, isReachable ? "reachable" : "not reachable");
                }, token);
            // The caller gets refreshTask, not this logging continuation, so waiting on it is not
            // delayed by the logging.
            refreshTask.ContinueWith(t => _logger.Error("Refresh: Printer {0} failed: {1}", printer.UniqueId, t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
            return refreshTask;
        }

        #region Thread methods
        /// <summary>
        /// Timer thread
        /// 
        /// Invokes a refresh every timeout.
        /// </summary>
        protected override void PerformOperationOnList()
        {
            // The count is discarded; only faults from this run are logged.
            RefreshAll(NO_WAIT).ContinueWith(t => _logger.Error("Polling printer list {0} failed: {1}", Name, t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }
        #endregion

        public void Start()
        {
            // The timer starts before the first refresh, so a tick can overlap that refresh if it
            // takes longer than the interval.
            StartTimer();
            StartRefresh();
        }

        public void Stop()
        {
            // Only the timer stops; refreshes already in progress run to completion.
            StopTimer();
        }
    }
}
