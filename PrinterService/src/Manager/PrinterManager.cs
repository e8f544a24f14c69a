/*
 * Manages the printers of one driver by listening to the driver's discovery and offline events and
 * keeping every known printer in a shared printer list. Each per-printer API call goes through
 * FindPrinterHelper, which throws for unknown printers and for disconnected ones that cannot
 * operate offline. Print jobs, firmware, licence and setup-code sends, uploads, licence status and
 * authentication are submitted to a TaskQueue kept per printer unique ID. Other calls go straight
 * to the printer. Printer changes are announced through ManagerDataChanged as PrinterData
 * snapshots. Start begins polling and then discovery, and Stop ends them in the same order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AlveRia;
using NLog;
using PrinterService.Config;
using PrinterService.Exceptions;
using PrinterService.Facade;
using PrinterService.Protobuf;

namespace PrinterService.Manager
{
    public class PrinterManager : IPluginPrinterManager, IPrinterApi
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Read once at construction; when true, AddPrinter starts background authentication for
        /// each unauthenticated printer it stores.
        /// </summary>
        private readonly bool _automaticallyAuthenticate;
        private readonly IPrinterPoller _poller;
        /// <summary>
        /// Entries are created on first use by GetOrAdd and are not removed anywhere in this class,
        /// so a printer keeps its queue for the manager's lifetime.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskQueue> _printerQueues = new ConcurrentDictionary<string, TaskQueue>(); //TaskQueue of string for the unique ID of the printer, and the object kind the printer operation uses. 

        /// <summary>
        /// Raised with a PrinterData snapshot and this manager after a printer is added or updated,
        /// after an offline printer is removed, and after each queued authentication attempt
        /// completes.
        /// </summary>
        public event ManagerDataChangedHandler ManagerDataChanged;
        /// <summary>
        /// Store of known printers that supplies all lookups, online state and status; the factory
        /// constructor also hands this same instance to the poller.
        /// </summary>
        protected IPrinterList PrinterList { get; }

        /// <summary>
        /// The factory builds the driver, the printer list (with the cache retention in days) and
        /// the poller. The discovery and offline handlers are attached before the poller is
        /// created, and the poller receives this manager's own list.
        /// </summary>
        public PrinterManager(IPluginFactory factory, IPrinterServiceConfig config)
        {
			_automaticallyAuthenticate = config.AutomaticallyAuthenticate;
			Driver = factory.CreateDriver(config);
            PrinterList = factory.CreatePrinterList(config.DaysToStoreCachedPrinter);
			Driver.PrinterDiscovered += OnPrinterDiscovered;
            Driver.PrinterOffline += OnPrinterOffline;
			_poller = factory.CreatePrinterPoller(config, PrinterList);

        }

        public PrinterManager(IPrinterDriver driver, IPrinterPoller poller, IPrinterServiceConfig config)
            : this(driver, poller, config.AutomaticallyAuthenticate, config.DaysToStoreCachedPrinter)
        {
        }

        /// <summary>
        /// Builds its own PrinterList from a new Clock and the driver's name, and subscribes only
        /// to PrinterDiscovered, not to the driver's PrinterOffline. The poller may be null, which
        /// StartPolling and StopPolling treat as no polling.
        /// </summary>
        public PrinterManager(IPrinterDriver driver, IPrinterPoller poller, bool automaticallyAuthenticate, int daysToStoreCachedPrinter)
        {
            _automaticallyAuthenticate = automaticallyAuthenticate;
            PrinterList = new PrinterList(new Clock(), driver.Name, daysToStoreCachedPrinter);
            Driver = driver;
            Driver.PrinterDiscovered += OnPrinterDiscovered;
            _poller = poller;
        }

        public string Name => Driver.Name;
        public IPrinterDriver Driver { get; }

        /// <summary>
        /// Each step catches and logs its own exceptions, so a poller that fails to start does not
        /// prevent discovery from starting.
        /// </summary>
        public void Start()
        {
            StartPolling();
            StartDiscovery();
        }

        /// <summary>
        /// Like Start, each step logs and swallows its own exceptions, so discovery is still
        /// stopped when stopping the poller fails.
        /// </summary>
        public void Stop()
        {
            StopPolling();
            StopDiscovery();
        }

        public IPrinterRemote FindPrinterByIp(string ipAddress, out bool online)
        {
            return PrinterList.GetPrinterByIp(ipAddress, out online);
        }

        public IPrinterRemote FindPrinterByIp(string ipAddress)
        {
            return FindPrinterByIp(ipAddress, out _);
        }

        public IPrinterRemote FindPrinter(string printerId, out bool online)
        {
            return PrinterList.GetPrinter(printerId, out online);
        }

        public IPrinterRemote FindPrinter(string printerId)
        {
            return FindPrinter(printerId, out _);
        }

        /// <summary>
        /// Returns false when the list reports no removed printer. On removal, listeners receive
        /// the printer's data with LastSeenOnline set to one year before the current local time.
        /// </summary>
        public bool RemoveOfflinePrinter(string printerId)
        {
            PrinterList.RemoveOfflinePrinter(printerId, out var removedPrinter);
            if (removedPrinter == null)
            {
                return false;
            }

            var removedPrinterData = ToPrinterData(removedPrinter);
            removedPrinterData.LastSeenOnline = DateTime.Now.AddYears(-1);
            ManagerDataChanged?.Invoke(removedPrinterData, this);
            return true;
        }

        /// <summary>
        /// A null name matches any driver; otherwise the comparison is exact and case-sensitive,
        /// e.g. "abc" does not match "ABC".
        /// </summary>
        internal bool MatchingDriver(string driverName)
        {
            return driverName == null || Driver.Name.Equals(driverName);
        }

        /// <summary>
        /// Returns null rather than a Task when the driver name does not match, so callers must
        /// check for null before awaiting. The same holds for DiscoverNeutralPrinterTask.
        /// </summary>
        public Task<IPrinterRemote> DiscoverPrinterTask(Uri uri, string driverName, CancellationToken cancellationToken)
        {
            return MatchingDriver(driverName) ? Driver.DiscoverPrinterByUrl(uri, cancellationToken) : null;
        }

        public Task<IPrinterRemote> DiscoverNeutralPrinterTask(Uri uri, string driverName, CancellationToken cancellationToken)
        {
            return MatchingDriver(driverName) ? Driver.DiscoverNeutralPrinterByUrl(uri, cancellationToken) : null;
        }

        /// <summary>
        /// The lookup throws UnknownPrinterException or PrinterOfflineException synchronously,
        /// before any task exists. The same applies to every method below that calls
        /// FindPrinterHelper.
        /// </summary>
        public Task<bool> AuthenticatePrinter(string printerId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId); //throws exceptions if not found or offline
            return AuthenticatePrinter(printer, cancellationToken);
        }

        public Task<string> GetJobLog(string printerId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetJobLog(cancellationToken);
        }

        public Task<string> GetJobHistoryFile(string printerId, string jobDetailedHistoryId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetJobHistoryFile(jobDetailedHistoryId, cancellationToken);
        }

        public Task<string> GetSupportFiles(string printerId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetSupportFiles(cancellationToken);
        }

        /// <summary>
        /// The printer method takes the cancellation token first, then the job count and watermark,
        /// in a different order from this method's parameters.
        /// </summary>
        public Task<IPrinterHistory> GetHistory(string printerId, int maxJobCount, string watermark, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetPrinterHistory(cancellationToken, maxJobCount, watermark);
        }

        public Task<string> GetCameraImage(string printerId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetCameraImage(cancellationToken);
        }

        public Task<string[]> GetCameraImages(string printerId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetCameraImages(cancellationToken);
        }

        /// <summary>
        /// A null or empty filePath is replaced by Path.GetTempFileName, which creates a zero-byte
        /// file on disk. That happens before the lookup, so the file remains even when the lookup
        /// throws.
        /// </summary>
        public Task<string> GetConfig(string printerId, string filePath, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = Path.GetTempFileName();
            }
            var printer = FindPrinterHelper(printerId);
            return printer.GetConfig(filePath, cancellationToken);
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerId, string watermark, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetSanitizedPrinterFiles(watermark, cancellationToken);
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerId, string watermark, string requestType, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetSanitizedPrinterFiles(watermark, requestType, cancellationToken);
        }

        /// <summary>
        /// A null or empty filePath becomes the temp folder plus a new GUID plus ".xml". Unlike
        /// GetConfig, no file is created at this point.
        /// </summary>
        public Task<string> GetStatusFile(string printerId, string filePath, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = Path.GetTempPath() + Guid.NewGuid() + ".xml";
            }
            var printer = FindPrinterHelper(printerId);
            return printer.GetStatusFile(filePath, cancellationToken);
        }

        public List<IPrinterRemote> GetPrinterList(bool includeOffline)
        {
            return PrinterList.GetPrinters(includeOffline);
        }

        /// <summary>
        /// The lookup is done only for its exceptions. The status is read from the printer list,
        /// not from the printer, and is returned as an already completed task.
        /// </summary>
        public Task<PrinterStatus> GetPrinterStatus(string printerId, CancellationToken cancellationToken)
        {
            _ = FindPrinterHelper(printerId);

            return Task.FromResult(PrinterList.GetPrinterStatus(printerId));
        }

        public Task<PrintJob> SubmitPrintJob(string printerId, string filePath, string owner, string jobName, Dictionary<string, string> options, CancellationToken cancellationToken)
        {
            // A missing job name falls back to the file name without extension, e.g.
            // "jobs/part.stl" gives "part".
            if (string.IsNullOrEmpty(jobName))
            {
                jobName = Path.GetFileNameWithoutExtension(filePath);
            }

            var printer = FindPrinterHelper(printerId);
            // Submitted to the printer's queue. The owner is mapped through
            // PluginManager.GetUserName before the printer sees it.
            var task = _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.SubmitPrintJob(filePath, PluginManager.GetUserName(owner), jobName, options, cancellationToken));
            return task;
        }

        public Task<IPrinterQueue> ReorderPrinterQueue(string printerId, string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            // When oldPosition equals newPosition, e.g. 2 and 2, the printer's current JobQueue is
            // returned as a completed task and no reorder request is sent.
            return oldPosition == newPosition || printer.Equals(null)
                ? Task.FromResult(printer.JobQueue())
                : printer.ReorderPrinterQueue(jobId, oldPosition, newPosition, cancellationToken);
        }

        public Task<IPrinterQueue> DeleteQueuedJob(string printerId, string jobId)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.DeleteQueuedJob(jobId);
        }

        //Methods using the TaskQueue
        public Task<PrinterStatus> SendFirmwareFile(string printerId, string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            // GetOrAdd is given a freshly built TaskQueue on every call. When the printer already
            // has a queue, that new instance is discarded and the existing one is used.
            var task = _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.SendFirmwareFile(filePath, PluginManager.GetUserName(username), backOfficeKey, cancellationToken));
            return task;
        }

        public Task<bool> UploadFile(string printerId, string filePath, string backOfficeKey, CancellationToken cancellationToken)
        {
            // Unlike the other queued senders, no user name is passed here, so
            // PluginManager.GetUserName is not involved.
            var printer = FindPrinterHelper(printerId);
            var task = _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.UploadFile(filePath, backOfficeKey, cancellationToken));
            return task;
        }

        public Task<bool> SetLicenseStatus(string printerId, string licenseName, bool licenseStatus, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            var task = _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.SetLicenseStatus(licenseName, licenseStatus, cancellationToken));
            return task;
        }

        public Task<PrinterStatus> SendLicenseFile(string printerId, string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            var task = _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.SendLicenseFile(filePath, PluginManager.GetUserName(username), backOfficeKey, cancellationToken));
            return task;
        }

		public Task<PrinterStatus> SendSetupCode(string printerId, string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            var task = _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.SendSetupCode(setupCode, PluginManager.GetUserName(username), backOfficeKey, cancellationToken));
            return task;
        }

        /// <summary>
        /// This method and the job controls below call the printer directly, without the
        /// per-printer TaskQueue, so they can run alongside queued work.
        /// </summary>
        public Task<string> GetJobImage(string printerId, string jobId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.GetJobImage(jobId, cancellationToken);
        }

        public Task<IPrinterQueue> PauseJob(string printerId, string jobId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.PauseJob(jobId, cancellationToken);
        }

        public Task<IPrinterQueue> ResumeJob(string printerId, string jobId, uint sliceNumber, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.ResumeJob(jobId, sliceNumber, cancellationToken);
        }

        public Task<IPrinterQueue> SetNewJobStartDelay(string printerId, string jobId, int startDelayInSeconds, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.SetNewJobStartDelay(jobId, startDelayInSeconds, cancellationToken);
        }

        /// <summary>
        /// The owner is passed as given, without the PluginManager.GetUserName mapping that
        /// SubmitPrintJob applies.
        /// </summary>
        public Task<IPrinterQueue> RestartJob(string printerId, string jobId, string owner, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.RestartJob(jobId, owner, cancellationToken);
        }

        public Task<IPrinterQueue> ClearQueue(string printerId, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.ClearQueue(cancellationToken);
        }

        public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string printerId, string username, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.DeleteJobHistory(PluginManager.GetUserName(username), cancellationToken);
        }

        public Task<Tuple<bool, PrinterStatus>> Pause(string printerId, string username, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.Pause(PluginManager.GetUserName(username), cancellationToken);
        }

        public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string printerId, string username, StandByMode mode, CancellationToken cancellationToken)
        {
            var printer = FindPrinterHelper(printerId);
            return printer.SetStandByMode(PluginManager.GetUserName(username), mode, cancellationToken);
        }

		/// <summary>
		/// Used for discovered and back-online printers, which are always treated as online.
		/// </summary>
		public bool AddPrinter(IPrinterRemote printer)
		{
			return AddPrinter(printer, true);
		}

		/// <summary>
		/// Returns the list's exists flag, meaning whether the printer was already known, not
		/// whether anything changed. It returns false when the list yields no printer.
		/// </summary>
		public virtual bool AddPrinter(IPrinterRemote printer, bool online)
		{
			// Three outcomes are handled: null is logged as already expired; an instance other
			// than printer is logged as already existing and nothing else happens; printer itself
			// goes on to take over handlers and data.
			var updatedPrinter = PrinterList.AddOrUpdate(printer, online, out var existingPrinter, out var exists);

			if (updatedPrinter == null)
			{
				Logger.Debug("Printer {0} at address {1} already expired:{2}", printer.UniqueId, printer.IpAddress, online);
				return false;
			}

			if (!ReferenceEquals(updatedPrinter, printer))
			{
				Logger.Debug("Printer {0} at address {1} already exists online:{2}", printer.UniqueId, printer.IpAddress, online);
				return exists;
			}

			Logger.Debug("Added/Updated printer {0} at address {1} online: {2}", printer.UniqueId, printer.IpAddress, online);
			// When this instance replaces an earlier one, the old instance's handlers are detached
			// so its events stop reaching this manager. Its serialized Data, when present, is
			// loaded into the new instance.
			if (existingPrinter != null)
			{
				existingPrinter.PrinterBackOnline -= OnPrinterBackOnline;
				existingPrinter.PrinterOffline -= OnPrinterOffline;
				var existingPrinterData = ToPrinterData(existingPrinter);
				if (existingPrinterData.Data != null)
				{
					printer.DeserializeData(existingPrinterData.Data);
				}
			}

			// Unsubscribing first keeps exactly one handler of each kind, even when the same
			// instance is added again, as OnPrinterBackOnline does.
			printer.PrinterBackOnline -= OnPrinterBackOnline;
			printer.PrinterOffline -= OnPrinterOffline;
			printer.PrinterBackOnline += OnPrinterBackOnline;
			printer.PrinterOffline += OnPrinterOffline;

			var printerData = ToPrinterData(printer);
			// Authentication is started but not awaited. Only a faulted task is logged, and the
			// authentication continuation raises ManagerDataChanged a second time when it
			// finishes.
			if (_automaticallyAuthenticate && !printerData.Authenticated)
			{
				AuthenticatePrinter(printer, CancellationToken.None).ContinueWith(t => Logger.Error(t.Exception, "Failed to authenticate " + printer.Name),
					TaskContinuationOptions.OnlyOnFaulted);
			}

			// This snapshot is taken before any background authentication has finished, so
			// Authenticated may still be false here.
			ManagerDataChanged?.Invoke(printerData, this);

			return exists;
		}

        /// <summary>
        /// Rebuilds a printer from PrinterData and adds it as online or offline according to its
        /// Connected flag. Returns false for a missing driver or unique ID, a driver name that
        /// differs from this manager's driver, or a driver that throws (logged at Debug) or yields
        /// null. Otherwise returns AddPrinter's exists flag.
        /// </summary>
        public bool AddPrinterFromData(PrinterData printerData)
        {
            if (printerData.Driver == null)
            {
                return false;
            }

            if (printerData.UniqueId == null)
            {
                return false;
            }

            var driver = printerData.Driver.Equals(Driver.Name) ? Driver : null;

            if (driver == null)
            {
                return false;
            }

            IPrinterRemote cachedPrinter = null;

            try
            {
                cachedPrinter = driver.CreateFromCachedData(printerData);
            }
            catch (Exception e)
            {
                Logger.Debug(e, "Failed to add printer from cached printer data");
            }


            if (cachedPrinter == null)
            {
                return false;
            }

            Logger.Info("Printer {0} at IP address {1} is being added as an {2} printer.", cachedPrinter.UniqueId, cachedPrinter.IpAddress, cachedPrinter.Connected ? "online" : "offline");
            return AddPrinter(cachedPrinter, (cachedPrinter.Connected));

        }

        /// <summary>
        /// Exceptions from the driver are logged and swallowed, so Start never throws from this
        /// step.
        /// </summary>
        private void StartDiscovery()
        {
            try
            {
                Logger.Debug("Starting discovery for manager " + Name);
                Driver.StartDiscovery();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// A null poller means polling is skipped. Any exception from the poller's Start is logged
        /// and swallowed.
        /// </summary>
        private void StartPolling()
        {
            try
            {
                if (_poller == null)
                {
                    return;
                }

                Logger.Debug("Starting polling for manager " + Name);
                _poller.Start();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private void StopPolling()
        {
            try
            {
                if (_poller == null)
                {
                    return;
                }
                Logger.Debug("Stopping polling for manager " + Name);
                _poller.Stop();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error trying to stop polling for manager:" + Name);
            }
        }

        private void StopDiscovery()
        {
            try
            {
                Logger.Debug("Stopping discovery for manager " + Name);
                Driver.StopDiscovery();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error trying to stop discovery for manager:" + Name);
            }
        }

        /// <summary>
        /// An already authenticated printer returns a completed true task without queueing.
        /// Otherwise Authenticate runs on the printer's TaskQueue. The token also goes to
        /// ContinueWith, so a cancellation before the continuation starts cancels the returned task
        /// and skips the refresh and event.
        /// </summary>
        private Task<bool> AuthenticatePrinter(IPrinterRemote printer, CancellationToken cancellationToken)
        {
            if (printer.Authenticated)
            {
                return Task.FromResult(true);
            }

            return _printerQueues
                .GetOrAdd(printer.UniqueId, new TaskQueue())
                .Submit(_ => printer.Authenticate(cancellationToken))
                .ContinueWith(task =>
                {
                    // If Authenticate faulted, Result rethrows the error wrapped in an
                    // AggregateException. The continuation then faults, and the cache refresh and
                    // ManagerDataChanged are skipped.
                    bool result = task.Result;
                    if (result)
                    {
                        Logger.Info("Authenticated " + printer.Name);
                    }
                    else
                    {
                        Logger.Warn("Failed to authenticate " + printer.Name);
                    }
                    // The refresh happens before the snapshot, so listeners see data read after
                    // the authentication attempt.
                    printer.RefreshCache();
                    ManagerDataChanged?.Invoke(ToPrinterData(printer), this);
                    return result;
                }, cancellationToken);
        }

        /// <summary>
        /// Throws UnknownPrinterException when the ID is not in the list. Throws
        /// PrinterOfflineException when the printer is disconnected, unless its capabilities map
        /// CanOperateOffline to true; a missing capability entry leaves the flag false.
        /// </summary>
        private IPrinterRemote FindPrinterHelper(string printerId)
        {
            var printer = FindPrinter(printerId);
            if (printer == null)
            {
                throw new UnknownPrinterException($"Printer with ID \"{printerId}\" not recognized.");
            }

            var printerSupportsOfflineOperation = false;

            if (printer != null) printer.Capabilities.TryGetValue(PrinterCapability.CanOperateOffline, out printerSupportsOfflineOperation);

            if (!printerSupportsOfflineOperation && !printer.Connected)
            {
                throw new PrinterOfflineException($"Printer with ID \"{printerId}\" is offline.");
            }

            return printer;
        }

        /// <summary>
        /// Writes one multi-line Info entry with the printer's IP, name, vendor and model, prefixed
        /// by whether its ID was already known.
        /// </summary>
        private static void LogDiscovery(bool known, IPrinterRemote printer)
        {
            var logstring = "Discovered " + (known ? " known" : " new") + " printer: " + Environment.NewLine;
            logstring += "  IP:             " + printer.IpAddress + Environment.NewLine;
            logstring += "  Name:           " + printer.Name + Environment.NewLine;
            logstring += "  Vendor:         " + printer.Vendor + Environment.NewLine;
            logstring += "  Model:          " + printer.Model + Environment.NewLine;
            Logger.Info(logstring);
        }

        /// <summary>
        /// The known or new status is logged before the driver name check, so a printer from a
        /// driver with a null name is still logged as discovered but is never added.
        /// </summary>
        private void OnPrinterDiscovered(IPrinterRemote printer, IPrinterDriver driver)
        {
            LogDiscovery(PrinterList.IsPrinterAlreadyKnown(printer.UniqueId), printer);

            if (driver.Name == null)
            {
                Logger.Info("A {0} {1} printer was discovered using driver {2} but driver has a null name.",
                    printer.Vendor, printer.Model, driver.GetType());
                return;
            }

            AddPrinter(printer);
        }

        /// <summary>
        /// Only marks the printer offline in the list, logging only when UpdatePrinter returns
        /// true. The printer is not removed and ManagerDataChanged is not raised here.
        /// </summary>
        private void OnPrinterOffline(IPrinterRemote printer)
        {
            if (PrinterList.UpdatePrinter(printer, false))
            {
                Logger.Info("Printer {0} has gone offline {1}", printer.UniqueId, printer.IpAddress);
            }
        }

        /// <summary>
        /// Re-adds the same instance as online. AddPrinter's unsubscribe-then-subscribe keeps this
        /// from doubling the handlers.
        /// </summary>
        private void OnPrinterBackOnline(IPrinterRemote printer)
        {
            if (printer == null)
            {
                return;
            }

            AddPrinter(printer);
        }

        /// <summary>
        /// Driver is always this manager's driver name, not read from the printer. Data comes from
        /// SerializeData, the form AddPrinter later feeds back through DeserializeData.
        /// </summary>
        public PrinterData ToPrinterData(IPrinter printer)
        {
            return new PrinterData
            {
                Name = printer.Name,
                IpAddress = printer.IpAddress,
                UniqueId = printer.UniqueId,
                Authenticated = printer.Authenticated,
                LastSeenOnline = printer.LastSeenOnline,
                Model = printer.Model,
                Driver = Driver.Name,
                Vendor = printer.Vendor,
                Data = printer.SerializeData(),
                ConnectedLocally = printer.ConnectedLocally
            };
        }

        /// <summary>
        /// Passes the token straight to the driver, with no printer lookup or queue involved.
        /// </summary>
        public Task<bool> UpdateVendorAuth(string token, CancellationToken cancellationToken)
        {
            return Driver.UpdateAuth(token, cancellationToken);
        }
    }
}
