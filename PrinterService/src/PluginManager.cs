/*
 * Loads printer drivers from assemblies at construction time and then acts as a router: each call
 * that takes a printer ID is forwarded to the driver manager that owns that printer. An ID is
 * looked up first in the saved printer data, then by asking each manager in turn. Start restores
 * the saved printers and then starts every manager; Stop stops them all and then saves the printer
 * data. Calls that take a URL (AddPrinter, SendNeutralPrinterFirmwareFile) instead try each
 * manager's discovery in dictionary order until one of them yields a printer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AlveRia;
using Newtonsoft.Json;
using NLog;
using PrinterService.Config;
using PrinterService.Data;
using PrinterService.Exceptions;
using PrinterService.HealthChecks;
using PrinterService.Protobuf;
using PrinterService.PSUtil;
using PrinterService.Serializers;

namespace PrinterService
{
    /// <summary>
    /// Loads the printer drivers named in the config's DriverLoadList from DriversDirectory, one
    /// manager per driver keyed by its name, and routes every printer call to the manager that owns
    /// the printer. The printers each manager knows are kept in the printer data file across runs.
    /// </summary>
    public class PluginManager : ServiceManager, IPrinterServiceApi, IPrinterServiceEventApi
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Keyed by the name each manager reports, not by the DLL name in the load list. A second
        /// manager with the same name replaces the first without any message.
        /// </summary>
        private readonly Dictionary<string, IPluginPrinterManager> _managers = new Dictionary<string, IPluginPrinterManager>();
        /// <summary>
        /// Built after all drivers are loaded and given this same dictionary, so it holds managers
        /// for the drivers that loaded successfully.
        /// </summary>
        private readonly PrinterDataManager _printerDataManager;

        /// <summary>
        /// Drivers are loaded here, before Start, so GetPlugins lists them as soon as the manager
        /// exists. A driver that fails to load is logged and left out.
        /// </summary>
        public PluginManager(IPrinterServiceConfig config)
        {
            PrinterServiceProtobufSerializer.Initialize();
            // The config value is in milliseconds; for example, 5000 gives a 5-second
            // PrinterListTimeout.
            PrinterListTimeout = TimeSpan.FromMilliseconds(config.IsolateSlowPluginTimeout);

            // A null or empty DriverLoadList loads no drivers. Otherwise it is a JSON array of
            // file names without the extension; for example, ["DriverA"] loads
            // DriversDirectory/DriverA.dll.
            var driverLoadList = string.IsNullOrEmpty(config.DriverLoadList) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(config.DriverLoadList);
            foreach (var driver in driverLoadList)
            {
                try
                {
                    var assembly = Assembly.LoadFrom(Path.Combine(config.DriversDirectory, driver + ".dll"));
                    // Each exported concrete class that implements IPluginFactory produces one
                    // manager, so a single DLL may register several drivers.
                    foreach (var factoryType in assembly.GetExportedTypes().Where(type => typeof(IPluginFactory).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract))
                    {
                        var manager = ((IPluginFactory)Activator.CreateInstance(factoryType)).CreateDriverManager(config);
                        _managers[manager.Name] = manager;
                        Logger.Info("Loaded driver {0} from {1}", manager.Name, assembly.Location);
                    }
                }
                catch (Exception e)
                {
                    // The try block covers the whole assembly, so if the second factory in a DLL
                    // throws, the managers from earlier factories stay registered and later
                    // factories in that DLL are skipped.
                    Logger.Error(e, "Failed to load driver " + driver);
                }
            }

            _printerDataManager = new PrinterDataManager(config.PrinterDataPath, config.ReadOnlyPrinterDataFile, _managers);
            // Constructed after the loop, so the health check sees every driver that loaded; a
            // DiscoveryHealthCheck follows for each manager's Driver.
            new DriversHealthCheck(_managers.Values.ToList());
            foreach (var manager in _managers.Values)
            {
                new DiscoveryHealthCheck(manager.Driver);
            }
        }

        /// <summary>
        /// An empty name gives the current user.
        /// </summary>
        public static string GetUserName(string username)
        {
            // Both null and "" fall back to the account the service process runs under.
            return string.IsNullOrEmpty(username) ? Environment.UserName : username;
        }

        /// <summary>
        /// Cached printers are restored, offline, before the drivers start discovering.
        /// </summary>
        public void Start()
        {
            // Blocks until loading finishes. A failure surfaces here wrapped in an
            // AggregateException, and then no manager is started.
            _printerDataManager.LoadPrinterDataAsync().Wait();
            foreach (var manager in _managers.Values)
            {
                manager.Start();
            }
        }

        public void Stop()
        {
            foreach (var manager in _managers.Values)
            {
                manager.Stop();
            }
            // Runs after every manager has stopped.
            _printerDataManager.UpdateAndSavePrinterData();
        }

        private IPluginPrinterManager GetManager(string printerId)
        {
            // A null ID skips both lookups. The saved-data lookup wins; only when it misses is
            // each manager asked with FindPrinter, and the first one that returns non-null is
            // used. The assignment inside the condition sets manager for that second path.
            if (printerId != null &&
                (_printerDataManager.TryGetManager(printerId, out var manager) ||
                 (manager = _managers.Values.FirstOrDefault(m => m.FindPrinter(printerId) != null)) != null))
            {
                return manager;
            }
            // Thrown synchronously, so the one-line forwarders below throw at the call site rather
            // than returning a faulted Task.
            throw new UnknownPrinterException($"Printer with ID \"{printerId}\" not recognized.");
        }

        /// <summary>
        /// A bare IP address becomes an ip:// URL; anything else must be a URL a driver knows, such
        /// as file:///path/printer.json for the virtual driver.
        /// </summary>
        private static Uri ToPrinterUri(string url)
        {
            // If the validator rejects the string, it is passed to Uri as given, and a relative or
            // malformed string makes the Uri constructor throw UriFormatException.
            return new Uri(PrinterAddressValidator.IsValidPrinterAddress(url, out var validatedUri) ? validatedUri : url);
        }

        #region IPrinterServiceApi

        public TimeSpan PrinterListTimeout { get; }

        public IPluginHealthCheck CreatePluginCheck(string plugin) => new PluginHealthCheck(plugin);

        /// <summary>
        /// Listed in the dictionary's key order, which is the order the drivers loaded in.
        /// </summary>
        public List<string> GetPlugins() => _managers.Keys.ToList();

        /// <summary>
        /// Each driver is asked in turn, or only the one named; an empty name means any driver.
        /// When none finds the printer, the drivers' errors are thrown together.
        /// </summary>
        public async Task<IPrinter> AddPrinter(string url, string driver, CancellationToken cancellationToken)
        {
            var uri = ToPrinterUri(url);
            var errors = new List<Exception>();
            foreach (var manager in _managers.Values)
            {
                // An empty driver name is passed as null, meaning no driver filter. A null Task
                // means the manager does not take part, so it is skipped without recording an
                // error.
                var task = manager.DiscoverPrinterTask(uri, string.IsNullOrEmpty(driver) ? null : driver, cancellationToken);
                if (task == null)
                {
                    continue;
                }
                try
                {
                    // A null printer, like a thrown error, moves on to the next manager. For
                    // example, if driver A throws and driver B returns null, the loop ends with
                    // one error and throws an AggregateException; if B had returned a printer, A's
                    // error would be dropped.
                    var printer = await task;
                    if (printer != null)
                    {
                        return printer;
                    }
                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            }
            if (errors.Count > 0)
            {
                throw new AggregateException(errors);
            }
            // Reached only when no manager returned a task, or every task returned null without
            // throwing.
            throw new NoAvailableDriversException();
        }

        /// <summary>
        /// GetManager runs before Task.FromResult, so an unknown ID throws rather than returning a
        /// faulted Task.
        /// </summary>
        public Task<bool> RemoveOfflinePrinter(string printerId) => Task.FromResult(GetManager(printerId).RemoveOfflinePrinter(printerId));

        public Task<List<IPrinterRemote>> GetPrinterList(string driver, bool includeOffline, CancellationToken cancellationToken) =>
            Task.Run(() => _managers[driver].GetPrinterList(includeOffline), cancellationToken);

        public Task<string> GetProtocolVersion(CancellationToken cancellationToken) => Task.FromResult(ProtocolVersionInfo.ProtocolVersion);

        /// <summary>
        /// Process figures and the number of printers each driver knows.
        /// </summary>
        public Task<string> DumpStats(CancellationToken cancellation)
        {
            var process = Process.GetCurrentProcess();
            // GetPrinterList is called twice per driver, once without and once with offline
            // printers, so the two counts are taken at slightly different moments.
            return Task.FromResult(JsonConvert.SerializeObject(new
            {
                Threads = process.Threads.Count,
                process.WorkingSet64,
                ManagedMemory = GC.GetTotalMemory(false),
                Printers = _managers.ToDictionary(pair => pair.Key, pair => new
                {
                    Online = pair.Value.GetPrinterList(false).Count,
                    All = pair.Value.GetPrinterList(true).Count
                })
            }, Formatting.Indented));
        }

        public Task<string> GetVersion(CancellationToken cancellation) =>
            Task.FromResult(FileVersionInfo.GetVersionInfo(typeof(PluginManager).Assembly.Location).FileVersion);

        public Task<string> GetJobImage(string printerId, string jobId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetJobImage(printerId, jobId, cancellationToken);

        /// <summary>
        /// Every driver gets the token; true when any of them accepts it.
        /// </summary>
        public async Task<bool> SendVendorAuth(string userAuth, CancellationToken cancellationToken)
        {
            // Managers are asked concurrently. If any of them throws, WhenAll throws too and no
            // result is returned. With no managers the result is false.
            var results = await Task.WhenAll(_managers.Values.Select(manager => manager.UpdateVendorAuth(userAuth, cancellationToken)));
            return results.Any(result => result);
        }

        /// <summary>
        /// The printer is found by the named driver's neutral discovery and sent the firmware
        /// directly; true when the printer returns a status.
        /// </summary>
        public async Task<bool> SendNeutralPrinterFirmwareFile(string url, string driver, string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            var uri = ToPrinterUri(url);
            foreach (var manager in _managers.Values)
            {
                // Unlike AddPrinter, a failing discovery is not collected here: its exception ends
                // the whole call, and later drivers are not tried.
                var task = manager.DiscoverNeutralPrinterTask(uri, string.IsNullOrEmpty(driver) ? null : driver, cancellationToken);
                var printer = task == null ? null : await task;
                if (printer != null)
                {
                    // The first printer found gets the firmware; an empty username is replaced by
                    // the service account's name. A non-null PrinterStatus counts as success.
                    return await printer.SendFirmwareFile(filePath, GetUserName(username), backOfficeKey, cancellationToken) != null;
                }
            }
            throw new NoAvailableDriversException();
        }

        #endregion IPrinterServiceApi

        #region IPrinterApi

        /// <summary>
        /// Each forwarder below passes its arguments through unchanged, including username, which
        /// GetUserName does not normalise here.
        /// </summary>
        public Task<bool> AuthenticatePrinter(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).AuthenticatePrinter(printerId, cancellationToken);

        public Task<string> GetJobLog(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetJobLog(printerId, cancellationToken);

        public Task<string> GetJobHistoryFile(string printerId, string jobDetailedHistoryId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetJobHistoryFile(printerId, jobDetailedHistoryId, cancellationToken);

        public Task<string> GetSupportFiles(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetSupportFiles(printerId, cancellationToken);

        public Task<IPrinterHistory> GetHistory(string printerId, int maxJobCount, string watermark, CancellationToken cancellationToken) =>
            GetManager(printerId).GetHistory(printerId, maxJobCount, watermark, cancellationToken);

        public Task<string> GetCameraImage(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetCameraImage(printerId, cancellationToken);

        public Task<string[]> GetCameraImages(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetCameraImages(printerId, cancellationToken);

        public Task<string> GetConfig(string printerId, string filePath, CancellationToken cancellationToken) =>
            GetManager(printerId).GetConfig(printerId, filePath, cancellationToken);

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerId, string watermark, CancellationToken cancellationToken) =>
            GetManager(printerId).GetSanitizedPrinterFiles(printerId, watermark, cancellationToken);

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerId, string watermark, string requestType, CancellationToken cancellationToken) =>
            GetManager(printerId).GetSanitizedPrinterFiles(printerId, watermark, requestType, cancellationToken);

        public Task<string> GetStatusFile(string printerId, string filePath, CancellationToken cancellationToken) =>
            GetManager(printerId).GetStatusFile(printerId, filePath, cancellationToken);

        public Task<PrinterStatus> GetPrinterStatus(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).GetPrinterStatus(printerId, cancellationToken);

        public Task<PrintJob> SubmitPrintJob(string printerId, string filePath, string owner, string jobName, Dictionary<string, string> options, CancellationToken cancellationToken) =>
            GetManager(printerId).SubmitPrintJob(printerId, filePath, owner, jobName, options, cancellationToken);

        public Task<IPrinterQueue> ReorderPrinterQueue(string printerId, string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken) =>
            GetManager(printerId).ReorderPrinterQueue(printerId, jobId, oldPosition, newPosition, cancellationToken);

        /// <summary>
        /// No CancellationToken is taken or passed on here.
        /// </summary>
        public Task<IPrinterQueue> DeleteQueuedJob(string printerId, string jobId) =>
            GetManager(printerId).DeleteQueuedJob(printerId, jobId);

        public Task<PrinterStatus> SendFirmwareFile(string printerId, string filePath, string username, string backOfficeKey, CancellationToken cancellationToken) =>
            GetManager(printerId).SendFirmwareFile(printerId, filePath, username, backOfficeKey, cancellationToken);

        public Task<bool> UploadFile(string printerId, string filePath, string backOfficeKey, CancellationToken cancellationToken) =>
            GetManager(printerId).UploadFile(printerId, filePath, backOfficeKey, cancellationToken);

        public Task<bool> SetLicenseStatus(string printerId, string licenseName, bool licenseStatus, CancellationToken cancellationToken) =>
            GetManager(printerId).SetLicenseStatus(printerId, licenseName, licenseStatus, cancellationToken);

        public Task<PrinterStatus> SendLicenseFile(string printerId, string filePath, string username, string backOfficeKey, CancellationToken cancellationToken) =>
            GetManager(printerId).SendLicenseFile(printerId, filePath, username, backOfficeKey, cancellationToken);

        public Task<PrinterStatus> SendSetupCode(string printerId, string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken) =>
            GetManager(printerId).SendSetupCode(printerId, setupCode, username, backOfficeKey, cancellationToken);

        public Task<IPrinterQueue> PauseJob(string printerId, string jobId, CancellationToken cancellationToken) =>
            GetManager(printerId).PauseJob(printerId, jobId, cancellationToken);

        public Task<IPrinterQueue> ResumeJob(string printerId, string jobId, uint sliceNumber, CancellationToken cancellationToken) =>
            GetManager(printerId).ResumeJob(printerId, jobId, sliceNumber, cancellationToken);

        public Task<IPrinterQueue> SetNewJobStartDelay(string printerId, string jobId, int startDelayInSeconds, CancellationToken cancellationToken) =>
            GetManager(printerId).SetNewJobStartDelay(printerId, jobId, startDelayInSeconds, cancellationToken);

        public Task<IPrinterQueue> RestartJob(string printerId, string jobId, string owner, CancellationToken cancellationToken) =>
            GetManager(printerId).RestartJob(printerId, jobId, owner, cancellationToken);

        public Task<IPrinterQueue> ClearQueue(string printerId, CancellationToken cancellationToken) =>
            GetManager(printerId).ClearQueue(printerId, cancellationToken);

        public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string printerId, string username, CancellationToken cancellationToken) =>
            GetManager(printerId).DeleteJobHistory(printerId, username, cancellationToken);

        public Task<Tuple<bool, PrinterStatus>> Pause(string printerId, string username, CancellationToken cancellationToken) =>
            GetManager(printerId).Pause(printerId, username, cancellationToken);

        /// <summary>
        /// StandByMode is the Protobuf type, the same one SLAPrinter's SetStandByMode takes.
        /// </summary>
        public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string printerId, string username, StandByMode mode, CancellationToken cancellationToken) =>
            GetManager(printerId).SetStandByMode(printerId, username, mode, cancellationToken);

        #endregion IPrinterApi
    }
}
