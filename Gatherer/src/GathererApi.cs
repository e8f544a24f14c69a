/*
 * Hosts two ways of starting gathering: a self-rescheduling interval loop, and on-demand runs for
 * one printer serial requested through the pipe server, which is given this instance. Derived
 * classes supply the printer service client and store the last run time, which the loop reads to
 * decide whether a run is due. Interval runs all use one ZalneVikGathererMain. On-demand runs
 * reuse one cached GathererOnDemand per serial, so repeated requests for a serial keep the same
 * instance and its connection.
 */
using System;
using System.Collections.Concurrent;
using Gatherer.CustomExceptions;
using Gatherer.Facade;
using GathererRefactor.Configuration;
using log4net;
using Sentry.Extensibility;

namespace Gatherer
{
    public abstract class GathererApi : IGathererApi
    {
        private readonly ILog _log;
        private readonly IThreading _threading;
        private readonly IPipeServer _pipeServer;
        private readonly ConcurrentDictionary<string, GathererOnDemand> _onDemandGathererCache;
        private readonly IConfig _config;

        protected abstract IPrinterServiceClient GetPrinterServiceClient();
        protected abstract DateTime GetLastRunTime();
        protected abstract void SetLastRunTime(DateTime startTime);

        protected GathererApi(IConfig config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _log = log4net.LogManager.GetLogger(typeof(GathererApi));
            _threading = new Threading();
            _onDemandGathererCache = new ConcurrentDictionary<string, GathererOnDemand>();
            _pipeServer = new GathererOnDemandPipeServer(this);
        }

        /// <summary>
        /// A failure to start the pipe server is only logged, so interval gathering is still
        /// scheduled. The first run is queued with a delay of 0 ms.
        /// </summary>
        public void StartGathererProcessInAnInterval()
        {
            try
            {
                _log.Info("Starting gatherer");
                var errorTracker = new SentryErrorTracker(HubAdapter.Instance, _config);

                try
                {
                    _pipeServer.SetConfiguration(_config, errorTracker);
                    _pipeServer.Listen();
                }
                catch (Exception e)
                {
                    _log.Error("Error when starting an IPC pipe server", e);
                }

                try
                {
                    var gathererMain = new ZalneVikGathererMain(_config, errorTracker, GetPrinterServiceClient());
                    _threading.Schedule(obj => RunInInterval(gathererMain, _config, errorTracker), 0);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    errorTracker.Track(e);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void RunGathererOnDemand(string printerSerial = null)
        {
            _log.Info("Starting gatherer on demand for printer: " + Convert.ToString(printerSerial));
            var errorTracker = new SentryErrorTracker(HubAdapter.Instance, _config);

            try
            {
                // A null or empty serial returns quietly, so the caller gets no error for it.
                if (string.IsNullOrEmpty(printerSerial))
                {
                    _log.Info("Printer serial is not specified, skipping on demand gathering.");
                    return;
                }
            
                if (_onDemandGathererCache.TryGetValue(printerSerial, out var gatherer))
                {
                    gatherer.ExecuteOnDemand();
                }
                else
                {
                    var onDemandGatherer = new GathererOnDemand(_config, errorTracker, GetPrinterServiceClient(), printerSerial);
                    // If another call added the same serial after TryGetValue, AddOrUpdate
                    // replaces that entry with this instance.
                    _onDemandGathererCache.AddOrUpdate(printerSerial, onDemandGatherer, (key, currentVal) => onDemandGatherer);
                    onDemandGatherer.ExecuteOnDemand();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                errorTracker.Track(e);
                // Only the message is carried into OnDemandLogsProcessException. The full
                // exception is sent to the error tracker first.
                throw new OnDemandLogsProcessException(e.Message);
            }
        }

        private void RunInInterval(GathererMain gatherer, IConfig config, IErrorTracker errorTracker)
        {
            var currentStartTime = DateTime.Now;

            try
            {
                currentStartTime = RunGatherer(gatherer, config, currentStartTime);
            }
            catch (Exception e)
            {
                _log.Error(e);
                errorTracker.Track(e);
            }
            finally
            {
                // RunGatherer returns the last run time when it skips. For example, with
                // UpdateInterval 3,600,000 ms and a last run 600,000 ms ago, the next try is
                // scheduled 3,000,000 ms from now. After a real run, the delay is the interval
                // minus the run's duration, floored at 0. If RunGatherer throws, currentStartTime
                // keeps its initial value.
                var totalTimeMs = (DateTime.Now - currentStartTime).TotalMilliseconds;
                int timeMs = (int) Math.Max(0, config.UpdateInterval - totalTimeMs);
                _log.Debug("Scheduling to start gatherer again in " + timeMs + "ms");
                // Rescheduling sits in finally so that a failed run does not stop the loop.
                _threading.Schedule(obj => RunInInterval(gatherer, config, errorTracker), timeMs);
            }
        }

        private DateTime RunGatherer(GathererMain gatherer, IConfig config, DateTime startTime)
        {
            if (config.IsOfflineModeEnabled)
            {
                _log.Info("Not executing data service because offline mode is enabled");
                return startTime;
            }

            var lastRunTime = GetLastRunTime();
            // Skips the run when lastRunTime plus UpdateInterval is at or after startTime. With a
            // debugger attached the check is bypassed, so every scheduled run executes.
            if (lastRunTime.AddMilliseconds(config.UpdateInterval).CompareTo(startTime) >= 0 && !System.Diagnostics.Debugger.IsAttached)
            {
                _log.Info("Not executing data service because interval time since last run has not yet passed");
                return lastRunTime;
            }

            gatherer.ExceptionSafeExecute(false);
            // The start time is recorded only after ExceptionSafeExecute returns, so a run that
            // throws leaves the previous last run time in place.
            SetLastRunTime(startTime);

            return startTime;
        }
    }
}
