/*
 * Keeps the in-memory queue of print jobs, plus a list of archived jobs, and writes every change
 * to storage through ISpoolingBridge. Public methods take a reader or writer lock on one
 * ReaderWriterLock with a 60-second time-out. They find the job in the active queue first and then
 * in the archive, change it, and persist it with Flush or FlushNew. Order 1 marks the head job
 * that holds the printer, and finished jobs get JobOrder.OUT_OF_ORDER. The volatile
 * _canJobBePrinted flag is cleared by MarkQueueBusy and set again on stop, error, completion or
 * DeleteAll. It decides whether progress updates are taken and which job GetFirstJobInLine and
 * GetCurrentJob return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Compression;
using Newtonsoft.Json;
using Common.Data;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.JobMgmt;
using Common.Data.Messages;
using Common.LoggerWrapper;
using Common.Shared;
using Common.Shared.Settings;
using JobManager.SlicerWrapper.Factories;
using JobManager.SlicerWrapper.Utils;
using JobManager.SlicerWrapper.Utils.EmbeddedFiles;
using JobManager.SlicerWrapper.Utils.Interfaces;
using JobManager.Logic.Constants;
using JobManager.Logic.Interfaces;
using JobSpoolingCLR;

namespace JobManager.SlicerWrapper.JobManagement
{
    public sealed partial class JobSpooler : IJobSpooler
    {
        #region Constants

        /// <summary>
        /// Passed as the identifier arguments of a new JobDescriptor in AddJob. FlushNew later
        /// replaces JobDbId with the id that AppendJob returns.
        /// </summary>
        private const int DBID_ABSENT = 0;
        /// <summary>
        /// GetValues looks for a line containing this text and takes the line that follows it as
        /// the model path.
        /// </summary>
        private const string MODEL_PATH_ENTRY_KEY = "Original File name";
        /// <summary>
        /// The order value of the head job. GetCurrentJob, GetFirstJobInLine,
        /// TestAndSetQueueReadiness and PrintingJobCompleteEventHandler all use it for the job that
        /// holds the printer.
        /// </summary>
        private const int FIRST_JOB_ORDER = 1;

        #endregion

        #region Interne Members

        /// <summary>
        /// Static, so every constructor call overwrites it for all instances. Tray files are
        /// resolved by combining this folder with a job's file token.
        /// </summary>
        private static string _macAddressUploadFilesPath;

        private readonly IEmbeddedFilesHandler _embeddedFilesHandler;
        private readonly ISpoolingBridge _dalProxy;
        private readonly ICommonLoggerWrapper _logger;
        private readonly IJobLogging _logging;
        private readonly IPrinterFactory _printerFactory;
        /// <summary>
        /// Guards _jobQueue and _archivedJobs. Every acquisition goes through
        /// _readerWriterLockHelper with _lockTimeOutTimeSpan.
        /// </summary>
        private readonly ReaderWriterLock _rwJobDatumLock;
        private readonly IReaderWriterLockHelper _readerWriterLockHelper;
        private readonly ITrayInfoReader _trayInfoReader;
        private readonly IClock _clock;

        /// <summary>
        /// Volatile because it is read and written outside the lock, by IsQueueReady, MarkQueueBusy
        /// and GetCurrentJob. True means no job currently holds the printer.
        /// </summary>
        private volatile bool _canJobBePrinted = true;
        /// <summary>
        /// Not readonly because DeleteAll replaces the queue with a new, empty JobQueue.
        /// </summary>
        private IJobQueue _jobQueue;
        /// <summary>
        /// Set by LazyLoadArchivedJobs to the archive entries whose ids were not active at load
        /// time. GetJobById and GetJobsSortedCopy fall back to it.
        /// </summary>
        private IEnumerable<JobDescriptor> _archivedJobs;
        /// <summary>
        /// Applies to every reader and writer lock acquisition in this class.
        /// </summary>
        private readonly TimeSpan _lockTimeOutTimeSpan = TimeSpan.FromSeconds(60);
        private readonly IGpuCompatibility _gpuCompatibility;

        /// <summary>
        /// Cached on first read by PrinterIpAddress.
        /// </summary>
        private string _printerIpAddress;

        #endregion

        #region Constructor

        /// <summary>
        /// Delegates to the full constructor with a new JobQueue, Clock, SpoolingBridge and
        /// TrayInfoReader built here. The tray reader is given the same logger.
        /// </summary>
        public JobSpooler(
            IEmbeddedFilesHandler embeddedFilesHandler,
            IJobLogging logging,
            ICommonLoggerWrapper logger,
            IConfigurationWrapper configurationWrapper,
            IPrinterFactory printerFactory,
            IReaderWriterLockHelper readerWriterLockHelper,
            IGpuCompatibility gpuCompatibility) :
                this(embeddedFilesHandler, logging, logger, configurationWrapper, printerFactory, readerWriterLockHelper, new JobQueue(), new Clock(), new SpoolingBridge(), new TrayInfoReader(logger), gpuCompatibility)
        {
        }

        public JobSpooler(
            IEmbeddedFilesHandler embeddedFilesHandler,
            IJobLogging logging,
            ICommonLoggerWrapper logger,
            IConfigurationWrapper configurationWrapper,
            IPrinterFactory printerFactory,
            IReaderWriterLockHelper readerWriterLockHelper,
            IJobQueue jobQueue,
            IClock clock,
            ISpoolingBridge spooingBridge,
            ITrayInfoReader trayReader,
            IGpuCompatibility gpuCompatibility)
        {
            _logging = logging;
            _embeddedFilesHandler = embeddedFilesHandler;
            _gpuCompatibility = gpuCompatibility;
            _logger = logger;
            // The upload folder comes from the MACUploadFilesPath app setting and is stored in the
            // static field.
            _macAddressUploadFilesPath = configurationWrapper.AppSettings["MACUploadFilesPath"];
            _rwJobDatumLock = new ReaderWriterLock();
            _dalProxy = spooingBridge;
            _clock = clock;
            _trayInfoReader = trayReader;
            _printerFactory = printerFactory;
            _readerWriterLockHelper = readerWriterLockHelper;

            _jobQueue = jobQueue;
            // Runs before TestAndSetQueueReadiness, so the head check sees the queue that
            // InitializeJobsQ leaves behind.
            InitializeJobsQ();
            // May promote the first queued job to order 1 when no job holds that order.
            TestAndSetQueueReadiness();
        }

        private string PrinterIpAddress
        {
            get
            {
                // A null or empty result is not cached, so the next read asks CDbClr again.
                if (string.IsNullOrEmpty(_printerIpAddress))
                {
                    _printerIpAddress = CDbClr.GetPrinterIpAddress();
                }

                return _printerIpAddress;
            }
        }

        private static int PolyJetIntelligencePort
        {
            get
            {
                // Falls back to the built-in default port when the PolyJetIntelligencePort setting
                // is missing or not an integer. For example, the setting "abc" fails TryParse and
                // returns the default.
                var port = System.Configuration.ConfigurationManager.AppSettings["PolyJetIntelligencePort"] ?? "12345";

                return int.TryParse(port, out var polyJetIntelligenceServicePort)
                    ? polyJetIntelligenceServicePort
                    : 12345;
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// False between MarkQueueBusy and the moment a job stops, errors, completes or is cleared
        /// by DeleteAll.
        /// </summary>
        public bool IsQueueReady
        {
            get { return _canJobBePrinted; }
            private set { _canJobBePrinted = value; }
        }

        public string BasePath => _macAddressUploadFilesPath;

        /// <summary>
        /// Stores the reported slice under the writer lock and writes it only when it differs. A
        /// repeated report of the same slice therefore causes no storage write. An unknown id is
        /// ignored, and an ApplicationException, such as a lock time-out, is swallowed.
        /// </summary>
        public void UpdateBuildSliceNo(string jobIdToken, int buildSliceNo)
        {
            bool mustFlush = false;
            try
            {
                using (_readerWriterLockHelper.AcquireWriterLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var printingJob = GetJobById(jobIdToken);
                    if (printingJob != null)
                    {
                        if (printingJob.CurrentSlice != buildSliceNo)
                        {
                            printingJob.CurrentSlice = buildSliceNo;
                            mustFlush = true;
                        }
                        if (mustFlush)
                        {
                            Flush(printingJob);
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
            }
        }

        /// <summary>
        /// Applies a progress report from the printer and returns true when anything changed. For
        /// example, a job at PrintingInProgress that receives PrintingFinished gets its status set.
        /// Its config files are backed up and its resin data captured, then it is flushed. Finally
        /// PrintingJobCompleteEventHandler archives it and marks the queue ready.
        /// </summary>
        public bool UpdatePrintingJobOngoingData(string jobIdToken, int currentSliceNo, eTrayState newState)
        {
            var commit = false;
            // While the queue is ready no job is in progress, so reports are dropped and nothing
            // is committed.
            if (IsQueueReady) return false;
            try
            {
                using (_readerWriterLockHelper.AcquireWriterLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var stateChangedToBuild = false;
                    var printingJob = GetJobById(jobIdToken);
                    if (printingJob != null)
                    {
                        if (printingJob.CurrentSlice != currentSliceNo)
                        {
                            printingJob.CurrentSlice = currentSliceNo;
                            commit = true;
                        }

                        if (printingJob.Status != newState)
                        {
                            // Only this exact transition counts as completion. PrintingFinished
                            // arriving from any other state just updates the status.
                            if (newState == eTrayState.PrintingFinished &&
                                printingJob.Status == eTrayState.PrintingInProgress)
                            {
                                stateChangedToBuild = true;
                            }

                            // The error text is computed before SetStatus, while the job still
                            // carries its previous status.
                            var error = _logging.GetTrayStateErrorMessageForReferencedJob(printingJob, newState, _printerFactory.PrinterBridge);
                            printingJob.SetStatus(newState, error);
                            commit = true;

                            // Stopped or Error frees the queue at once, but the job keeps its
                            // order until something else moves it.
                            var jobPrintendOrError = newState.In(eTrayState.Stopped, eTrayState.Error);
                            if (jobPrintendOrError)
                            {
                                IsQueueReady = true;
                            }

                            // Runs before Flush, so the job is written after GetAndSaveResinsData
                            // has set its cartridge numbers.
                            if (jobPrintendOrError || stateChangedToBuild)
                            {
                                _embeddedFilesHandler.BackupJobConfigFiles(jobIdToken);
                                GetAndSaveResinsData(printingJob);
                            }
                        }
                        if (commit)
                        {
                            Flush(printingJob);
                        }
                    }
                    // Runs after the flush and still inside the writer lock. The handler then
                    // flushes every dirty job itself.
                    if (stateChangedToBuild)
                    {
                        PrintingJobCompleteEventHandler(jobIdToken);
                    }
                }
            }
            catch (ApplicationException)
            {
            }

            // False when the queue was ready, the job is unknown, or neither the slice nor the
            // status changed.
            return commit;
        }

        public void UpdateJobTotalSlices(string idToken, int totalSlices)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireWriterLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var printingJob = GetJobById(idToken);
                    if (printingJob != null)
                    {
                        // Nothing is flushed here; the new total reaches storage only when a later
                        // flush writes this job.
                        printingJob.TotalSlices = totalSlices;
                    }
                }
            }
            catch (ApplicationException)
            {
            }
        }

        /// <summary>
        /// Writes the flag directly without the lock; the places that set IsQueueReady back to true
        /// undo it.
        /// </summary>
        public void MarkQueueBusy()
        {
            _canJobBePrinted = false;
        }

        public eErrorCode GetJobModelData(string idToken, out string fileToken, out string fileName, out bool canBeAdvancedInQueue, out bool isPff)
        {
            // Defaults are assigned first, so every out value is set even when the job is missing
            // or the lock throws.
            canBeAdvancedInQueue = false;
            fileToken = string.Empty;
            fileName = string.Empty;
            isPff = false;

            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var job = GetJobById(idToken);
                    if (job == null)
                    {
                        return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
                    }
                    // True only for NotStarted jobs, as decided by CanBeAdvancedInQueue.
                    canBeAdvancedInQueue = CanBeAdvancedInQueue(job);
                    fileToken = job.FileToken;
                    fileName = job.JobFileName;
                    isPff = job.IsPff;
                }
            }
            catch (ApplicationException)
            {
            }

            return eErrorCode.Success;
        }

        /// <returns>The first job in the current queue. Null if none exists</returns>
        public IReadOnlyJobDescriptor GetFirstJobInLine()
        {
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    // When the queue is ready, the next pending job is the candidate. Otherwise it
                    // is the order-1 job that holds the printer.
                    var firstJob = IsQueueReady ? _jobQueue.GetFirstPending() : _jobQueue.GetByOrder(FIRST_JOB_ORDER);
                    // A job whose PrintStartTime is later than now is not returned yet. For
                    // example, a job due at 10:05 yields null at 10:00 and is returned from 10:05
                    // on.
                    if (firstJob != null && firstJob.PrintStartTime.CompareTo(_clock.Now) <= 0)
                    {
                        if (firstJob.Status != eTrayState.Delayed)
                        {
                            return firstJob;
                        }
                        // A due Delayed job switches to NotStarted in memory, so later calls take
                        // the plain branch above. No Flush is done here.
                        firstJob.SetStatus(eTrayState.NotStarted, "");
                        _logger.Info($"Delayed job {firstJob.JobId}: starting now.");
                        return firstJob;
                    }
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (ApplicationException)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds the descriptor and reads the tray file for its snapshot, estimations, print mode
        /// and model list. It maps material keys to display names, then under the writer lock
        /// assigns the job's order and persists it. Only then is the job added to the queue.
        /// Returns the new JobId, or an empty string when an ApplicationException occurs inside the
        /// lock.
        /// </summary>
        public string AddJob(string id, string dirToken, string client, string hostName, int trayFlags, string trayName, Dictionary<string, string> resinNameToDisplayNameDic = null, int printStartDelaySeconds = 0, float wasteEstimationInGrams = 0.0f)
        {
            var job = new JobDescriptor(DBID_ABSENT,
                                        eTrayState.NotStarted,
                                        DBID_ABSENT,
                                        id,
                                        dirToken,
                                        trayFlags,
                                        printStartDelaySeconds);
            // A positive delay gives Delayed; zero or a negative delay gives NotStarted.
            job.SetStatus(printStartDelaySeconds > 0
                    ? eTrayState.Delayed
                    : eTrayState.NotStarted, "");
            job.WasteEstimationInGrams = wasteEstimationInGrams;

            // GetTrayInfo logs and returns a new TrayInfo on any failure, so AddJob continues with
            // that object's values.
            var trayInfo = GetTrayInfo(job.FileToken, job.IsPff);

            // Thrown before any lock is taken or anything is stored, so no job is created.
            if (trayInfo.SlicerType == (uint)SlicerType.KatanaSlicer && !_gpuCompatibility.CurrentGpuSupportsKatana())
            {
                throw new UnSupportedGPUException("ErrorCode.GPUDriverUpdate");
            }

            var estimationDataFromFile = trayInfo.EstimationData;
            job.TraySnapshotInBytes = trayInfo.SnapshotData;
            // Opens the archive separately from GetTrayInfo. A missing file gives two empty lists.
            var modelNamesAndQuantity = GetPrintJobModelNamesAndQuantity(job.FileToken);
            job.ModelNames = modelNamesAndQuantity.Item1;
            job.ModelQuantities = modelNamesAndQuantity.Item2;

            if (estimationDataFromFile != null)
            {
                job.EstDuration = TimeSpan.FromSeconds(estimationDataFromFile.EstimatedTimespan);
                job.SetJobMaterials(estimationDataFromFile.ModelResinNamesConsumptions, estimationDataFromFile.SupportResinNamesConsumptions);
                
                // Display names are appended in key order. A key without a mapping falls back to
                // the key itself, so both lists stay index-aligned. For example, keys A and B with
                // only A mapped to "Alpha" give "Alpha", "B" and one logged error.
                if (resinNameToDisplayNameDic != null)
                {
                    foreach (var materialKeyName in job.MaterialKeyNames)
                    {
                        if (resinNameToDisplayNameDic.ContainsKey(materialKeyName))
                        {
                            job.MaterialDisplayNames.Add(resinNameToDisplayNameDic[materialKeyName]);
                        }
                        else
                        {
                            _logger.Error($"Failed to find display name for material: {materialKeyName}");
                            job.MaterialDisplayNames.Add(materialKeyName);
                        }
                    }

                    foreach (var supportMaterialKeyName in job.SupportMaterialKeyNames)
                    {
                        if (resinNameToDisplayNameDic.ContainsKey(supportMaterialKeyName))
                        {
                            job.SupportMaterialDisplayNames.Add(resinNameToDisplayNameDic[supportMaterialKeyName]);
                        }
                        else
                        {
                            _logger.Error($"Failed to find display name for support material: {supportMaterialKeyName}");
                            job.SupportMaterialDisplayNames.Add(supportMaterialKeyName);
                        }
                    }
                }

                job.TotalSlices = 0; // will become available after job metadata will be acquired fron print system
                job.TimePerSlice = estimationDataFromFile.TimePerSlice;
                job.AccSliceTime = estimationDataFromFile.AccumulatedSliceTime.ToList();
                job.ConsumptionPerSlice = estimationDataFromFile.ResinConsumptionPerSlice;
            }

            job.PrintModeTypeId = trayInfo.PrintMode;
            job.SourceClient = client;
            job.SourceClientName = string.IsNullOrEmpty(hostName) ? "Unknown" : hostName;
            // When other jobs already use the same dirToken, the name is derived from the oldest
            // of them instead of trayName.
            job.JobFileName = GetJobNameFromToken(dirToken, trayName);
            job.CurrentSlice = 0;

            try
            {
                using (_readerWriterLockHelper.AcquireWriterLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    // Orders continue after the last pending job. For example, a last pending
                    // order of 3 gives the new job order 4, and an empty pending set gives order
                    // 1.
                    var lastPendingJob = _jobQueue.GetLastPending();
                    if (lastPendingJob == null)
                    {
                        job.Order = FIRST_JOB_ORDER;
                    }
                    else
                    {
                        // A delayed start is only accepted into an empty pending queue. A plain
                        // Exception is not caught below, so it reaches the caller and nothing is
                        // stored.
                        if (job.Status == eTrayState.Delayed)
                            throw new Exception("Cannot schedule delayed start if other jobs are queued");
                        job.Order = lastPendingJob.Order + 1;
                    }
                    // The job is appended to storage first to get its database id, and enters the
                    // in-memory queue only after that.
                    if (FlushNew(ref job))
                    {
                        _jobQueue.Add(job);
                        if (job.Status == eTrayState.Delayed)
                        {
                            _logger.Info($"Delayed job {job.JobId}: scheduled to print at {job.PrintStartTime:u}");

                            //Switch slicer if tray's slicer is different from what the printer is set with
                            if (trayInfo.SlicerType != _printerFactory.PrinterBridge.GetActiveSlicerType())
                            {
                                // For a delayed job, the printer is switched at scheduling time,
                                // and only to a slicer that the printer lists as available.
                                var availableSlicers = _printerFactory.PrinterBridge.GetAvailableSlicers();
                                // Slicer values are compared as uint, the same type
                                // TrayInfo.SlicerType uses.
                                if (availableSlicers.ToList().Exists((slicer) => (uint)slicer.Value == trayInfo.SlicerType))
                                {
                                    _printerFactory.PrinterBridge.SwitchSlicer(trayInfo.SlicerType);
                                }
                                else
                                {
                                    _logger.Error($"Trying to print using non exists slicer type {trayInfo.SlicerType}");
                                }
                            }
                        }
                    }
                }
            }
            catch (ApplicationException)
            {
                // The job may already have been appended by FlushNew when this path returns an
                // empty id.
                return string.Empty;
            }

            return job.JobId;
        }

        /// <summary>
        /// Each command handler runs inside this single writer lock. The handlers below take no
        /// lock of their own and rely on it.
        /// </summary>
        public eErrorCode Execute(JobOpCode cmd, string jobToken, string clientId, int? arg1 = null)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireWriterLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    switch (cmd)
                    {
                        case JobOpCode.Print: return Print(jobToken);
                        case JobOpCode.Stop: return Stop(jobToken);
                        case JobOpCode.Edit: return Edit(jobToken);
                        case JobOpCode.MoveUp: return MoveUp(jobToken);
                        case JobOpCode.MoveDown: return MoveDown(jobToken);
                        case JobOpCode.Delete: return Delete(jobToken);
                        case JobOpCode.MoveTop: return MoveTop(jobToken);
                        case JobOpCode.MoveBottom: return MoveBottom(jobToken);
                        case JobOpCode.DeleteAll: return DeleteAll();
                        // A missing argument becomes -1, which Resume treats as "keep the current
                        // slice".
                        case JobOpCode.Resume: return Resume(jobToken, arg1 ?? -1);
                        // SetNewStartDelay needs arg1; arg1.Value throws when it is null.
                        case JobOpCode.SetNewStartDelay: return SetNewStartDelay(jobToken, arg1.Value);
                        default: return eErrorCode.NoSuchError;
                    }
                }
            }
            catch (ApplicationException)
            {
            }
            // Reached only after an ApplicationException, for example a lock time-out.
            return eErrorCode.InternalError;
        }

        /// <summary>
        /// Check if the job can be 'restarted'
        /// </summary>
        /// <param name="idToken">The job's id token</param>
        /// <returns>eErrorCode.Success - the job can be restarted, eErrorCode.SpecifiedJobIdNotFoundErrorMessage - job is not found, eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage - job can't be restarted</returns>
        public eErrorCode CanBeRestarted(string idToken)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var job = GetJobById(idToken);
                    if (job == null)
                    {
                        return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
                    }
                    // Archived jobs, found through the archive fallback of GetJobById, qualify
                    // because of their OUT_OF_ORDER value, as do stopped or errored jobs.
                    if (job.Order == JobOrder.OUT_OF_ORDER || job.Status == eTrayState.Error || job.Status == eTrayState.Stopped)
                    {
                        return eErrorCode.Success;
                    }
                    return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
                }
            }
            catch (ApplicationException)
            {
            }
            // Reached only after an ApplicationException.
            return eErrorCode.QueueEmptyErrorMessage;
        }

        /// <summary>
        /// Out values are defaulted first and keep those defaults when the job is missing.
        /// </summary>
        public eErrorCode GetFileToken(string idToken, out string filePath, out string trayName, out int trayFlags, out float wasteEstimation)
        {
            filePath = string.Empty;
            trayName = string.Empty;
            trayFlags = 0;
            wasteEstimation = 0.0f;
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var job = GetJobById(idToken);
                    if (job == null)
                    {
                        return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
                    }
                    filePath = job.FileToken;
                    trayName = job.JobFileName;
                    trayFlags = job.TrayFlags;
                    wasteEstimation = job.WasteEstimationInGrams;
                }
            }
            catch (ApplicationException)
            {
            }
            return eErrorCode.Success;
        }

        public eErrorCode GetPrintingMode(string idToken, out int printingMode, out int sliceNumber)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var job = GetJobById(idToken);
                    if (job == null)
                    {
                        printingMode = 0;
                        sliceNumber = 0;
                        return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
                    }
                    printingMode = job.PrintModeTypeId;
                    sliceNumber = job.CurrentSlice;
                    return eErrorCode.Success;
                }
            }
            catch (ApplicationException)
            {
            }

            printingMode = 0;
            sliceNumber = 0;
            return eErrorCode.InternalError;
        }

        /// <summary>
        /// Workaround for resorting to the master file (the first job printing that file) if the jobDescriptor can't be found
        /// </summary>
        /// <param name="idToken">Job id token</param>
        /// <returns>snapshot image in bytes if exists, null in other case</returns>
        public byte[] GetJobSnapshot(string idToken)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var job = GetJobById(idToken);
                    if (job == null)
                    {
                        return null;
                    }
                    if (job != null && job.TraySnapshotInBytes != null)
                    {
                        return job.TraySnapshotInBytes;
                    }
                    // Takes the file name of FileToken, drops its first character and looks up a
                    // job with that id. For example, a token ending in "xABC" is looked up as
                    // "ABC".
                    var jobToken = Path.GetFileName(job.FileToken).Substring(1);
                    job = GetJobById(jobToken);
                    return job?.TraySnapshotInBytes;
                }
            }
            catch (ApplicationException)
            {
                return null;
            }
        }

        /// <summary>
        /// With no limit, all jobs are ordered by Order, with OUT_OF_ORDER jobs placed last via
        /// Int32.MaxValue and ties broken by StatusId. With a limit n, queued jobs by order come
        /// first, then the last n OUT_OF_ORDER jobs.
        /// </summary>
        public List<JobDescriptor> GetJobsSortedCopy(int? numberOfArchivedJobs)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var activeJobs = _jobQueue.GetAllActive();
                    var allJobs = _archivedJobs.Concat(activeJobs);
                    IEnumerable<JobDescriptor> result;
                    if (!numberOfArchivedJobs.HasValue)
                    {
                        result = allJobs.OrderBy(o => o.Order==JobOrder.OUT_OF_ORDER ? Int32.MaxValue : o.Order).ThenBy(o => o.StatusId);
                    }
                    else
                    {
                        //Get all active jobs
                        var actives = allJobs.Where(o => o.Order != JobOrder.OUT_OF_ORDER).OrderBy(o => o.Order);

                        //Get All 'past'/'archived' jobs limited by max number of jobs
                        var archived = allJobs.Where(o => o.Order == JobOrder.OUT_OF_ORDER);
                        // TakeLast keeps the final n in concatenation order, archived list first
                        // and active queue second. For example, archived a1, a2, a3 with n = 2
                        // keeps a2 and a3.
                        result = actives.Concat(archived.TakeLast(numberOfArchivedJobs.Value));
                    }                

                    // Materialised inside the reader lock, so the returned list is not affected by
                    // later queue changes.
                    return result.ToList();

                }
            }
            catch (ApplicationException)
            {
            }
            return new List<JobDescriptor>();
        }

        /// <summary>
        /// Returns the order-1 job only while a job holds the printer, or when the caller bypasses
        /// that check. Otherwise it returns null.
        /// </summary>
        public JobDescriptor GetCurrentJob(bool bypassQueueReadiness = false)
        {
            JobDescriptor curJob = null;
            try
            {
                if (!IsQueueReady || bypassQueueReadiness)
                {
                    using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                    {
                        curJob = _jobQueue.GetByOrder(FIRST_JOB_ORDER);
                    }
                }
            }
            catch (ApplicationException)
            {
            }
            return curJob;
        }

        public JobDescriptor GetJobState(string idToken)
        {
            JobDescriptor job = null;
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    job = GetJobById(idToken);
                }
            }
            catch (ApplicationException)
            {
            }
            return job;
        }

        /// <summary>
        /// Searches only the active queue, so archived jobs are not affected. Unlike the Error path
        /// in UpdatePrintingJobOngoingData, it leaves the readiness flag unchanged.
        /// </summary>
        public void SetJobError(string jobToken)
        {
            try
            {
                using (_readerWriterLockHelper.AcquireWriterLock(_rwJobDatumLock, _lockTimeOutTimeSpan))
                {
                    var job = _jobQueue.GetById(jobToken);

                    if (job != null)
                    {
                        Flush(eTrayState.Error, ref job);
                    }
                }
            }
            catch (ApplicationException)
            {
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// At startup, when no job has order 1, promotes the first job returned by
        /// GetFirstQueued(true) to order 1. The change is in memory only, and the readiness flag is
        /// not touched.
        /// </summary>
        private void TestAndSetQueueReadiness()
        {
            // case of unfinished print when service restart
            var onPrintJob = _jobQueue.GetByOrder(FIRST_JOB_ORDER);
            if (onPrintJob != null)
            {
                return;
            }

            // case of restart service, 
            // or unfinished queue re-activation after power interrupt
            var job = _jobQueue.GetFirstQueued(true);
            if (job == null)
            {
                return;
            }

            job.Order = FIRST_JOB_ORDER;
        }

        /// <summary>
        /// The active queue is searched first, so if an id were present in both places the active
        /// job would win.
        /// </summary>
        private JobDescriptor GetJobById(string idToken)
        {
            var result = _jobQueue.GetById(idToken);
            if (result == null)
            {
                result = _archivedJobs.FirstOrDefault(j => j.JobId == idToken);
            }
            return result;
        }

        /// <summary>
        /// Waits six seconds, then loads the archive list, excluding ids that are active at that
        /// moment. Each loaded job gets its tray snapshot and per-slice data. Being async void,
        /// nothing awaits it, so callers cannot tell when _archivedJobs has been replaced.
        /// </summary>
        private async void LazyLoadArchivedJobs()
        {
            //It will take a while for Common.Shared and Common.Data to be fully loaded & initiated
            const int lazyInitialClassesDelayMs = 6 * 1000;

            await Task.Delay(lazyInitialClassesDelayMs);
            var activeJobIds = _jobQueue.GetAllActive().Select(job => job.JobId);

            // The exclusion keeps a job from being listed twice by GetJobsSortedCopy, which
            // concatenates the archive with the active jobs.
            _archivedJobs = _dalProxy.GetArchivedJobList().Where(archivedJob => !activeJobIds.Contains(archivedJob.JobId));
            foreach (var job in _archivedJobs)
            {
                AddTrayInfoData(job);
            }
        }

        /// <summary>
        /// Only jobs that have not started can be reordered or advanced.
        /// </summary>
        private static bool CanBeAdvancedInQueue(JobDescriptor j)
        {
            return j.Status == eTrayState.NotStarted;
        }

        /// <summary>
        /// Returns the trimmed desired name unless the queue already holds jobs with the same
        /// dirToken. For example, two such jobs, the oldest named "Part", give "Part - Print (2)".
        /// The count covers existing siblings only.
        /// </summary>
        private string GetJobNameFromToken(string dirToken, string desiredJobName)
        {
            var result = desiredJobName.Trim();
            try
            {
                JobDescriptor[] siblings = _jobQueue.GetAllByFileToken(dirToken).OrderBy(j => j.CreationDate).ToArray();
                if (siblings.Length > 0)
                {
                    JobDescriptor first = siblings[0];
                    result = string.Format("{0} - Print ({1})", first.JobFileName, siblings.Length);
                }
            }
            catch (ArgumentException)
            {
                _logger.Error("Failed to get job name from token");
                // On ArgumentException from the queue lookup, the fixed name "Default" is used
                // instead.
                result = "Default";
            }
            
            return result;
        }

        /// <summary>
        /// Computes the error text from the job and the target state before setting the status,
        /// then persists the job.
        /// </summary>
        private void Flush(eTrayState newStatus, ref JobDescriptor job)
        {
            var error = _logging.GetTrayStateErrorMessage(ref job, newStatus, _printerFactory.PrinterBridge);
            job.SetStatus(newStatus, error);
            Flush(job);
        }

        /// <summary>
        /// Passing null writes every dirty job in the queue; otherwise only the given job is
        /// written.
        /// </summary>
        private void Flush(JobDescriptor specificJob = null)
        {
            if (specificJob != null)
            {
                FlushSpecificJob(specificJob);
            }
            else
            {
                FlushAllJobs();
            }
        }

        /// <summary>
        /// Sends all dirty queued jobs in one UpdateJobList call and marks them flushed only after
        /// it returns. If the call throws, they stay dirty. Archived jobs are not part of this set.
        /// </summary>
        private void FlushAllJobs()
        {
            var dirtyJobs = _jobQueue.GetAllDirty().ToArray();
            _dalProxy.UpdateJobList(dirtyJobs);
            foreach (var job in dirtyJobs)
            {
                job.SetFlushed();
            }
        }

        /// <summary>
        /// A clean job causes no storage call.
        /// </summary>
        private void FlushSpecificJob(JobDescriptor job)
        {
            if (!job.Dirty)
            {
                return;
            }
            _dalProxy.UpdateJobList(new List<JobDescriptor> { job });
            job.SetFlushed();
        }

        /// <summary>
        /// Returns false only for a null job, in which case AddJob does not queue it.
        /// </summary>
        private bool FlushNew(ref JobDescriptor specificJob)
        {
            if (specificJob == null)
            {
                return false;
            }
            // The id returned by AppendJob becomes the job's JobDbId, which
            // TryRefreshMaterialConsumption later uses.
            var jobDbId = _dalProxy.AppendJob(specificJob);
            specificJob.JobDbId = jobDbId;
            specificJob.SetFlushed();

            return true;
        }

        /// <summary>
        /// The print device finished printing the job
        /// </summary>
        /// <param name="idToken">Id of the completing job</param>
        private void PrintingJobCompleteEventHandler(string idToken)
        {
            // Looks only in the active queue; an unknown id leaves everything unchanged.
            var printingJob = _jobQueue.GetById(idToken);
            if (printingJob == null)
            {
                return;
            }

            // Job is printing complete: mark as inactive
            printingJob.Order = JobOrder.OUT_OF_ORDER;
            printingJob.SetStatus(eTrayState.PrintingFinished, "");
            // Sets the slice counter to the total, so a job with 500 slices reads 500 of 500.
            printingJob.CurrentSlice = printingJob.TotalSlices;

            // Defragment runs before the full flush, so any order changes it makes are written in
            // the same pass.
            _jobQueue.Defragment();
            Flush();

            // Frees the queue so that GetFirstJobInLine selects the next pending job.
            IsQueueReady = true;
        }

        /// <summary>
        /// Fetches the cartridge list as JSON over HTTP from the printer's materials statistics
        /// endpoint. Each entry is flagged as support material when its key is one of the job's
        /// support keys. Any exception gives false with a null array, and GetAndSaveResinsData then
        /// uses the local fallback.
        /// </summary>
        private bool TryGetResinsDataFromPiApi(JobDescriptor currentPrintingJob, out MaterialCartridgeMetadata[] resinsData)
        {
            try
            {
                // The host is the cached printer address and the port comes from configuration;
                // every call makes a new request.
                var url = $"http://{PrinterIpAddress}:{PolyJetIntelligencePort}/api/v1/stats/materials";
                using (var wb = new WebClient())
                {
                    // A body that deserialises to null becomes an empty list, so the method
                    // returns true with an empty array.
                    var polyJetIntelligencematerialInfoForCurrentPrintingJob = (JsonConvert.DeserializeObject<List<PolyJetIntelligenceMaterialsInfo>>(wb.DownloadString(url)) ?? new List<PolyJetIntelligenceMaterialsInfo>());
                    var materialCartridges = polyJetIntelligencematerialInfoForCurrentPrintingJob.Select(x => new MaterialCartridgeMetadata
                    {
                        MaterialName = x.MaterialKeyName,
                        MtlNumber = x.MtlNumber,
                        TagId = x.TagId,
                        IsSupportMaterial = currentPrintingJob.SupportMaterialKeyNames.Contains(x.MaterialKeyName)
                    });
                    resinsData = materialCartridges.ToArray();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A refused connection is logged at Info level; any other exception is logged at
                // Warn level with the exception.
                if (ExceptionHelper.IsConnectionRefusedException(ex))
                {
                    Logger.Instance.Info("Failed to get resins data from PolyJet Intelligence service. Will try to get the data from local folder.");
                }
                else //we don't have enough info about inner exception or whoever the caller is, in order to log as ERROR
                {
                    Logger.Instance.Warn("Failed to get resins data from PolyJet Intelligence service. Will try to get the data from local folder.", ex);
                }
                resinsData = null;
                return false;
            }
        }

        #endregion

        #region Command handlers
        /// <summary>
        /// Swaps orders with the first queued job rather than shifting the others. For example,
        /// with A=2, B=3, C=4, MoveTop(C) gives C=2, B=3, A=4. Only NotStarted jobs can move.
        /// </summary>
        private eErrorCode MoveTop(string jobId)
        {
            var requestedJob = _jobQueue.GetById(jobId);
            if (requestedJob == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            if (requestedJob.Status != eTrayState.NotStarted)
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }
            if (requestedJob.Order == FIRST_JOB_ORDER)
            {
                return eErrorCode.Success;
            }
            // The head job at order 1 is not part of this swap, because a request for it already
            // returned above.
            var firstPendingJob = _jobQueue.GetFirstQueued(false);
            if (firstPendingJob == null)
            {
                return eErrorCode.QueueEmptyErrorMessage;
            }
            if (requestedJob.Order == firstPendingJob.Order)
            {
                return eErrorCode.Success;
            }

            var tmp = firstPendingJob.Order;
            firstPendingJob.Order = requestedJob.Order;
            requestedJob.Order = tmp;

            Flush(firstPendingJob);
            Flush(requestedJob);

            return eErrorCode.Success;
        }

        /// <summary>
        /// Swaps orders with the last queued job. For example, with A=2, B=3, C=4, MoveBottom(A)
        /// gives C=2, B=3, A=4.
        /// </summary>
        private eErrorCode MoveBottom(string jobId)
        {
            var requestedJob = _jobQueue.GetById(jobId);
            if (requestedJob == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            if (requestedJob.Status != eTrayState.NotStarted)
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }
            var lastPendingJob = _jobQueue.GetLastQueued();
            if (lastPendingJob == null)
            {
                return eErrorCode.QueueEmptyErrorMessage;
            }
            if (requestedJob.Order == lastPendingJob.Order)
            {
                return eErrorCode.Success;
            }

            var tmp = lastPendingJob.Order;
            lastPendingJob.Order = requestedJob.Order;
            requestedJob.Order = tmp;

            Flush(lastPendingJob);
            Flush(requestedJob);

            return eErrorCode.Success;
        }
        /// <summary>
        /// The queue is replaced only after Flush, because FlushAllJobs reads the dirty jobs from
        /// the current queue.
        /// </summary>
        private eErrorCode DeleteAll()
        {
            _jobQueue.DeactivateAllJobs();
            Flush();
            // Any queue passed to the constructor is dropped here.
            _jobQueue = new JobQueue();
            IsQueueReady = true;
            return eErrorCode.Success;
        }

        /// <summary>
        /// Moves a running, waiting or paused job to Stopping. The readiness flag is set later,
        /// when a progress report brings Stopped.
        /// </summary>
        private eErrorCode Stop(string idToken)
        {
            var job = _jobQueue.GetById(idToken);

            if (job == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            // Other states return this error code.
            if (!job.Status.In(eTrayState.PrintingInProgress, eTrayState.Waiting, eTrayState.Paused))
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }

            Flush(eTrayState.Stopping, ref job);

            return eErrorCode.Success;
        }

        /// <summary>
        /// Moves a Stopped, Printing or Error job back to NotStarted.
        /// </summary>
        private eErrorCode Resume(string idToken, int sliceNo = -1)
        {
            var job = _jobQueue.GetById(idToken);

            if (job == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            if (job.Status != eTrayState.Stopped &&
                job.Status != eTrayState.Printing &&
                job.Status != eTrayState.Error)
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }

            // The slice is set before the flush, so the same write carries it. The default of -1
            // keeps the current slice.
            if (sliceNo >= 0)
            {
                _logger.Info($"Job resume called, JobId: {idToken}, slice number: {sliceNo.ToString()}");
                job.CurrentSlice = sliceNo;
            }

            Flush(eTrayState.NotStarted, ref job);

            return eErrorCode.Success;
        }

        /// <summary>
        /// Only applies to jobs that are still Delayed.
        /// </summary>
        private eErrorCode SetNewStartDelay(string idToken, int startDelayInSeconds)
        {
            var job = _jobQueue.GetById(idToken);
            if (job == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            if (job.Status != eTrayState.Delayed)
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }
            // The new start time is set before the status flush, so both are written together. A
            // positive delay keeps the job Delayed; zero or less makes it NotStarted at once.
            job.SetPrintDelayFromNow(startDelayInSeconds);
            Flush(startDelayInSeconds > 0 ? eTrayState.Delayed : eTrayState.NotStarted, ref job);
            _logger.Info(
                startDelayInSeconds > 0
                    ? $"Delayed job {job.JobId}: rescheduled to print at {job.PrintStartTime:u}"
                    : $"Delayed job {job.JobId}: rescheduled to print now.");
            return eErrorCode.Success;
        }
        #endregion

        #region Tray info & file helpers
        /// <summary>
        /// Used for archived jobs: fills the snapshot and the per-slice time and consumption lists.
        /// Nothing is flushed.
        /// </summary>
        private void AddTrayInfoData(JobDescriptor job)
        {
            var trayInfo = GetTrayInfo(job.FileToken, job.IsPff);
            job.TraySnapshotInBytes = trayInfo.SnapshotData;

            var estimationDataFromFile = trayInfo.EstimationData;
            if (estimationDataFromFile != null)
            {
                job.AccSliceTime = estimationDataFromFile.AccumulatedSliceTime.ToList();
                job.ConsumptionPerSlice = estimationDataFromFile.ResinConsumptionPerSlice;
            }
        }

        /// <summary>
        /// Never throws. Any reader failure is logged as fatal and a new TrayInfo is returned.
        /// </summary>
        private TrayInfo GetTrayInfo(string fileToken, bool isPff)
        {
            TrayInfo trayInfo;

            try
            {
                // PFF trays are read without a path; other trays are read from the upload folder
                // joined with the file token.
                if (isPff)
                {
                    trayInfo = _trayInfoReader.ReadPffTray();
                }
                else
                {
                    string filePath = Path.Combine(_macAddressUploadFilesPath, fileToken);
                    trayInfo = _trayInfoReader.ReadObjzfTray(filePath);
                }
            }
            catch (Exception exc)
            {
                _logger.Fatal("Failed to get tray info: snapshot, print mode and estimations from objzf file", exc);
                trayInfo = new TrayInfo();
            }

            return trayInfo;
        }

        private IEnumerable<string> GetValues(ZipArchive objzfFile, string keyToSearch)
        {
            var values = new List<string>();
            // Reads the first entry whose extension is the OBJTF tray file, as UTF-16 text. A
            // missing entry makes First throw.
            using (StreamReader reader = new StreamReader(objzfFile.Entries.First(x => "." + eFileTrayType.OBJTF.ToString() == Path.GetExtension(x.Name)).Open(), System.Text.Encoding.Unicode))
            {
                // Every line that contains the key is followed by its value line. The value is
                // that next line with the "Value " prefix removed.
                while (!reader.EndOfStream)
                {
                    if (reader.ReadLine().Contains(keyToSearch))
                    {
                        // For example, a value line "Value C:\m\part.stl" yields "C:\m\part.stl".
                        var value = reader.ReadLine().Substring("Value ".Length);
                        values.Add(value);
                    }
                }

                // An archive without the key yields an empty list and a warning, not an exception.
                if (values.Count == 0)
                {
                    _logger.Warn($"No {keyToSearch} found in objzf archive");
                }
            }
            return values;
        }

        /// <summary>
        /// Tries the network source first and the embedded batch file second. Any exception,
        /// including from the fallback, is logged and swallowed.
        /// </summary>
        private void GetAndSaveResinsData(JobDescriptor j)
        {
            try
            {
                MaterialCartridgeMetadata[] resinsData;
                if (!TryGetResinsDataFromPiApi(j, out resinsData))
                {
                    resinsData = _embeddedFilesHandler.GetResinsDataFromEmbeddedBatchFile(j);
                }

                // An empty result leaves the job's existing cartridge numbers unchanged.
                if (resinsData.Length != 0)
                {
                    j.CartridgeMtlNumbers = resinsData.ToList();
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"Failed to get last printed job's material numbers.", e);
            }
        }

        /// <summary>
        /// Book keeping (and acquiring) of each model's name with quantity
        /// </summary>
        /// <param name="fileToken">Objzf/Polyjet file name, acquired by spool command </param>
        /// <returns>List of model names along their print quantity</returns>
        public Tuple<List<string>, List<int>> GetPrintJobModelNamesAndQuantity(string fileToken)
        {
            // The two lists are filled in pairs, so index i of the names matches index i of the
            // quantities. A missing file or an exception gives empty lists.
            var jobModelsNames = new List<string>();
            var jobModelQuantities = new List<int>();

            try
            {
                var jobFilePath = Path.Combine(_macAddressUploadFilesPath, fileToken);
                if (File.Exists(jobFilePath))
                {
                    using (var objzfArchive = ZipFile.OpenRead(jobFilePath))
                    {
                        var modelPaths = GetValues(objzfArchive, MODEL_PATH_ENTRY_KEY);
                        // Project file may have many instances of the same model, this cant separate them
                        foreach (var model in modelPaths.GroupBy(path => path))
                        {
                            // Identical paths are grouped in first-seen order. For example, paths
                            // a/x.stl, a/x.stl, b/y.stl give names x.stl, y.stl with quantities 2,
                            // 1.
                            jobModelsNames.Add(Path.GetFileName(model.Key));
                            jobModelQuantities.Add(model.Count());
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Fatal("Failed to get list of job models:", exc);
            }
            return new Tuple<List<string>, List<int>>(jobModelsNames, jobModelQuantities);
        }

        /// <summary>
        /// Returns false unless the printer reports an advanced slicer and the job is active.
        /// Consumptions read by JobDbId overwrite or add entries in MaterialConsumptions in memory
        /// only, without a Flush.
        /// </summary>
        public bool TryRefreshMaterialConsumption(string idToken)
        {
            if (_printerFactory.PrinterBridge.IsAdvancedSlicer())
            {
                var jobData = _jobQueue.GetById(idToken);
                if (jobData != null)
                {
                    var materialConsumption = _dalProxy.GetMaterialConsumptions(jobData.JobDbId);
                    if (jobData != null)
                    {
                        // An empty consumption set still returns true.
                        materialConsumption.ToList().ForEach(material =>
                            jobData.MaterialConsumptions[material.Key] = material.Value);
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
