/*
 * Wraps one ORIGIN printer behind the IOriginPrinter interface and keeps a cached PrinterStatus.
 * Callers read that status through Status, and AsyncBuildPrinterStatus replaces it after querying
 * IOriginAPI. The constructor fills identity and properties from an OriginPrinterModel, creates
 * the job queue with a shared job image cache, and starts a first Ping. Ping and the poller's
 * RefreshCache drive status rebuilds; a rebuild that finds printer info marks the printer
 * connected and, the first time only, loads all queues. Delete, reorder and submit call the API,
 * then refresh the queue object that is handed back to callers.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using PrinterDriverORIGIN.Converters;
using PrinterDriverORIGIN.Models;
using PrinterDriverORIGIN.Services;
using PrinterService;
using PrinterService.NetworkUtilities;
using PrinterService.Protobuf;
using PrinterService.PSUtil;
using Packdata = PrinterDriverORIGIN.Packdata;
using PrinterStatus = PrinterService.PrinterStatus;
using PrintJob = PrinterService.PrintJob;
using PrinterDriverORIGIN.Interfaces;

#endregion

namespace PrinterDriverORIGIN
{
    /// <summary>
    ///     Represent an Origin printer
    /// </summary>
    public class PrinterORIGIN : IOriginPrinter
    {
        #region Declarations

        /// <summary>
        /// Wraps the NLog class logger built in the constructor; every log call in this class goes
        /// through it.
        /// </summary>
        private readonly OriginLogger Logger;
        /// <summary>
        /// Created once in the constructor and returned by JobQueue, DeleteQueuedJob and
        /// ReorderPrinterQueue, so callers always hold the same queue instance that the refresh
        /// calls act on.
        /// </summary>
        private readonly PrinterQueueORIGIN _currentQueue;
        private readonly IOriginAPI _originAPI;

        /// <summary>
        /// Last built status; after construction it is written and read only under _statusLock,
        /// starting as a Disconnected, NotOperational placeholder.
        /// </summary>
        private PrinterStatus _printerStatus;
        /// <summary>
        /// Set once the first successful status build has refreshed all queues, so later builds
        /// skip that refresh.
        /// </summary>
        private bool _init;
        /// <summary>
        /// The same instance is passed to the queue in the constructor, and GetJobImage reads
        /// images from it.
        /// </summary>
        private OriginJobImageCache _originJobImageCache;


        #endregion

        #region Properties

        public string IpAddress { get; private set; }

        public string Name { get; private set; }

        public string Vendor { get; private set; }

        public string Model { get; private set; }

        public string FirmwareVersion { get; private set; }

        public string Technology { get; private set; }

        public string ApiVersion { get; private set; }

        public string Version { get; private set; }

        public uint MaterialPrecision { get; private set; }

        public bool Authenticated { get; private set; }

        /// <summary>
        /// Set false by the constructor and by HandleOfflinePrinter, and set true only when a
        /// status build finds printer info; Ping uses a false value to detect a printer coming back
        /// online.
        /// </summary>
        public bool Connected { get; private set; }

        public bool ConnectedLocally { get; private set; }

        /// <summary>
        /// Updated by the network check in HandleOfflinePrinter and set true when a status build
        /// finds printer info; it keeps its old value when the IP address is empty.
        /// </summary>
        public bool Reachable { get; private set; }

        /// <summary>
        /// Taken from the API's UpdatedAt, Unix time in milliseconds, at construction and on each
        /// successful status build.
        /// </summary>
        public DateTime LastSeenOnline { get; private set; }

        public string SerialNumber { get; private set; }

        public PropertyCollection PrinterProperties { get; }

        public Dictionary<string, string> CustomDisplayableProperties { get; set; }

        public ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }

        /// <summary>
        /// PrinterOffline is raised by HandleOfflinePrinter after a failed Ping; PrinterBackOnline
        /// is raised by Ping after a rebuild when the printer had been flagged as not connected.
        /// </summary>
        public event PrinterOfflineHandler PrinterOffline;
        public event PrinterBackOnlineHandler PrinterBackOnline;

        #endregion

        /// <summary>
        /// The API model's id becomes both SerialNumber and UniqueId, which every API call in this
        /// class uses to address the printer.
        /// </summary>
        public PrinterORIGIN(OriginPrinterModel printerInfo, IOriginAPI originAPI)
        {
            _originJobImageCache = new OriginJobImageCache();
            Logger = new OriginLogger(LogManager.GetCurrentClassLogger());
            
            SerialNumber = printerInfo.Id.ToString();
            UniqueId = SerialNumber;
            Name = printerInfo.Name;
            IpAddress = printerInfo.Ip;
            LastSeenOnline = DateTimeUtil.UnixTimeStampMillisecondsToDateTime((ulong)printerInfo.UpdatedAt);
            FirmwareVersion = printerInfo.FirmwareVersion;
            
            Vendor = "ORIGIN";
            Model = OriginPrinterModelFactory.GetModel(printerInfo);
            Technology = "p3";
            MaterialPrecision = 3;
            Authenticated = true;
            Connected = false;
            // Until a status build succeeds, Status returns this placeholder with no current job.
            _printerStatus = new PrinterStatus
                             {
                                 State = "Disconnected",
                                 GenericState = GenericPrinterState.NotOperational,
                                 CurrentPrintJob = null,
                             };

            PrinterProperties = new PropertyCollection();
            // PrinterProperties must exist before this call, because the call adds entries to it.
            BuildPrinterProperties(printerInfo);
            CustomDisplayableProperties = new Dictionary<string, string>();
           
            // The queue and this class share the one image cache, and the queue addresses the
            // printer by SerialNumber.
            _currentQueue = new PrinterQueueORIGIN(originAPI, _originJobImageCache, SerialNumber);
            Capabilities = PrinterCapabilities();
            // _originAPI must be assigned before Ping below, because Ping calls it straight away.
            _originAPI = originAPI;
            // The returned task is not awaited, so the constructor returns without waiting for the
            // first check. A failing check marks the printer offline and may raise PrinterOffline;
            // a passing one rebuilds the status, because Connected starts false.
            Ping(CancellationToken.None);
        }

        /// <summary>
        /// Copies resolution, tray and domain data into PrinterProperties, logging rather than
        /// throwing when a part is missing.
        /// </summary>
        private void BuildPrinterProperties(OriginPrinterModel printerInfo)
        {
            // Resolution values are added only when the resolution reports itself valid. A
            // reported error is logged, and a missing resolution adds nothing and logs nothing.
            if (printerInfo.Config?.Resolution?.IsValid == true)
            {
                PrinterProperties.AddIfValid("pixelSizeMicrons", printerInfo.Config.Resolution.PixelSizeMicrons);
                PrinterProperties.AddIfValid("heightPixels", printerInfo.Config.Resolution.HeightPixels);
                PrinterProperties.AddIfValid("widthPixels", printerInfo.Config.Resolution.WidthPixels);
            }
            else if (printerInfo.Config?.Resolution?.Error != null)
            {
                Logger.Error(printerInfo.Config.Resolution.Error, "Resolution formatting failed for printer : "+printerInfo.Name);
            }

            if (printerInfo.Tray != null)
            {
                PrinterProperties.AddIfValid("trayName", printerInfo.Tray.Name);
                PrinterProperties.AddIfValid("trayLength", printerInfo.Tray.Length);
                PrinterProperties.AddIfValid("trayWidth", printerInfo.Tray.Width);
            }
            else
            {
                Logger.Warn("Failed to fetch tray type info for printer : "+printerInfo.Name);
            }
            
            // The domain is stored as its integer value, and only when the segment text is not
            // blank.
            if (!string.IsNullOrWhiteSpace(printerInfo.Segment))
            {
                PrinterProperties.AddIfValid("domain", (int)printerInfo.Domain);
            }
            else
            {
                Logger.Warn("Failed to printer segment for printer : "+printerInfo.Name);
            }
        }

        /// <summary>
        /// Fetches printer info for UniqueId and turns the first entry into a PrinterStatus; with
        /// no entry it returns an error status without touching Connected or Reachable.
        /// </summary>
        private async Task<PrinterStatus> BuilPrinterStatus()
        {
            var printerInfos = await _originAPI.PrintersInfo(UniqueId);
            
            Logger.Info("Get printer status");
            var printerInfo = printerInfos?.FirstOrDefault();
            if (printerInfo != null)
            {
                PrintJob currentPrintJob = null;
                // Without an active print, CurrentPrintJob stays null.
                if (printerInfo.ActivePrint != null)
                {
                    // Integer division truncates: TimeElapsedMs 150000 gives 150000/1000/60 = 2
                    // minutes, and the start time is the current Unix time minus 150 seconds.
                    var elapsedTimeMins = (UInt64) printerInfo.ActivePrint.TimeElapsedMs / 1000 / 60;
                    var startTime = DateTimeUtil.CurrentUtcUnixTimestamp() - (UInt64) printerInfo.ActivePrint.TimeElapsedMs / 1000;
                    // Progress arrives as a percentage and is scaled to a fraction, so 45 becomes
                    // 0.45. The estimate adds TimeRemaining divided by 60 to the elapsed minutes,
                    // so 2 elapsed and 600 remaining give 12. Start and submit time both use the
                    // derived start time.
                    currentPrintJob = new PrintJob
                                      {
                                          Filename = printerInfo.ActivePrint.Name,
                                          Progress = printerInfo.ActivePrint.Progress / 100d,
                                          JobId = printerInfo.ActivePrint.JobId,
                                          StartTime = startTime,
                                          SubmitTime = startTime,
                                          ElapsedBuildTimeInMins = elapsedTimeMins,
                                          EstimatedBuildTimeInMins =
                                              elapsedTimeMins + (UInt64) printerInfo.ActivePrint.TimeRemaining / 60,
                                          CustomDisplayableProperties = new HashSet<CustomDisplayableProperty>
                                                                        {
                                                                            new CustomDisplayableProperty
                                                                            {
                                                                                // The print id is shown as a displayable property,
                                                                                // separate from JobId.
                                                                                Key = "Print ID",
                                                                                Value = printerInfo.ActivePrint.PrintId,
                                                                            }
                                                                        },
                                      };
                }

                // GenericState is mapped from the raw status text by StateConverter, while State
                // keeps the text unchanged.
                var status = new PrinterStatus
                             {
                                 CurrentPrintJob = currentPrintJob,
                                 GenericState = StateConverter.Convert(printerInfo.Status),
                                 State = printerInfo.Status,
                                 MaterialInfo = null,
                                 Warnings = new List<Warning>(),
                                 SystemTime = 1,
                             };
                MaterialPrecision = 3;
                // Reaching this point means the API returned info, so the printer counts as
                // connected and reachable; Ping relies on Connected to decide whether to raise
                // PrinterBackOnline.
                Connected = true;
                Reachable = true;
                LastSeenOnline = DateTimeUtil.UnixTimeStampMillisecondsToDateTime((ulong)printerInfo.UpdatedAt);
                
                // Later builds return here, so only the first successful build loads all queues.
                if (_init)
                {
                    return status;
                }
                
                // If this refresh throws, _init stays false and the next build tries again.
                await _currentQueue.RefreshAllQueues();
                _init = true;

                return status;
            }
            
            Logger.Info("No printer status will create printer status error");
            return new PrinterStatus
                   {
                       CurrentPrintJob = null,
                       GenericState = GenericPrinterState.Error,
                       State = "error",
                       MaterialInfo = null,
                       Warnings = new List<Warning>(),
                       SystemTime = 1,
                   };
        }

        #region Methods
        /// <summary>
        /// _statusLock guards _printerStatus, so Status never reads it while
        /// AsyncBuildPrinterStatus is swapping it.
        /// </summary>
        private readonly object _statusLock = new object();
        private readonly object _imageLock = new object();

        /// <summary>
        /// Holds the same value as SerialNumber, set in the constructor.
        /// </summary>
        public string UniqueId { get; private set; }

        public Task<bool> Authenticate(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Deletes the job through the API and refreshes the queue's jobs only when the API reports
        /// success; the same queue object is returned either way.
        /// </summary>
        public async Task<IPrinterQueue> DeleteQueuedJob(string jobId)
        {
            var isSuccessful = await _originAPI.DeleteJob(UniqueId, jobId);
            if (isSuccessful)
            {
                await _currentQueue.RefreshJobs();
            }
            
            return _currentQueue;
        }

        public void DeserializeData(object data)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetCameraImage(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string[]> GetCameraImages(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetConfig(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken)
        {
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Serves images from the shared cache without any API call; a missing entry or a null
        /// image gives an empty string.
        /// </summary>
        public Task<string> GetJobImage(string jobId, CancellationToken cancellationToken)
        {
            return _originJobImageCache.TryGetJobImage(jobId, out var imageContent) && imageContent != null
                       ? Task.FromResult(imageContent)
                       : Task.FromResult(string.Empty);
        }

        public Task<string> GetJobLog(CancellationToken cancellationToken)
        {
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Passes SerialNumber and maxJobCount to the API. It then hands the MyPrints list, the
        /// watermark and an empty metadata dictionary to PrinterHistoryORIGIN.ProcessResponse,
        /// which builds the result.
        /// </summary>
        public async Task<IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken,
                                                             int maxJobCount,
                                                             string watermark)
        {
            var printerHistoryMetaData = new Dictionary<string, string>();

            Logger.Info($"Get printer history with serial number: {SerialNumber}");

            var historyResponse = await _originAPI.GetPrinterHistory(SerialNumber, maxJobCount);
            return PrinterHistoryORIGIN.ProcessResponse(watermark, historyResponse.MyPrints, printerHistoryMetaData);
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark,
                                                             string requestType,
                                                             CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetSupportFiles(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the queue without refreshing it, so it holds whatever the last refresh loaded.
        /// </summary>
        public IPrinterQueue JobQueue()
        {
            return _currentQueue;
        }

        public Task<Tuple<bool, PrinterStatus>> Pause(string userName, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks printer health through the API. A failed check marks the printer offline; a
        /// passing check on a printer flagged as not connected rebuilds the status before raising
        /// PrinterBackOnline.
        /// </summary>
        public async Task<bool> Ping(CancellationToken cancellationToken)
        {
            var isOk = await _originAPI.PrinterStatusOk(UniqueId);
            Logger.Info("Check printer status");

            if (!isOk)
            {
                HandleOfflinePrinter();
                return false;
            }

            // A printer that was flagged as not connected is back online:
            // refresh the cached status before raising the back-online event
            if (!Connected)
            {
                Logger.Info("printer is back online refresh cache");
                // The rebuild also sets Connected true when printer info comes back, so the next
                // passing Ping skips this block.
                await AsyncBuildPrinterStatus();
                PrinterBackOnline?.Invoke(this);
            }

            return isOk;
        }

        /// <summary>
        /// Marks the printer disconnected, checks network reachability by IP and raises
        /// PrinterOffline for any subscribers.
        /// </summary>
        private void HandleOfflinePrinter()
        {
            Connected = false;
            
            Logger.Info("Try to ping to the computer to see if it is reachable");
            // Without an IP there is nothing to reach, so Reachable keeps its old value and
            // PrinterOffline is not raised.
            if (string.IsNullOrEmpty(IpAddress))
            {
                return;
            }

            // retry since it seems that the first ping can fail locally sometimes
            Reachable = NetworkUtility.CouldBeReached(IpAddress, NetworkUtility.Default_TTL, 3, 5000);
            // Only this second result is kept, as it overwrites the first; both calls run
            // synchronously on the calling thread.
            Reachable = NetworkUtility.CouldBeReached(IpAddress, NetworkUtility.Default_TTL, 3, 5000);
            // Checking for null first avoids invoking an event that has no subscribers.
            if (PrinterOffline == null)
            {
                return;
            }

            PrinterOffline(this);
        }

        /// <summary>
        /// async void: the poller calls this without awaiting, so exceptions from the status build
        /// are caught and logged here.
        /// </summary>
        public async void RefreshCache()
        {
            try
            {
                await AsyncBuildPrinterStatus();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Refresh Cache Failed for printer : " + Name);
            }
        }

        /// <summary>
        /// The API call runs outside the lock so readers of Status are not held up; only the
        /// reference swap is locked.
        /// </summary>
        private async Task AsyncBuildPrinterStatus()
        {
            var printerStatus = await BuilPrinterStatus();
            lock (_statusLock)
            {
                _printerStatus = printerStatus;
            }
        }

        /// <summary>
        /// Only the job id reaches the API's BumpPrintJob; oldPosition and newPosition are not
        /// sent. The queue's jobs are refreshed on success, and a warning is logged otherwise.
        /// </summary>
        public async Task<IPrinterQueue> ReorderPrinterQueue(string jobId,
                                                             int oldPosition,
                                                             int newPosition,
                                                             CancellationToken cancellationToken)
        {
            var isSuccessful = await _originAPI.BumpPrintJob(SerialNumber, jobId);
            if (isSuccessful)
            {
                await _currentQueue.RefreshJobs();
            }
            else
            {
                Logger.Warn($"Failed to ReorderPrinterQueue for printer: {SerialNumber}");
            }

            return _currentQueue;
        }

        public Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendFirmwareFile(string filePath,
                                                    string username,
                                                    string backOfficeKey,
                                                    CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendLicenseFile(string filePath,
                                                   string username,
                                                   string backOfficeKey,
                                                   CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendSetupCode(string setupCode,
                                                 string username,
                                                 string backOfficeKey,
                                                 CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public object SerializeData()
        {
            return null;
        }

        public Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> SetNewJobStartDelay(string jobId,
                                                       int startDelayInSeconds,
                                                       CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string userName,
                                                               StandByMode mode,
                                                               CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the cached status without any API call, so it is only as fresh as the last build
        /// by Ping or RefreshCache.
        /// </summary>
        public PrinterStatus Status()
        {
            lock(_statusLock)
            {
                return _printerStatus;
            }
        }

        /// <summary>
        /// Lists the five capabilities this printer reports, all set true; any capability not
        /// listed is absent from the dictionary.
        /// </summary>
        private ReadOnlyDictionary<PrinterCapability, bool> PrinterCapabilities()
        {
            return new ReadOnlyDictionary<PrinterCapability, bool>(
                new Dictionary<PrinterCapability, bool>
                {
                    {PrinterCapability.Ping, true},
                    {PrinterCapability.JobQueue, true},
                    {PrinterCapability.CancelPrint, true},
                    {PrinterCapability.SubmitPrint, true},
                    {PrinterCapability.CreateSupportStructures, true},
                });
        }

        /// <summary>
        /// Reads a JSON file into Packdata, asks the API to create a job for this printer,
        /// refreshes the queue and returns a PrintJob describing the new job. On an unreadable file
        /// or a failed creation it returns an empty PrintJob.
        /// </summary>
        public async Task<PrintJob> SubmitPrintJob(string filePath,
                                                   string owner,
                                                   string jobName,
                                                   Dictionary<string, string> options,
                                                   CancellationToken cancellationToken)
        {
            // Bounds the creation attempts: each failure decrements this count and waits one
            // second, so after 15 failed attempts the loop stops, roughly 15 seconds in.
            var retryJobCreationCount = 15;
            Packdata packData = null;
            JobData originPrintJobData = null;

            try
            {
                // Read and parse failures are both caught and logged, leaving packData null.
                var jsonFileText = System.IO.File.ReadAllText(filePath);
                packData = JsonConvert.DeserializeObject<Packdata>(jsonFileText);
            }
            catch (Exception)
            {
                Logger.Warn("Failed DeserializeObject file: " + filePath);
            }

            if (packData == null)
            {
                return new PrintJob();
            }

            do
            {
                // The job targets this printer alone, by SerialNumber; the other fields come from
                // the pack file.
                originPrintJobData =
                    await _originAPI.CreateJob(
                        new CreateJobModel
                        {
                            MaterialId = packData.MaterialId,
                            ModelId = packData.ModelId,
                            PrinterIds = new [] { SerialNumber },
                            ZResolution = packData.ZResolution ,
                            SlicerZCompensation = packData.SlicerZCompensation,
                            TrayType = packData.TrayType
                        });

                // A null response and a null CreateJob both count as a failed attempt.
                if (originPrintJobData == null || originPrintJobData.CreateJob == null)
                {
                    retryJobCreationCount--;
                    await Task.Delay(1000);
                }
            }
            while ((originPrintJobData == null || originPrintJobData.CreateJob == null) && retryJobCreationCount > 0);

            if (originPrintJobData == null || originPrintJobData.CreateJob == null)
            {
                Logger.Error(new Exception("CreateJob Failed"), "CreateJob Failed");
                return new PrintJob();
            }

            // Refreshed before returning, so the queue reloads after the job is created.
            await _currentQueue.RefreshJobs();

            var createJob = originPrintJobData.CreateJob;

            // The returned job has not started: its times and progress are zero and SubmitTime is
            // now. The API's job id serves as both JobId and GeneratedUniqueId, and
            // EstimatedBuildTimeInMins is the API's PrintTime cast to an unsigned integer.
            return new PrintJob
            {
                ElapsedBuildTimeInMins = 0,
                EndTime = 0,
                EstimatedBuildTimeInMins = (UInt64)createJob.PrintTime,
                Filename = filePath,
                JobId = createJob.Id,
                Owner = createJob.OwnerId,
                Progress = 0,
                StartTime = 0,
                SubmitTime = DateTimeUtil.CurrentUtcUnixTimestamp(),
                GeneratedUniqueId = createJob.Id
            };
        }

        /// <summary>
        /// Each helper looks up one key in options and returns null when the key is absent; this
        /// one wraps the value in a one-element array.
        /// </summary>
        private IEnumerable<string> GetPrinterIds(Dictionary<string, string> options)
        {
            if (options.TryGetValue("printer_id", out var printerId))
            {
                return new[] {printerId};
            }

            return null;
        }

        private string GetModelId(Dictionary<string, string> options)
        {
            if (options.TryGetValue("model_id", out var modelId)) return modelId;

            return null;
        }

        private string GetMaterialId(Dictionary<string, string> options)
        {
            if (options.TryGetValue("material_id", out var materialId)) return materialId;

            return null;
        }

        public Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both refreshers delegate to the queue; the poller's slow timer calls them for each
        /// ORIGIN printer.
        /// </summary>
        public async Task RefreshJobs()
        {
            await _currentQueue.RefreshJobs();
        }
        
        public async Task RefreshHistory()
        {
            await _currentQueue.Refreshistory();
        }

        #endregion
    }
}
