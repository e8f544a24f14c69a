/*
 * Wires a job spooler, a printer spooler and a cache manager into one service object, hosts it
 * over WCF, and then polls the printer's build state on a background thread. The lock helper,
 * configuration, file system and printer factory are created once and shared by these parts.
 * StopJobManager clears the running flag, waits for the poller to finish, then closes the host and
 * disposes the cache, in that order.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Common.Data.Enums;
using Common.LoggerWrapper;
using Common.Shared;
using Common.Shared.Files;
using Common.Shared.Registry;
using Common.Shared.Settings;
using JobManager.Logic.Interfaces;
using JobManager.Logic.Utils;
using JobManager.SlicerWrapper;
using JobManager.SlicerWrapper.Factories;
using JobManager.SlicerWrapper.JobManagement;
using JobManager.SlicerWrapper.Spoolers;
using JobManager.SlicerWrapper.Utils;
using JobManager.SlicerWrapper.Utils.EmbeddedFiles;
using JobManager.SlicerWrapper.Utils.EmbeddedFiles.GatheringStrategies;
using JobManager.SlicerWrapper.Utils.Registry;

namespace JobManager
{
    /// <summary>
    /// Builds the job manager from its parts, hosts its WCF service with the endpoints of
    /// App.config, and reports the printer's progress on the current job to the job spooler.
    /// </summary>
    public class JobManagerServiceHost : IJobManagerService, IJobManagerServiceInitializer
    {
        private ServiceHost _serviceHost;
        private CacheDataManager _cacheDataManager;
        private JobSpooler _jobSpooler;
        private PrinterSpooler _printerSpooler;
        private Thread _printingJobThread;
        /// <summary>
        /// Set by the starting and stopping thread and read by the polling loop on every pass;
        /// volatile makes the loop see the change.
        /// </summary>
        private volatile bool _running;

        public bool InitializeParametersDatabase()
        {
            try
            {
                var helper = new DatabasesPathHelper();
                return CDbClr.SetDefaultDatabaseFilesPath(ConfigurationManager.AppSettings[ConfigurationConstants.StudioDataFolder],
                                                          helper.GetPolyJetServerDatabasePath(ConfigurationConstants.StudioDataFolder),
                                                          helper.GetPolyJetServerDatabaseBackupPath(ConfigurationConstants.StudioDataFolder));
            }
            catch (Exception ex)
            {
                // Any failure is logged and returned as false instead of thrown, so callers must
                // check the result.
                Logger.Instance.Fatal("Failed to initialize parameters database:", ex);
                return false;
            }
        }

        public void InitializeLoggerParameters()
        {
            // Path.Combine throws if either setting is missing, because a missing setting reads as
            // null.
            LoggerConfigure.InitLoggerPath(Path.Combine(ConfigurationManager.AppSettings[ConfigurationConstants.LoggerFolder],
                                                        ConfigurationManager.AppSettings[ConfigurationConstants.LoggerFileName]));
        }

        public void StartJobManager()
        {
            var logger = Logger.Instance;
            var configuration = new ConfigurationWrapper(ConfigurationManager.AppSettings);
            var fileSystem = new FileSystem();
            var lockHelper = new ReaderWriterLockHelper();
            var printerFactory = new PrinterFactory(configuration);
            var embeddedFilesHandler = new EmbeddedFilesHandler(new GatheringStrategyProvider(logger, fileSystem),
                                                                new RegistryService(logger, new RegistryProvider()));

            // Construction follows the dependencies: the printer spooler needs the job spooler,
            // and the cache manager needs the printer spooler. The job spooler and the cache
            // manager share one lock helper.
            _jobSpooler = new JobSpooler(embeddedFilesHandler, new JobLogging(), logger, configuration, printerFactory, lockHelper,
                                         new GpuCompatibility(configuration, logger));
            _printerSpooler = new PrinterSpooler(_jobSpooler, printerFactory, configuration, fileSystem, new FileVersionHelper(), logger);
            _cacheDataManager = new CacheDataManager(_printerSpooler, lockHelper, fileSystem, configuration);

            _serviceHost = new ServiceHost(new JobManagerService(_printerSpooler, _jobSpooler, _cacheDataManager, embeddedFilesHandler,
                                                                 new PrinterDetailsProvider(printerFactory)));
            // The endpoints can only be listed for the log after Open has succeeded.
            _serviceHost.Open();
            foreach (var endpoint in _serviceHost.Description.Endpoints)
            {
                logger.Info("Job manager listening at: {0}", endpoint.Address.Uri.AbsoluteUri);
            }

            // The flag must be true before the thread starts, or the loop would exit on its first
            // check.
            _running = true;
            _printingJobThread = new Thread(ReportPrintingJobProgress) { IsBackground = true, Name = "PrintingJobThread" };
            _printingJobThread.Start();
        }

        public bool StopJobManager()
        {
            _running = false;
            // The loop checks the flag only after it wakes, so Join can wait up to one polling
            // interval. Joining first means no poll is still running while the host and cache are
            // torn down. The null checks let Stop run even if Start never ran.
            _printingJobThread?.Join();
            _serviceHost?.Close();
            _cacheDataManager?.Dispose();
            return true;
        }

        /// <summary>
        /// Plays the printer's callback: while a job holds the printer, the build state and slice
        /// the printer reports are handed to the job spooler.
        /// </summary>
        private void ReportPrintingJobProgress()
        {
            // A missing or non-numeric setting leaves interval at 0. For example, "250" sleeps 250
            // ms, while "abc" or "-5" falls back to 1000 ms below.
            int.TryParse(ConfigurationManager.AppSettings[ConfigurationConstants.RefreshPendingJobsIntervalInMiliseconds], out var interval);
            while (_running)
            {
                Thread.Sleep(interval > 0 ? interval : 1000);
                try
                {
                    var printingJob = _jobSpooler.GetCurrentJob();
                    if (printingJob == null)
                    {
                        // With no current job, the loop does not query the printer.
                        continue;
                    }
                    var state = _printerSpooler.GetCurrentBuildStatus(out var currentSlice);
                    // NotStarted is never forwarded, so the job keeps its last reported slice and
                    // state.
                    if (state != eTrayState.NotStarted)
                    {
                        _jobSpooler.UpdatePrintingJobOngoingData(printingJob.JobId, currentSlice, state);
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the loop goes on, so one failed poll does not end
                    // the thread.
                    Logger.Instance.Error("Failed to report the printing job's progress.", ex);
                }
            }
        }
    }
}
