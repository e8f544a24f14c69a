/*
 * Represents one PBF printer reached through an IPrinterServiceWrapperPBF and keeps a cached copy
 * of its profile, status and capabilities. A printer is built either live by CreateFromIpAddress,
 * which refreshes the profile and then the status before returning, or offline by CreateFromCache,
 * which copies stored fields and stays disconnected. Refreshes and pings feed
 * ConnectionStateChange, which sets Connected and Reachable and raises PrinterBackOnline or
 * PrinterOffline only on a real transition. Printing, history, sanitized logs and support files
 * are forwarded to the wrapper or helper classes, while many other operations throw instead of
 * contacting the printer.
 */
using Newtonsoft.Json;
using NLog;
using PrinterService;
using PrinterService.PSUtil;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterDriverPBF
{
    public class PrinterPBF : IPrinterRemote
    {
        /// <summary>
        /// Passed to the wrapper's Ping and, by default, to the isPBFPrinter probe as their timeout
        /// value.
        /// </summary>
        public const int PingTimeout = 10000;
        private readonly PBFLogger Logger;
        /// <summary>
        /// Used for all printer calls. When the constructor gets none, it defaults to a
        /// PrinterServiceWrapperPBF built on IpAddress.
        /// </summary>
        private IPrinterServiceWrapperPBF _printerServiceWrapper;
        /// <summary>
        /// Created once in the constructor and never replaced, so JobQueue always returns this same
        /// instance.
        /// </summary>
        private readonly PrinterQueuePBF _currentQueue;
        /// <summary>
        /// Written under _statusLock by SetConnected and RefreshStatus; the constructor's
        /// SetConnected(false) gives it its first value.
        /// </summary>
        private PrinterStatus _currentStatus;
        private object _statusLock = new object();

        public string IpAddress { get; private set; }
        public string UniqueId { get; private set; }
        public string Name { get; private set; }
        public string Model { get; private set; }

        /// <summary>
        /// Fixed to the driver name "PBF" for every printer of this class.
        /// </summary>
        public string Vendor { get; } = PrinterDriverPBF.DRIVER_NAME;

        public string FirmwareVersion { get; private set; }
        public string Technology { get; private set; }
        public string ApiVersion { get; private set; }

        public string Version { get; private set; }

        public bool Authenticated { get; private set; }
        public bool Connected { get; private set; }
        public bool ConnectedLocally { get; private set; }
        public bool Reachable { get; private set; }

        public DateTime LastSeenOnline { get; private set; }

        public string SerialNumber { get; private set; }
        public PropertyCollection PrinterProperties { get; private set; }

        public Dictionary<string, string> CustomDisplayableProperties { get; set; }

        public ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }

        public event PrinterOfflineHandler PrinterOffline;
        public event PrinterBackOnlineHandler PrinterBackOnline;
        public uint MaterialPrecision { get; } = 1;

        /// <summary>
        /// IpAddress is assigned before the wrapper is built, because the default wrapper is
        /// created from it. SetConnected(false) sets up a Disconnected status without raising
        /// PrinterOffline, since it bypasses ConnectionStateChange.
        /// </summary>
        private PrinterPBF(string ipAddress, IPrinterServiceWrapperPBF printerServiceWrapper = null)
        {
            Logger = new PBFLogger(LogManager.GetCurrentClassLogger(), ipAddress);
            IpAddress = ipAddress;
            _printerServiceWrapper = printerServiceWrapper ?? new PrinterServiceWrapperPBF(IpAddress);
            Authenticated = true;
            SetConnected(false);
            _currentQueue = new PrinterQueuePBF();
            PrinterProperties = new PropertyCollection();
            Technology = "saf";
        }

        /// <summary>
        /// Probes through a separate, short-lived wrapper, so the check can run before any
        /// PrinterPBF exists.
        /// </summary>
        public static Task<bool> isPBFPrinter(string ipAddress, int pingTimeout = PrinterPBF.PingTimeout)
        {
            return new PrinterServiceWrapperPBF(ipAddress).IsPBFPrinter(pingTimeout);
        }
        void UpdatePrinterCapabilities()
        {
            // An ApiVersion of "1" is excluded before parsing. Another bare major number such as
            // "2" is read as "2.0", as the wrapper does; an empty ApiVersion, as set by
            // CreateFromCache, or any other unparsable value counts as not supporting sanitized logs.
            System.Version parsedApiVersion;
            bool supportsSanitizedLogs = ApiVersion != "1" && System.Version.TryParse(ApiVersion.Contains(".") ? ApiVersion : ApiVersion + ".0", out parsedApiVersion) && parsedApiVersion >= System.Version.Parse("0.0.30");
            // The whole map is replaced on each call. CanPrint and CanProvideHistory are always
            // true, and only the sanitized-logs entry depends on the version. Examples: "0.1"
            // passes because minor 1 beats 0, while "0.0.29" fails. This is called only from
            // RefreshProfile, so this class leaves Capabilities unset on cached printers until a
            // profile refresh succeeds.
            Capabilities = new ReadOnlyDictionary<PrinterCapability, bool>(new Dictionary<PrinterCapability, bool>
            {
                { PrinterCapability.CanPrint, true },
                { PrinterCapability.CanProvideHistory, true },
                { PrinterCapability.CanProvideSanitizedLogs, supportsSanitizedLogs }
            });
        }
        /// <summary>
        /// Exceptions from RefreshCacheAsync propagate, so a failed profile or status fetch yields
        /// no printer at all.
        /// </summary>
        public static async Task<PrinterPBF> CreateFromIpAddress(string ipAddress, IPrinterServiceWrapperPBF printerServiceWrapper = null)
        {
            var printer = new PrinterPBF(ipAddress, printerServiceWrapper);
            await printer.RefreshCacheAsync();
            return printer;
        }

        public static PrinterPBF CreateFromCache(PrinterData printerData, IPrinterServiceWrapperPBF printerServiceWrapper = null)
        {
            // The printer and its wrapper are built before the Model check, so a missing Model
            // still throws after construction.
            var printer = new PrinterPBF(printerData.IpAddress, printerServiceWrapper);
            if (String.IsNullOrEmpty(printerData.Model))
            {
                throw new DataException("Printer Model is missing");
            }
            printer.Name = printerData.Name;
            // Model is expanded to its full name first, and the gender lookup below relies on that
            // full name.
            printer.Model = PrinterGenders.GetFullName(printerData.Model);
            printer.UniqueId = printerData.UniqueId;
            printer.SerialNumber = printerData.SerialNumber;
            // The version fields are set to empty strings rather than left null, so
            // UpdatePrinterCapabilities can run on them without a null value.
            printer.Version = "";
            printer.FirmwareVersion = "";
            printer.ApiVersion = "";
            printer.LastSeenOnline = printerData.LastSeenOnline;

            PrinterGender gender = PrinterGenders.PrinterGenderFromModelName(printer.Model);
            printer.PrinterProperties = new PropertyCollection { { "gender_type", gender.ModelType } };
            return printer;
        }

        /// <summary>
        /// Returns null, and DeserializeData ignores its input, so this class stores no
        /// driver-specific data of its own.
        /// </summary>
        public object SerializeData()
        {
            return null;
        }

        public void DeserializeData(object data)
        {
        }
        public IPrinterQueue JobQueue()
        {
            return _currentQueue;
        }

        public PrinterStatus Status()
        {
            return _currentStatus;
        }

        /// <summary>
        /// Going online keeps the existing status object and only sets GenericState to Idle. Going
        /// offline replaces it with a fresh Disconnected status, which drops CurrentPrintJob. No
        /// events are raised here; ConnectionStateChange does that.
        /// </summary>
        private void SetConnected(bool connected)
        {
            if (connected)
            {
                Connected = true;
                Reachable = true;
                lock (_statusLock)
                {
                    _currentStatus.GenericState = GenericPrinterState.Idle;
                }
            }
            else
            {
                Connected = false;
                Reachable = false;
                lock (_statusLock)
                {
                    _currentStatus = new PrinterStatus { State = "Disconnected", GenericState = GenericPrinterState.Disconnected, CurrentPrintJob = null };
                }
            }
        }

        private async Task RefreshProfile()
        {
            try
            {
                // The wrapper's PrinterApiVersion stays null until the first successful profile
                // fetch, which marks this as the first call.
                var firstCall = _printerServiceWrapper.PrinterApiVersion == null;
                var profile = await _printerServiceWrapper.GetPrinterProfile();
                // Storing the reported ApiVersion on the wrapper lets SelectApiVersion choose the
                // protocol for the second fetch and for later calls.
                _printerServiceWrapper.PrinterApiVersion = profile.ApiVersion;

                //On first call we dont always populate ApiVersion so we make a second call
                if (firstCall && _printerServiceWrapper.SelectApiVersion() > 1)
                {
                    profile = await _printerServiceWrapper.GetPrinterProfile();
                }

                Name = profile.Name;
                Model = PrinterGenders.GetFullName(profile.ModelName);
                UniqueId = profile.Id;
                SerialNumber = profile.SerialNumber;
                // Version and FirmwareVersion both take the firmware version from the profile.
                Version = profile.FirmwareVersion;
                FirmwareVersion = profile.FirmwareVersion;
                ApiVersion = profile.ApiVersion;
                LastSeenOnline = DateTime.Now;

                PrinterGender gender = PrinterGenders.PrinterGenderFromModelName(Model);
                // PrinterProperties is rebuilt on every refresh, so keys from an earlier profile
                // that are now absent disappear.
                PrinterProperties = new PropertyCollection { { "gender_type", gender.ModelType } };

                if (profile.MaterialProfiles != null)
                {
                    // The material profiles are stored as a single JSON string under one key.
                    string value = JsonConvert.SerializeObject(profile.MaterialProfiles);
                    PrinterProperties.Add("material_profiles", value);
                }
                if (profile.ShrinkageCompensationFactor != null)
                {
                    PrinterProperties.Add("shrinkage_compensation_factor_x", profile.ShrinkageCompensationFactor?.X);
                    PrinterProperties.Add("shrinkage_compensation_factor_y", profile.ShrinkageCompensationFactor?.Y);
                    PrinterProperties.Add("shrinkage_compensation_factor_z", profile.ShrinkageCompensationFactor?.Z);
                }
                // The zsm keys are added only as a pair, when both values are present.
                if (profile.Zsm != null && profile.Zsmid != null)
                {
                    PrinterProperties.Add("zsm", profile.Zsm);
                    PrinterProperties.Add("zsmid", profile.Zsmid);
                }


                // This runs after ApiVersion is assigned, so the capability check sees the fresh
                // value. Marking the printer online comes last, so PrinterBackOnline subscribers
                // see updated fields.
                UpdatePrinterCapabilities();
                ConnectionStateChange(true);
            }
            catch (Exception e)
            {
                // A profile failure is logged and rethrown but does not mark the printer offline;
                // only RefreshStatus and Ping do that.
                Logger.Error(e, "RefreshProfile for PBF printer {0} failed", Name);
                throw e;
            }
        }

        private void ConnectionStateChange(bool connected)
        {
            // Repeated reports of the same state do nothing, so PrinterOffline and
            // PrinterBackOnline fire once per transition.
            if (Connected != connected)
            {
                if (connected)
                {
                    SetConnected(true);
                    PrinterBackOnline?.Invoke(this);
                }
                else
                {
                    SetConnected(false);
                    PrinterOffline?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// This is fire-and-forget: callers cannot await it, and every failure is swallowed after
        /// RefreshCacheAsync has logged it.
        /// </summary>
        public async void RefreshCache()
        {
            try
            {
                await RefreshCacheAsync();
            }
            catch (Exception)
            {
                //ignore
            }
        }
        public async Task RefreshCacheAsync()
        {
            Logger.Debug("Refresh cache started for PBF printer: {0}, Ip: {1}", Name, IpAddress);
            try
            {
                // The profile is fetched before the status; if the profile fetch throws, the
                // status refresh is skipped.
                await RefreshProfile();
                await RefreshStatus();
                Logger.Debug("Refresh cache succeeded for PBF printer: {0}, Ip: {1}", Name, IpAddress);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Refresh cache failed for PBF printer: {0}, Ip: {1}", Name, IpAddress);
                throw e;
            }
        }

        public async Task RefreshStatus()
        {
            try
            {
                var status = await PrinterStatusApi.GetStatus(_printerServiceWrapper);
                lock (_statusLock)
                {
                    _currentStatus = status;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "RefreshStatus for PBF printer {0} failed", Name);
                // A failed status fetch marks the printer offline before rethrowing, which raises
                // PrinterOffline if it was connected.
                ConnectionStateChange(false);
                throw e;
            }
        }

        public async Task<bool> Ping(CancellationToken cancellationToken)
        {
            // The cancellation token is not passed on; only PingTimeout bounds the call. The
            // result then drives the connection state.
            bool success = await _printerServiceWrapper.Ping(PingTimeout);
            ConnectionStateChange(success);
            return success;
        }

        public Task<bool> Authenticate(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetJobLog(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public async Task<IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken, int maxJobCount, string watermark)
        {
            // Only the watermark is forwarded; maxJobCount and the token are not used.
            var result = await _printerServiceWrapper.GetPrinterHistory(watermark);
            return PrinterHistoryPBF.ProcessPrinterHistoryResponse(result);
        }

        public Task<string> GetCameraImage(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
        public Task<string[]> GetCameraImages(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetConfig(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, CancellationToken cancellationToken)
        {
            // Each call builds a new PrinterLogsPBF that shares this printer's IP-tagged logger.
            return new PrinterLogsPBF(Logger).GetLogFiles(_printerServiceWrapper, watermark, cancellationToken);
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, string requestType, CancellationToken cancellationToken)
        {
            return new PrinterLogsPBF(Logger).GetLogFiles(_printerServiceWrapper, watermark, requestType, cancellationToken);
        }

        public Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrintJob> SubmitPrintJob(string filePath, string owner, string jobName, Dictionary<string, string> options, CancellationToken cancellationToken)
        {
            // Only the file, owner and job name are forwarded; options and the token are not used.
            return _printerServiceWrapper.SubmitPrintJob(filePath, owner, jobName);
        }

        public Task<IPrinterQueue> ReorderPrinterQueue(string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> DeleteQueuedJob(string jobId)
        {
            throw new NotImplementedException();
        }
        public Task<PrinterStatus> SendFirmwareFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendLicenseFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendSetupCode(string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetJobImage(string jobId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> SetNewJobStartDelay(string jobId, int startDelayInSeconds, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
        public Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetSupportFiles(CancellationToken cancellationToken)
        {
            // Uses a new PrinterLogsPBF with this printer's logger, like the sanitized-log
            // methods.
            return new PrinterLogsPBF(Logger).GetSupportFiles(_printerServiceWrapper);
        }

        public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<Tuple<bool, PrinterStatus>> Pause(string userName, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string userName, PrinterService.Protobuf.StandByMode mode, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
        public Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
    }
}
