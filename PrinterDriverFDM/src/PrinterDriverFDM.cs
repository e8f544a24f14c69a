/*
 * Implements an FDM printer driver. UPnP discovery events and explicit URL probes both fetch a
 * printer's status through the comm server client. When the reported unique ID differs from the
 * one expected, a printer object is built and announced. Status results are held in a lazily
 * created cache keyed by IP address, and camera images in a second cache keyed by printer ID, with
 * an index suffix for multi-camera reads. A status query that fails, or that finds a different
 * printer, raises PrinterOffline for the old remote. Most other public methods pass the remote's
 * IP address and arguments straight to the comm server client.
 */
using NLog;
using Polly;
using PrinterDriverFDM.Facade;
using PrinterDriverFDM.Firmware;
using PrinterService;
using PrinterService.Cache;
using PrinterService.Exceptions;
using PrinterService.Protobuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterDriverFDM
{
    /// <summary>
    /// Serves both the generic driver interface and the FDM-specific one, so the status, discovery,
    /// camera and job-queue calls all run through this one instance and its two caches.
    /// </summary>
    public class PrinterDriverFDM : IPrinterDriver, IPrinterDriverFDM
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        public const string FDM = "FDM";
        /// <summary>
        /// Number of seconds used for PrinterStatusUpdateDelay when the constructor gets no
        /// statusUpdateDelay.
        /// </summary>
        private const int DEFAULT_STATUS_UPDATE_DELAY = 35;

        /// <summary>
        /// Both events start with an empty delegate, so they can be raised with no subscribers and
        /// without a null check.
        /// </summary>
        public event PrinterDiscoveredHandler PrinterDiscovered = delegate { };
        public event PrinterOfflineHandler PrinterOffline = delegate { };

        /// <summary>
        /// Each cache is built on first use, and ExecutionAndPublication makes concurrent first
        /// callers share a single instance. Each cache name embeds the per-instance driver GUID, so
        /// two drivers get separate caches.
        /// </summary>
        private readonly Lazy<Cache<CameraImageCacheItem>> _images;
        private readonly Lazy<Cache<StatusCacheItem>> _statuses;

        private readonly string _driverId;
        private readonly ICommServerClient _commClient; // fdm comm server
        private readonly TimeSpan _printerImageLifeSpan;
        private readonly TimeSpan _printerStatusLifeSpan;
        private readonly IFilesystem _filesystem;
        private readonly TimeSpan _printerStatusUpdateDelay;

        public static string[] GetFDMTexts()
        {
            return new string[] { "fNi0krCgZ7mOw050s+uxGQ==", "j/TxTMh7K0ZjdHg2AxyLVQ==" };
        }

        /// <summary>
        /// statusPollingInterval is used three ways: as the status cache's lifetime, as each status
        /// entry's lifespan, and as the threshold above which a status call is logged as slow.
        /// printerImageLifeSpan plays the same roles for camera images. The firmware manager is
        /// initialized here, before any other method can run.
        /// </summary>
        public PrinterDriverFDM(ICommServerClient commClient, IFilesystem filesystem, TimeSpan statusPollingInterval, TimeSpan printerImageLifeSpan, double? tablePeriod = null, double? maintPeriod = null, double? statusUpdateDelay = null)
        {
            _driverId = Guid.NewGuid().ToString();
            _filesystem = filesystem;
            _commClient = commClient;
            _printerImageLifeSpan = printerImageLifeSpan;
            _printerStatusLifeSpan = statusPollingInterval;
            _images = new Lazy<Cache<CameraImageCacheItem>>(() => new Cache<CameraImageCacheItem>($"{FDM} {_driverId} - images", _printerImageLifeSpan, OnException, false), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            _statuses = new Lazy<Cache<StatusCacheItem>>(() => new Cache<StatusCacheItem>($"{FDM} {_driverId} - statuses", statusPollingInterval, OnException, false), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            // For example, statusUpdateDelay 10.0 gives 10 seconds, and null gives the 35-second
            // default.
            _printerStatusUpdateDelay = statusUpdateDelay.HasValue ? TimeSpan.FromSeconds(statusUpdateDelay.Value) : TimeSpan.FromSeconds(DEFAULT_STATUS_UPDATE_DELAY);
            FirmwareUpdateManager = new FirmwareUpdateManager(tablePeriod, maintPeriod);
            FirmwareUpdateManager.Initialize();
        }

        public string Name { get { return FDM; } }
        public IFirmwareUpdateManager FirmwareUpdateManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Because IsDiscoveryDisabled returns false, this always subscribes and starts the shared
        /// UPnP discovery instance. Both device-added and device-updated events are routed to
        /// OnPrinterDiscovered.
        /// </summary>
        public bool StartDiscovery()
        {
            bool running = !IsDiscoveryDisabled();
            if (running)
            {
                WinFDMDiscovery.FDMUPnP.Instance.DeviceAdded += OnPrinterDiscovered;
                WinFDMDiscovery.FDMUPnP.Instance.DeviceUpdated += OnPrinterDiscovered;
                WinFDMDiscovery.FDMUPnP.Instance.Start(false, 60000);
            }
            return running;
        }

        public void StopDiscovery()
        {
            if (!IsDiscoveryDisabled())
                WinFDMDiscovery.FDMUPnP.Instance.Stop();
        }

        /// <summary>
        /// Reflects only the disabled flag, so the result is true whether or not StartDiscovery has
        /// been called.
        /// </summary>
        public bool IsDiscoveryRunning()
        {
            return !(IsDiscoveryDisabled());
        }

        public bool IsDiscoveryDisabled()
        {
            return false;
        }

        public TimeSpan? PrinterStatusUpdateDelay
        {
            get
            {
                return _printerStatusUpdateDelay;
            }
        }

        /// <summary>
        /// Sends an empty expected ID with now set to true, so the status is fetched fresh and any
        /// printer found is treated as new and announced.
        /// </summary>
        public Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return DiscoverPrinterByUrl(url, string.Empty, true, cancellationToken);
        }

        /// <summary>
        /// Runs the status query on the thread pool. The callback captures the printer object only
        /// if the status factory sees a new or changed unique ID. Otherwise, after validation, a
        /// printer is created at the end, and that CreateNew call also raises PrinterDiscovered.
        /// </summary>
        public Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, string id, bool now, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                IPrinterRemote printer = null;
                dynamic extractedStatus = this.GetStatus(null, now, $"FDM Printer ({url.Host})", id, url.Host, (status) =>
                {
                    printer = this.CreateNew(status);
                    return printer;
                });

                //if status is empty, this printer is not reachable, return (null) so it can be cleaned from local cache when CACHE EXPIRES.
                if (extractedStatus == null)
                    return null;
                // The comm client returns one of two status shapes, so dynamic is used. Each shape
                // is checked against its own Offline enum before Printer and Gender are read.
                if (extractedStatus.GetType() == typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem))
                {
                    if (extractedStatus.Status == FDMStatusTypes.MultiExtruderPrinterStates.Offline ||
                        extractedStatus.Printer == null ||
                        extractedStatus.Printer.Gender == null)
                    {
                        return null;
                    }
                }
                else
                {
                    if (extractedStatus.Status == FDMStatusTypes.PrinterStates.Offline ||
                        extractedStatus.Printer == null ||
                        extractedStatus.Printer.Gender == null)
                    {
                        return null;
                    }
                }
                // Checked after validation, so a printer of a listed model is dropped even if the
                // callback has already created and announced it.
                if (IsRestrictedModel(extractedStatus.Printer.Gender.Model))
                {
                    return null;
                }
                return printer ?? (printer = this.CreateNew(extractedStatus));
            }, cancellationToken);
        }

        /// <summary>
        /// Mirrors DiscoverPrinterByUrl but passes skipDiscovered true, so PrinterDiscovered is
        /// never raised. It accepts only a status whose parsed model is neutral, which the
        /// restricted list would reject in the general path. Any other result, including a null
        /// status, throws PrinterNotInNeutralStateException.
        /// </summary>
        public Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
                {
                    IPrinterRemote printer = null;
                    dynamic extractedStatus = this.GetStatus(null, true, $"FDM Printer ({url.Host})", string.Empty, url.Host, (status) =>
                    {
                        printer = this.CreateNew(status, true);
                        return printer;
                    });

                    //Check if the extracted status is valid
                    if (extractedStatus != null && extractedStatus.Printer != null &&
                        extractedStatus.Printer.Gender != null && extractedStatus.Printer.Gender.Model != null &&
                        FDMStatusTypes.PrinterTypesExtensions.Parse(extractedStatus.Printer.Gender.Model).Equals(FDMStatusTypes.PrinterTypes.neutral))
                    {
                        return printer ?? (printer = this.CreateNew(extractedStatus, true));
                    }
                    else
                    {
                        throw new PrinterNotInNeutralStateException($"FDM Printer ({url.Host}) is not in neutral state");
                    }
                }, cancellationToken);
        }

        /// <summary>
        /// Rebuilds a printer from stored data without contacting the device. It returns null for
        /// null data or a restricted model, which keeps cached entries consistent with live
        /// discovery.
        /// </summary>
        public IPrinterRemote CreateFromCachedData(PrinterData printerData)
        {
            if (printerData is null)
            {
                return null;
            }

            if (IsRestrictedModel(printerData.Model))
            {
                return null;
            }

            return new PrinterFDM(printerData, this);
        }

        /// <summary>
        /// Entries are lowercase and lookups lowercase the model first, so "Neutral" and "NEUTRAL"
        /// both match.
        /// </summary>
        private static readonly HashSet<string> RestrictedModels = new HashSet<string>()
        {
            "spinnaker", "quantum", "mojo", "hilo", "mariner", "vantagei", "vantages", "vantagese", "vantagex", "titan", "titanti", "200mc", "neutral", "unknown"
        };

        /// <summary>
        /// A null or empty model also counts as restricted, and every rejection is logged at Info
        /// level.
        /// </summary>
        private static bool IsRestrictedModel(string model)
        {
            if (string.IsNullOrEmpty(model) || RestrictedModels.Contains(model.ToLowerInvariant()))
            {
                Logger.Info("Ignoring unsupported model:" + model);
                return true;
            }

            return false;
        }

        public bool CouldBeReached(IPrinterRemote remote)
        {
            return _commClient.CouldBeReached(remote.IpAddress);
        }

        public bool IsSupportedModel(string model)
        {
            return _commClient.IsSupportedModel(model);
        }

        /// <summary>
        /// Any exception from the status pipeline, including ones rethrown by the status factory,
        /// is turned into false. A null status also gives false.
        /// </summary>
        public bool CheckStatus(IPrinterRemote remote)
        {
            try
            {
                return GetStatus(remote, false) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Uses the remote's own unique ID as the expected ID, so a new printer is created and
        /// announced only if the device at that address now reports a different ID.
        /// </summary>
        public object GetStatus(IPrinterRemote remote, bool now)
        {
            string ipAddress = remote.IpAddress;
            string name = remote.Name;
            string id = remote.UniqueId;
            return this.GetStatus(remote, now, name, id, ipAddress, (status) => this.CreateNew(status));
        }

        /// <summary>
        /// Returns the raw status object, either the multi-extruder or the single status item, or
        /// null when there is no cache entry, no status, no printer data, or the printer's ID
        /// differs from a non-empty expected id.
        /// </summary>
        public object GetStatus(IPrinterRemote remote, bool now, string name, string id, string ipAddress, Func<object, IPrinterRemote> onCreateNewFunc)
        {
            var status = GetStatusInternal(remote, now, name, id, ipAddress, onCreateNewFunc);
            if (status is null)
            {
                Logger.Warn($"No printer status available:{id} address:{ipAddress} Name:{name}");
                return null;
            }
            dynamic fdmStatus = status.PrinterStatus;

            bool isMultiExtruder = fdmStatus.GetType() == typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem);
            if (fdmStatus == null)
            {
                Logger.Warn($"No printer item status  available:{id} address:{ipAddress} Name:{name}");
                return null;
            }
            FDMStatusTypes.PrinterItem printer = isMultiExtruder
                ? ((FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem)fdmStatus).Printer
                : ((FDMStatusTypes.PrinterStatusItem)fdmStatus).Printer;

            if (printer is null)
            {
                Logger.Warn($"No printer data available:{id} address:{ipAddress} Name:{name}");
                return null;
            }

            // An empty id skips this check. For example, expected "A1" with reported "B2" returns
            // null, even though the factory may already have created a printer for "B2".
            if (!String.IsNullOrEmpty(id) && !String.Equals(printer.UniqueID, id))
            {
                Logger.Warn($"Printer with id is no longer available:{id} address:{ipAddress} Name:{name}");
                return null;
            }

            return fdmStatus;
        }

        /// <summary>
        /// With now true, the entry for the IP address is always produced by calling the factory
        /// through Set. Otherwise the call goes through AddOrGetExisting. Both use the polling
        /// interval as the entry lifespan.
        /// </summary>
        private StatusCacheItem GetStatusInternal(IPrinterRemote remote, bool now, string name, string id, string ipAddress, Func<object, IPrinterRemote> onCreateNewFunc)
        {
            if (now)
            {
                return _statuses.Value.Set(ipAddress, _printerStatusLifeSpan, StatusValueFactory(remote, "Set", name, id, ipAddress, onCreateNewFunc));
            }
            else
            {
                return _statuses.Value.AddOrGetExisting(ipAddress, _printerStatusLifeSpan, StatusValueFactory(remote, "Add or Get", name, id, ipAddress, onCreateNewFunc));
            }
        }

        private IPrinterRemote CreateNew(object status)
        {
            return CreateNew(status, false);
        }

        /// <summary>
        /// The status is dynamic, so the PrinterFDM constructor overload is chosen at run time from
        /// the actual status type.
        /// </summary>
        private IPrinterRemote CreateNew(dynamic status, bool skipDiscovered)
        {
            IPrinterRemote printer = new PrinterFDM(status, this);

            if (!skipDiscovered)
                PrinterDiscovered(printer, this);
            return printer;
        }

        /// <summary>
        /// Returns a deferred factory so the cache decides when the comm server is queried. Besides
        /// fetching the status, it fires creation and offline side effects whenever the ID changes.
        /// </summary>
        private Func<StatusCacheItem> StatusValueFactory(IPrinterRemote remote, string type, string name, string id, string ipAddress, Func<object, IPrinterRemote> onCreateNewFunc)
        {
            return new Func<StatusCacheItem>(() =>
            {
                try
                {
                    var stopWatch = Stopwatch.StartNew();
                    dynamic printerStatus = _commClient.GetStatus(ipAddress, name);
                    bool isMultiExtruder = printerStatus.GetType() == typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem);
                    stopWatch.Stop();

                    //This important - the default timeout CAN BE VERY LONG and we need a refresh ASAP (periodic disjoint refresh)
                    if (stopWatch.Elapsed >= _printerStatusLifeSpan)
                    {
                        // A slow call is only logged; the status is still cached and returned.
                        Logger.Error($"{type} Printer status operation takes longer than default timeout:{id} elapsed:{stopWatch.Elapsed} default:{_printerStatusLifeSpan}");
                    }

                    FDMStatusTypes.PrinterItem printer = isMultiExtruder
                        ? ((FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem)printerStatus).Printer
                        : ((FDMStatusTypes.PrinterStatusItem)printerStatus).Printer;

                    // For example, expected "" with reported "A1" logs "found" and creates the
                    // printer. Expected "A1" with reported "B2" logs "changed", creates "B2" and
                    // marks the old remote offline. Matching IDs skip both steps.
                    if (!string.Equals(printer.UniqueID, id))
                    {
                        if (!string.IsNullOrEmpty(id))
                        {
                            Logger.Info($"{type} Printer changed id:{id} newid:{printer.UniqueID}");
                        }
                        else
                        {
                            Logger.Info($"{type} Printer found:{printer.UniqueID}");
                        }
                        // A restricted model gets no printer object, but its status is still
                        // cached and returned.
                        if (!IsRestrictedModel(printerStatus.Printer.Gender.Model))
                        {
                            onCreateNewFunc(printerStatus);
                        }
                        if (remote != null)
                            this.OnPrinterOffline(remote);
                    }
                    // Only the status is cached; the printer object reaches callers solely through
                    // onCreateNewFunc.
                    return new StatusCacheItem(printerStatus);
                }
                catch (Exception ex)
                {
                    // After logging, the old remote is marked offline and the exception is
                    // rethrown, so callers such as CheckStatus see the failure.
                    Logger.Error(ex, $"{type} Error while trying to get a status:{id}");
                    if (remote != null)
                        this.OnPrinterOffline(remote);
                    throw;
                }
            });
        }

        /// <summary>
        /// Given to both caches as their error callback; it only logs the exception with the cache
        /// key and message.
        /// </summary>
        private static void OnException(Exception e, string key, string message)
        {
            // make sure we track and log issues so that we can fix them.
            // if we leave an exception unhandled (e.g. swallowed exception or async callback) the service will crash
            // -> if we get bug reports without traces we can fix them.
            Logger.Error(e, $"Error processing cached item:{key}message:{message}");
        }

        /// <summary>
        /// For example, printer "P1" and prefix "cache" give "&lt;temp&gt;/P1-cache_k3x9f2q1.jpg".
        /// The random part keeps concurrent downloads for the same printer from sharing a file.
        /// </summary>
        internal static string SetCameraImageFilePath(string printerId, string prefix)
        {
            var path = System.IO.Path.GetTempPath();
            var file = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName());
            return path + printerId + "-" + prefix + "_" + file + ".jpg";
        }

        /// <summary>
        /// Failures are logged rather than thrown, so a failed delete never hides the exception
        /// that triggered the cleanup.
        /// </summary>
        internal static void Cleanup(string file)
        {
            try
            {
                if (System.IO.File.Exists(file))
                {
                    System.IO.File.Delete(file);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Exception trying to remove temporary file:{file}");
            }
        }
        /// <summary>
        /// Returns false both when the filesystem reports failure and when it throws, so callers
        /// need only check the result.
        /// </summary>
        private bool Copy(string cachedFilename, string filename)
        {
            try
            {
                return _filesystem.Copy(cachedFilename, filename);
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Exception trying to copy temporary file:{cachedFilename}");
            }
            return false;
        }
        /// <summary>
        /// Downloads into a temp file owned by the cache and then copies it to the caller's file.
        /// Callers within the image lifespan get a copy of the same cached download instead of a
        /// new one.
        /// </summary>
        public void GetCameraImage(IPrinterRemote remote, string fileName)
        {
            var id = remote.UniqueId;
            var ipAddress = remote.IpAddress;
            // Keyed by unique ID rather than IP address, unlike the status cache.
            var cached = _images.Value.AddOrGetExisting(id, _printerImageLifeSpan, () =>
                {
                    //use a random file name in this case
                    string tempFilename = SetCameraImageFilePath(id, "cache");

                    try
                    {
                        var stopWatch = Stopwatch.StartNew();
                        _commClient.GetCameraImage(ipAddress, tempFilename);
                        stopWatch.Stop();
                        //This important - the default timeout CAN BE VERY LONG and we need a refresh ASAP (periodic disjoint refresh)
                        if (stopWatch.Elapsed >= _printerImageLifeSpan)
                        {
                            Logger.Error($"Printer image operation takes longer than default timeout:{id} elapsed:{stopWatch.Elapsed} default:{_printerImageLifeSpan}");
                        }
                    }
                    catch (Exception e)
                    {
                        // The partial temp file is deleted before the exception is wrapped and
                        // thrown, so a failed download is not kept as a cached file.
                        Cleanup(tempFilename);
                        throw new CameraImageException("Printer ID: " + id + "- Failed to retrive an image", e);
                    }
                    return new CameraImageCacheItem(tempFilename);
                }
            );

            // A failed copy throws even though the cached image itself is intact.
            if (!Copy(cached.FileName, fileName))
                throw new CameraImageException("Printer ID: " + id + "- Failed to copy cached image!");
        }
        /// <summary>
        /// Fetches one image per destination file. Image i is cached under "&lt;id&gt;_&lt;i&gt;",
        /// downloaded with prefix "cache&lt;i&gt;", and requested from the comm client with index
        /// i. For example, two file names produce keys "P1_0" and "P1_1".
        /// </summary>
        public void GetCameraImages(IPrinterRemote remote, string[] fileNames)
        {
            var id = remote.UniqueId;
            var ipAddress = remote.IpAddress;
            for (var i = 0; i < fileNames.Length; i++)
            {
                var cached = _images.Value.AddOrGetExisting(id + "_" + i, _printerImageLifeSpan, () =>
                    {
                        //use a random file name in this case
                        string tempFilename = SetCameraImageFilePath(id, "cache" + i);

                        try
                        {
                            var stopWatch = Stopwatch.StartNew();
                            _commClient.GetCameraImage(ipAddress, tempFilename, i);
                            stopWatch.Stop();
                            //This important - the default timeout CAN BE VERY LONG and we need a refresh ASAP (periodic disjoint refresh)
                            if (stopWatch.Elapsed >= _printerImageLifeSpan)
                            {
                                Logger.Error($"Printer image operation takes longer than default timeout:{id} elapsed:{stopWatch.Elapsed} default:{_printerImageLifeSpan}");
                            }
                        }
                        catch (Exception e)
                        {
                            Cleanup(tempFilename);
                            throw new CameraImageException("Printer ID: " + id + "- Failed to retrive an image", e);
                        }

                        return new CameraImageCacheItem(tempFilename);
                    }
                );
                if (!Copy(cached.FileName, fileNames[i]))
                    throw new CameraImageException("Printer ID: " + id + "- Failed to copy cached image!");
            }
        }

        /// <summary>
        /// Raises PrinterOffline with the remote whose status query failed or whose address now
        /// reports a different printer.
        /// </summary>
        private void OnPrinterOffline(IPrinterRemote remote)
        {
            if (PrinterOffline != null)
                PrinterOffline(remote);
        }

        /// <summary>
        /// Forwards to the comm server using the remote's IP address. The job, upgrade, license,
        /// setup, queue and standby methods below all follow this pattern and add no caching or
        /// error handling.
        /// </summary>
        public void SendCMB(IPrinterRemote remote, string CMBFilename, string username, string jobname)
        {
            _commClient.SendCMB(remote.IpAddress, CMBFilename, username, jobname);
        }

        public void SendUPG(IPrinterRemote remote, string upgFilename, string username)
        {
            _commClient.SendUPG(remote.IpAddress, upgFilename, username);
        }

        public void SendLicenseFile(IPrinterRemote remote, string licFilename, string username)
        {
            _commClient.SendLicenseFile(remote.IpAddress, licFilename, username);
        }
        public void SendSetupCode(IPrinterRemote remote, string setupCode, string username)
        {
            _commClient.SendSetupCode(remote.IpAddress, setupCode, username);
        }

        public void GetConfig(IPrinterRemote remote, string configFilename)
        {
            _commClient.GetConfig(remote.IpAddress, configFilename);
        }

        public void GetStatusFile(IPrinterRemote remote, string configFilename)
        {
            // Unlike GetConfig, this also passes the remote's name.
            _commClient.GetStatusFile(remote.IpAddress, remote.Name, configFilename);
        }

        public void DeleteFromQueue(IPrinterRemote remote, string jobOwner, string jobID, int modCount)
        {
            _commClient.DeleteFromQueue(remote.IpAddress, jobOwner, jobID, modCount);
        }

        public void ReorderQueue(IPrinterRemote remote, string jobOwner, string jobID, int newIndex, int modCount)
        {
            _commClient.ReorderQueue(remote.IpAddress, jobOwner, jobID, newIndex, modCount);
        }

        public void GetJobLog(IPrinterRemote remote, string joblogFilename)
        {
            _commClient.GetJobLog(remote.IpAddress, joblogFilename);
        }

        /// <summary>
        /// Takes an IP address directly instead of a remote and returns the comm client's result
        /// unchanged.
        /// </summary>
        public string GetJobHistoryFile(string ipAddress, string jobDetailedHistoryId)
        {
            return _commClient.GetJobHistoryFile(ipAddress, jobDetailedHistoryId);
        }

        public void DeleteJobHistory(IPrinterRemote remote, string user)
        {
            _commClient.DeleteJobHistory(remote.IpAddress, user);
        }

        public void Pause(IPrinterRemote remote, string user)
        {
            _commClient.Pause(remote.IpAddress, user);
        }

        public void SetStandByMode(IPrinterRemote remote, string user, PrinterService.Protobuf.StandByMode mode)
        {
            _commClient.SetStandByMode(remote.IpAddress, user, mode);
        }

        private const string UUID = "uuid:";
        /// <summary>
        /// Removes the "uuid:" prefix found case-insensitively, so "uuid:abc-123" becomes
        /// "abc-123". A UDN without it is returned unchanged, and null or empty becomes empty.
        /// </summary>
        private static string UdnToUniqueId(string udn)
        {
            if (string.IsNullOrEmpty(udn))
                return string.Empty;

            var idx = udn.IndexOf(UUID, StringComparison.InvariantCultureIgnoreCase);

            if (idx >= 0)
            {
                return udn.Substring(UUID.Length);
            }
            return udn;
        }

        /// <summary>
        /// Handles both added and updated UPnP devices. Unsupported models are skipped; otherwise
        /// the device is probed with a fresh status query using its UDN-derived ID as the expected
        /// ID.
        /// </summary>
        private void OnPrinterDiscovered(object sender, WinFDMDiscovery.FDMUPnPEventArgs eventArgs)
        {
            var fdi = eventArgs.Device;
            //ignore unknown/unsupported
            if (!_commClient.IsSupportedModel(fdi.Model))
            {
                Logger.Info($"Discovered printer in unsupported mode:{fdi.UDN} ({fdi.IPAddress}) - not usable yet.");
                return;
            }

            // Only the host part of this URI is used. The continuation logs every inner exception,
            // or a null result, and Wait blocks the event handler until the probe and its logging
            // have finished.
            DiscoverPrinterByUrl(new Uri("printer://" + fdi.IPAddress), UdnToUniqueId(fdi.UDN), true, CancellationToken.None).
                ContinueWith((t) =>
                {
                    if (t.Exception != null)
                    {
                        foreach (var innerException in t.Exception.InnerExceptions)
                        {
                            Logger.Error($"Exception while connecting to discovered printer {fdi.UDN} ({fdi.IPAddress}). {innerException.ToString()}");
                        }
                    }
                    else if (t.Result == null)
                    {
                        Logger.Debug($"Null result while connecting to discovered printer {fdi.UDN} ({fdi.IPAddress})");
                    }
                }).Wait();
        }

        /// <summary>
        /// Completes at once with false and never uses the token.
        /// </summary>
        public Task<bool> UpdateAuth(string token, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }
    }
}
