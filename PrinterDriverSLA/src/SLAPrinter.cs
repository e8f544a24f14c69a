using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PrinterService;
using PrinterService.Facade;
using PrinterService.Protobuf;
using PrinterService.Exceptions;
using PrinterStatus = PrinterService.PrinterStatus;
using PrinterService.PSUtil;
using PrinterDriverSLA.API;
using PrinterDriverSLA.Interfaces;
using PrinterService.NetworkUtilities;
using System.Collections.ObjectModel;

namespace PrinterDriverSLA
{
    /// <summary>
    /// Class that defines the SLA Printer configuration
    /// </summary>
    public partial class SLAPrinter : ISLAPrinter
    {
        #region Properties

        /// <summary>Gets IP address</summary>
        public string IpAddress { get; private set; }

        /// <summary>Gets Name</summary>
        public string Name { get; private set; }

        /// <summary>Gets Vendor</summary>
        public string Vendor { get; private set; }

        /// <summary>Gets or Sets Model</summary>
        public string Model { get; private set; }

        /// <summary>Gets FirmwareVersion</summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>Gets Technology</summary>
        public string Technology { get; private set; }

        /// <summary>Gets ApiVersion</summary>
        public string ApiVersion { get; private set; }

        /// <summary>Gets Version</summary>
        public string Version { get; private set; }

        /// <summary>Gets MaterialPrecision e.g. 10 for 0.1. Valid Range value: 1, 10 , 100 , 1000 , 10000</summary>
        public uint MaterialPrecision { get; private set; }

        /// <summary>Gets or sets if printer requires a license</summary>
        public bool Authenticated { get; private set; }

        /// <summary>Gets the connection status of the printer.</summary>
        public bool Connected { get; private set; }

        /// <summary>Gets the connection status when we are connected locally.</summary>
        public bool ConnectedLocally { get; private set; }

        /// <summary>Gets the reachability status of the printer from the network</summary>
        public bool Reachable { get; private set; }

        /// <summary>Gets the last time printer was seen. Pings only count.</summary>
        public DateTime LastSeenOnline { get; private set; }

        /// <summary>Gets Serial Number</summary>
        public string SerialNumber { get; private set; }

        /// <summary>Gets PrinterProperties</summary>
        public PropertyCollection PrinterProperties { get; private set; }

        /// <summary>Gets Unique ID</summary>
        public string UniqueId { get; private set; }

        /// <summary>Gets Build Limit X</summary>
        public double BuildLimitX { get; private set; }

        /// <summary>Gets Build Limit Y</summary>
        public double BuildLimitY { get; private set; }

        /// <summary>Gets Build Limit Z</summary>
        public double BuildLimitZ { get; private set; }

        /// <summary>Gets or sets Custom display property of the printer.</summary>
        public Dictionary<string, string> CustomDisplayableProperties { get; set; }

        /// <summary>Gets or sets if Capabilities</summary>
        public ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }

        #endregion
        #region events

        /// <summary>
        /// Handler to printer is offline;
        /// </summary>
        public event PrinterOfflineHandler PrinterOffline;

        /// <summary>
        /// Handler to printer is online;
        /// </summary>
        public event PrinterBackOnlineHandler PrinterBackOnline = delegate { };

        #endregion

        /// <summary>
        /// Logs through a wrapper built with this printer's IP address, so each log line can be
        /// traced to one printer.
        /// </summary>
        private readonly SLALogger _logger;
        private readonly IClock _clock;
        /// <summary>
        /// Guards only the lazy creation and replacement of the API client.
        /// </summary>
        private readonly object _rootSync = new object();
        /// <summary>
        /// Taken only when reading the status; the writers assign _currentStatus without it, so
        /// this lock does not order reads against refreshes.
        /// </summary>
        private readonly object _statusLock = new object();

        private IAPIClient _slaAPIClient;
        private PrinterStatus _currentStatus;
        private SLAPrinterQueue _currentQueue;


        /// <summary>
        /// Lazily creates the client from IpAddress on first use, with a double check so that
        /// concurrent callers build only one client. IpAddress must be set before the first read,
        /// or APIClient throws ArgumentException.
        /// </summary>
        private IAPIClient PrinterAPI
        {
            get
            {
                if (_slaAPIClient == null)
                {
                    lock (_rootSync)
                    {
                        if (_slaAPIClient == null)
                        {
                            _slaAPIClient = new APIClient(IpAddress);
                        }
                    }
                }
                return _slaAPIClient;
            }
            set
            {
                lock (_rootSync)
                {
                    _slaAPIClient = value;
                }
            }
        }


        #region Constructors

        /// <summary>
        /// Fills the fields from stored data and a Disconnected status first, so the object stays
        /// usable if InitializePrinter fails and leaves them unchanged.
        /// </summary>
        public SLAPrinter(PrinterData printerData)
        {
            _logger = new SLALogger(LogManager.GetCurrentClassLogger(), printerData.IpAddress);
            Name = printerData.Name;
            Model = printerData.Model ?? string.Empty;
            _clock = new Clock();
            IpAddress = printerData.IpAddress;
            Authenticated = printerData.Authenticated;
            UniqueId = printerData.UniqueId;
            LastSeenOnline = printerData.LastSeenOnline;
            // Stored vendor wins here, but InitializePrinter overwrites Vendor with the driver
            // setting once it succeeds.
            Vendor = printerData.Vendor ?? SLADriverSettings.Vendor; ;
            FirmwareVersion = string.Empty;

            Connected = false; 
            _currentStatus = new PrinterStatus()
            {
                State = "Disconnected",
                GenericState = GenericPrinterState.Offline,
                CurrentPrintJob = null
            };
            PrinterProperties = new PropertyCollection();
            CustomDisplayableProperties = new Dictionary<string, string>();

            InitializePrinter();
        }

        /// <summary>
        /// Builds the client up front, so an empty or malformed address throws from APIClient
        /// before any printer state exists.
        /// </summary>
        public SLAPrinter(string ipAddress) : this(new APIClient(ipAddress))
        {
        }

        /// <summary>
        /// This constructor for unit testing.
        /// For internal only
        /// </summary>
        public SLAPrinter(IAPIClient client)
        {
            _logger = new SLALogger(LogManager.GetCurrentClassLogger(), client.GetIpAddress());
            _clock = new Clock();
            PrinterAPI = client;
            // A Disconnected status, empty properties and a queue are set first, as from stored
            // data, so the object stays usable if InitializePrinter fails.
            _currentStatus = new PrinterStatus()
            {
                State = "Disconnected",
                GenericState = GenericPrinterState.Offline,
                CurrentPrintJob = null
            };
            PrinterProperties = new PropertyCollection();
            CustomDisplayableProperties = new Dictionary<string, string>();
            _currentQueue = new SLAPrinterQueue(client);
            // Passes the client's address so it takes priority over the one reported by the
            // printer.
            InitializePrinter(client.GetIpAddress());
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Initializes the printer components. Called by constructors
        /// </summary>
        private void InitializePrinter(string ipAddress = null)
        {
            try
            {

                var printerInfo = PrinterAPI.GetPrinterInfo();
                if (printerInfo != null)
                {
                    // An explicit non-blank address overrides the one in the printer info;
                    // otherwise the address the client was built with is used.
                    IpAddress = !string.IsNullOrWhiteSpace(ipAddress) ? ipAddress : printerInfo.IpAddress;
                    // The serial number serves as both SerialNumber and UniqueId, replacing any
                    // stored UniqueId.
                    SerialNumber = UniqueId = printerInfo.SerialNumber;
                    ApiVersion = printerInfo.ApiVersion;
                    Version = FirmwareVersion = printerInfo.FirmwareVersion;
                    Model = printerInfo.Model;
                    Name = printerInfo.Name;
                    BuildLimitX = printerInfo.BuildLimitX;
                    BuildLimitY = printerInfo.BuildLimitY;
                    BuildLimitZ = printerInfo.BuildLimitZ;
                }

                // A printer that returns no status is not reached, so initialisation fails here
                // and the previous status is kept.
                _currentStatus = PrinterAPI.GetPrinterStatus() ?? throw new PrinterOfflineException("SLA printer returned no status");

                Vendor = Technology = SLADriverSettings.Vendor;

                Reachable = true;
                Connected = true;
                LastSeenOnline = _clock.UtcNow();

                // A new queue replaces the old one on every successful initialise, including a
                // reconnect from Ping.
                _currentQueue = new SLAPrinterQueue(PrinterAPI);

                // Rebuilt rather than appended to, so repeated initialisation does not stack
                // duplicate entries.
                PrinterProperties = new PropertyCollection();
                BuildPrinterProperties(printerInfo);

                CustomDisplayableProperties = new Dictionary<string, string>();

                Capabilities = PrinterCapabilities();

            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to Initialize SLA Printer");
            }
        }

        /// <summary>
        /// Builds the printer properties.
        /// </summary>
        /// <param name="printerInfo">API Model</param>
        private void BuildPrinterProperties(SLAPrinterInfo printerInfo)
        {
            try
            {
                if (printerInfo != null)
                {
                    // Uses the limits already copied onto this object, not printerInfo, and
                    // formats them with the current culture.
                    PrinterProperties.AddIfValid("Build_Limit_x", BuildLimitX.ToString());
                    PrinterProperties.AddIfValid("Build_Limit_y", BuildLimitY.ToString());
                    PrinterProperties.AddIfValid("Build_Limit_z", BuildLimitZ.ToString());
                }
            }
            catch (Exception ex)
            {
                // Only reached with a non-null printerInfo, because the null case adds nothing and
                // cannot throw here.
                _logger.Error(ex, "Failed to build printer properties for : " + printerInfo.Name);
            }
        }

        /// <summary>
        /// PrinterCapabilities -> Get printer's capabilities.
        /// </summary>
        /// <returns>List of reporting capabilities</returns>
        private ReadOnlyDictionary<PrinterCapability, bool> PrinterCapabilities()
        {
            // File uploading is the only capability reported, and it is always true.
            var capabilities = new Dictionary<PrinterCapability, bool>
            {
                { PrinterCapability.FileUploading, true }
            };
            return new ReadOnlyDictionary<PrinterCapability, bool>(capabilities);
        }

        #endregion

        #region IPrinter Methods
        /// <summary>
        /// Authenticate -> Tried to authenticate the printer. SLA printer requires no authentication 
        /// and will always return true.
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>bool - Operation success flag</returns>
        public Task<bool> Authenticate(CancellationToken cancellationToken)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// DeserializeData - Deserializes data - latest chance to contribute to custom serialized data
        /// </summary>
        /// <param name="data">the data</param>
        public void DeserializeData(Object data)
        {
            // nothing
        }

        /// <summary>
        /// SerializeData - Serialize printer data
        /// </summary>
        /// <returns>Object serialise data profile</returns>
        public Object SerializeData()
        {
            return null;
        }

        /// <summary>
        /// GetJobHistoryFile -> Gets the job history detailed log file
        /// </summary>
        /// <param name="jobDetailedHistoryId">Job's detailed history id</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>string - file absolute path</returns>
        public Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken)
        {
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// GetPrinterHistory -> Gets list of printer's recorded history.
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="maxJobCount">Set amount of last job</param>
        /// <param name="watermark">Set from Jobs last history</param>
        /// <returns>IPrinterHistory - printer all previous job(s).</returns>
        public Task<IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken, int maxJobCount, string watermark)
        {
            return Task.FromResult((IPrinterHistory)null);
        }

        /// <summary>
        /// JobQueue -> Gets the jobs queue. 
        /// </summary>
        /// <returns>IPrinterQueue - queued jobs</returns>
        public IPrinterQueue JobQueue()
        {
            return _currentQueue;
        }

        /// <summary>
        /// Ping -> Ping a printer to see if it's available at a given address. 
        /// Authentication will NOT be required. Succeeds if and only if the remote printer is ready to communicate now. 
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>bool - printer is reachable.</returns>
        public Task<bool> Ping(CancellationToken cancellationToken)
        {
            bool result = false;
            try
            {
                // GetPrinterStatus catches its own errors and returns null, so a failed read keeps
                // the previous status instead of throwing.
                var status = PrinterAPI.GetPrinterStatus();
                _currentStatus = status ?? _currentStatus;

                // A failed read or a Disconnected state raises PrinterOffline and fails the ping.
                if (status == null || _currentStatus.GenericState == GenericPrinterState.Offline)
                {
                    HandleOfflinePrinter();
                    return Task.FromResult(false);
                }

                _logger.Info("SLA printer reachable at: {0}", IpAddress);

                LastSeenOnline = _clock.UtcNow();
                result = true;

                if (!Connected && PrinterBackOnline != null)
                {
                    // Sets Connected back to true when it succeeds, so the back-online event fires
                    // once per reconnection and not after a failed one.
                    InitializePrinter();
                    if (Connected)
                    {
                        PrinterBackOnline.Invoke(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception counts as offline; it is logged and false is returned instead of
                // faulting the task.
                HandleOfflinePrinter();
                result = false;
                _logger.Error(ex, "Ping printer got unexpected failure, the exception is ignored. Address: {0}", IpAddress);
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Refresh printer info/status cache.
        /// </summary>
        public void RefreshCache()
        {
            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                // Only timeouts and missing endpoints are handled here; any other exception
                // reaches the caller after the timing is logged.
                _currentStatus = BuildPrinterStatus();
            }
            catch (TimeoutException ex)
            {
                _logger.Warn(ex, "Connection to SLA printer {0} timed out", Name);
                HandleOfflinePrinter();
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                _logger.Error(ex, "Connection to SLA printer {0} has been severed", Name);
                HandleOfflinePrinter();
            }
            finally
            {
                sw.Stop();
                _logger.Info("Finished refresh cache for SLA printer: {0}, Ip: {1} elapsed: {2}", Name, IpAddress,
                        sw.Elapsed);
            }
        }

        /// <summary>
        /// Status method returns current printer status.
        /// </summary>
        /// <returns>Printer Status</returns>
        public PrinterStatus Status()
        {
            lock (_statusLock)
            {
                return _currentStatus;
            }
        }
        #endregion

        #region Driver Methods

        /// <summary>
        /// Handles offline printer behavior
        /// </summary>
        private void HandleOfflinePrinter()
        {
            // Marks the printer disconnected, then probes the network so Reachable can tell the
            // difference between a printer that is down and a host that is unreachable.
            Connected = false;

            if (!string.IsNullOrWhiteSpace(IpAddress))
            {
                Reachable = NetworkUtility.CouldBeReached(IpAddress);
                _logger.Info("Try to ping to the computer to see if it is reachable");
            }

            // Stale warnings are cleared in place on the cached status object, so holders of that
            // object also see the cleared list.
            if (_currentStatus.Warnings != null && _currentStatus.Warnings.Any())
            {
                _currentStatus.Warnings.Clear();
            }
            PrinterOffline?.Invoke(this);
        }

        /// <summary>
        /// Builds the printer status.
        /// </summary>
        /// <returns></returns>
        private PrinterStatus BuildPrinterStatus()
        {
            // A null result means the API call failed; the cached status is then returned
            // unchanged.
            var currentStatus = PrinterAPI.GetPrinterStatus();
            if (currentStatus != null)
            {
                return currentStatus;
            }
            return _currentStatus;
        }

        /// <summary>
        /// Refresh Jobs from Neo API
        /// </summary>
        /// <returns></returns>
        public async Task RefreshJobs() 
        {
            // Throws NullReferenceException if initialisation never created the queue.
            await _currentQueue.RefreshJobs();
        }

        /// <summary>
        /// Refresh Job histories from Neo API
        /// </summary>
        /// <returns></returns>
        public async Task RefreshHistory()
        {
            await _currentQueue.Refreshistory();
        }

        #endregion

        public Task<string[]> GetCameraImages(CancellationToken cancellationToken)
        {
            return Task.FromResult((string[])null);
        }
    }
}
