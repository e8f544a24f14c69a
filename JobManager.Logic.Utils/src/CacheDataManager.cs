/*
 * Keeps an in-memory cache of printer data keyed by eCachedDataType, filled from the printer
 * spooler, the CDbClr and DatabaseSyncBridge helpers, and the installation upload directory. The
 * constructor loads every entry while holding the writer side of a private ReaderWriterLock, and
 * every GetData call takes the reader side of that lock, so readers wait until the first load has
 * finished. After that load, a background thread sleeps for the configured interval and then
 * refreshes the cache: it reloads everything if the spooler recycled its printer bridge, and
 * otherwise runs the lighter per-type refresh methods. Several methods rebuild the shared
 * PrinterExtraDetails dictionary from a copy. Resin tank readings are counted, merged by cartridge
 * factor and normalized against the previous cached list before they are stored. History is
 * fetched in increments on a separate task, and an interlocked flag lets only one such fetch run
 * at a time.
 */
namespace JobManager.Logic.Utils
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web.Script.Serialization;

    using Common.Data.Enums;
    using Common.Data.Helpers;
    using Common.Data.Helpers.Database;
    using Common.Data.Helpers.General;
    using Common.Data.Helpers.Resins;
    using Common.Data.Messages;
    using Common.LoggerWrapper;
    using Common.Shared;
    using Common.Shared.Settings;

    using JobManager.Logic.Interfaces;
    using JobManager.SlicerWrapper.Spoolers;
    
    public class CacheDataManager : IDisposable, ICacheDataManager
    {
        /// <summary>
        /// Used when app settings have no refreshCacheDataIntervalInSeconds key; the refresh thread
        /// sleeps this many seconds before each pass.
        /// </summary>
        private const int DefaultRefreshRateInSeconds = 60;

        /// <summary>
        /// Sent as the limit with the cached watermark, capping how many history sets one fetch
        /// asks the spooler for.
        /// </summary>
        private const int HistoryFetchLimit = 50;

        /// <summary>
        /// Values are stored as object and cast with "as" in GetData, so asking for the wrong type
        /// yields null rather than an exception.
        /// </summary>
        private readonly ConcurrentDictionary<eCachedDataType, object> _cachedData;

        /// <summary>
        /// Used both for the constructor's writer lock and for each GetData reader lock.
        /// </summary>
        private readonly TimeSpan _readerWriterTimeOut = TimeSpan.FromMilliseconds(3000);

        /// <summary>
        /// Loop condition of RefreshCache; Dispose clears it.
        /// </summary>
        private bool _refreshCache;

        private Thread _refreshCacheThread;

        private readonly int _refreshCacheIntervalInSeconds;

        private readonly IPrinterSpooler _printerSpooler;

        /// <summary>
        /// Held for writing by the constructor during the first load and for reading by each
        /// GetData, so no reader sees a partly filled cache at startup.
        /// </summary>
        private readonly ReaderWriterLock _jmStartingUpReaderWriterLock;

        private readonly IReaderWriterLockHelper _readerWriterLockHelper;

        /// <summary>
        /// Ids of the history sets already appended to the cached history, used to skip duplicates
        /// across fetches. It is touched only inside the UpdateHistoryInfo task, which the
        /// _readHistorylock flag keeps to one at a time.
        /// </summary>
        private HashSet<string> _historyHashList = new HashSet<string>();

        private readonly Common.Shared.IFileSystem _fileSystem;

        private readonly CycloneConfiguration _cycloneConfig;

        /// <summary>
        /// 0 while no history fetch is running and 1 while one is; it is only set and cleared
        /// through Interlocked.Exchange.
        /// </summary>
        private int _readHistorylock;

        public CacheDataManager(
            IPrinterSpooler printerSpooler,
            IReaderWriterLockHelper readerWriterLockHelper,
            Common.Shared.IFileSystem fileSystem,
            IConfigurationWrapper configurationWrapper)
        {
            _cachedData = new ConcurrentDictionary<eCachedDataType, object>();
            _refreshCache = true;
            _printerSpooler = printerSpooler;
            _jmStartingUpReaderWriterLock = new ReaderWriterLock();
            _readerWriterLockHelper = readerWriterLockHelper;
            _fileSystem = fileSystem;
            _cycloneConfig = new CycloneConfiguration(configurationWrapper);

            _refreshCacheIntervalInSeconds = DefaultRefreshRateInSeconds;
            // A present but non-numeric value makes int.Parse throw and the constructor fail; a
            // value of "30" gives 30 000 ms sleeps in RefreshCache.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("refreshCacheDataIntervalInSeconds"))
            {
                _refreshCacheIntervalInSeconds =
                    int.Parse(ConfigurationManager.AppSettings["refreshCacheDataIntervalInSeconds"]);
            }
            // The first full load and the empty history entry are created under the writer lock,
            // so concurrent GetData callers block until both exist.
            using (_readerWriterLockHelper.AcquireWriterLock(_jmStartingUpReaderWriterLock, _readerWriterTimeOut))
            {
                InitializeAllData();
                InitializeHistory();
            }


            // Started only after the initial load, so the first refresh happens one full interval
            // later.
            StartOngoingTasks();
        }

        /// <summary>
        /// Replaces any existing entry with the given reference, ignoring the old value. Returns
        /// false only if the dictionary call throws, and in that case it logs both the exception
        /// and a failure line.
        /// </summary>
        public bool AddOrUpdateData(eCachedDataType type, object data)
        {
            var result = true;

            try
            {
                _cachedData.AddOrUpdate(type, data, (key, oldValue) => data);
            }
            catch (Exception exception)
            {
                result = false;
                Logger.Instance.Error("Exception while trying to add or update data for: {0}", exception, type.ToString());
            }

            if (!result)
            {
                Logger.Instance.Error("Failed to add or update data for: {0}", type.ToString());
            }

            return result;
        }

        /// <summary>
        /// Convenience form that logs on failure and returns null when the entry is missing, holds
        /// another type, or the lookup throws.
        /// </summary>
        public T GetData<T>(eCachedDataType type) where T : class
        {
            GetData(type, out T rv, true);
            return rv;
        }

        /// <summary>
        /// The return value reports whether the key was present, not whether the cast worked: a
        /// stored value of another type gives true with data null. Any exception from the lock
        /// helper or the lookup is logged and gives false with data null.
        /// </summary>
        public bool GetData<T>(eCachedDataType type, out T data, bool writeFailureToLog = true) where T : class
        {
            bool found = false;
            data = null;
            try
            {
                using (_readerWriterLockHelper.AcquireReaderLock(_jmStartingUpReaderWriterLock, _readerWriterTimeOut))
                {
                    // "&" evaluates both sides. When writeFailureToLog is false, a missing key
                    // falls into the else branch, where TryGetValue returns false and nothing is
                    // logged.
                    if (!_cachedData.ContainsKey(type) & writeFailureToLog)
                    {
                        Logger.Instance.Warn("No cached data for: {0}", type.ToString());
                    }
                    else
                    {
                        found = _cachedData.TryGetValue(type, out var cachedValue);
                        data = cachedValue as T;
                        if (!found & writeFailureToLog)
                        {
                            Logger.Instance.Warn("Failed to get data for: {0}", type.ToString());
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to get data for: {0}", exception, type.ToString());
            }

            return found;
        }

        public void Dispose()
        {
            _cachedData.Clear();
            // Clearing the flag alone would only stop the loop after the current sleep ends. The
            // abort interrupts the thread, and the join waits up to one minute for it to end.
            _refreshCache = false;

            if (_refreshCacheThread != null)
            {
                _refreshCacheThread.Abort();
                _refreshCacheThread.Join(TimeSpan.FromMinutes(1));
            }
        }

        /// <summary>
        /// Order matters for PrinterExtraDetails. InitializePrinterExtraDetails replaces it with
        /// only the UV entries, then UpdatePrinterExtraDetails adds the tray type to a copy, and
        /// InitializeResinTankStatus adds the channel counts. Each step before the last catches and
        /// logs its own exceptions, so a failure in one does not stop the ones after it. History is
        /// not reset here, so a reload after reconnecting keeps the accumulated history.
        /// </summary>
        private void InitializeAllData()
        {
            InitializePrinterDetails();
            InitializePrinterExtraDetails();
            UpdatePrinterExtraDetails();
            UpdateLicenseInfo();
            InitializeEmbeddedParameters();
            InitializePrinterCustomValues();
            InitializeResinTankStatus();
            InitializePrinterErrors();
            UpdateInstalaltionFileVersions();
        }

        /// <summary>
        /// Caches licenseInfoClass only when it lists at least one available support material.
        /// Otherwise the previous cached value stays and the method returns false.
        /// </summary>
        private bool UpdateLicenseInfo()
        {
            bool result = false;
            try
            {
                ReadLicenseInfoResult allResults = this._printerSpooler.ReadLicenseInfo(null);

                if (allResults.licenseInfoClass.AvailableSupports.Count > 0)
                {
                    var supportNames = allResults.licenseInfoClass.AvailableSupports.Select(
                        support => support.Name);
                    string s = string.Join(", ", supportNames);
                    Logger.Instance.Info("New licenseInfo, available support materials: " + s);

                    result = this.AddOrUpdateData(eCachedDataType.LicenseInfo, allResults.licenseInfoClass);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to update license info.", exception);
            }

            return result;
        }

        /// <summary>
        /// Caches the EM parameters only when the result and its parameters are non-null and the
        /// embedded IP address passes the IsNullOrEmpty check. Otherwise the previously cached
        /// parameters stay.
        /// </summary>
        private bool InitializeEmbeddedParameters()
        {
            bool result = false;

            try
            {
                ReadEmbeddedParametersResult embeddedResult = _printerSpooler.ReadEmbeddedParameters(null);
                if ((embeddedResult != null) && (embeddedResult.EMParameters != null)
                && !embeddedResult.EMParameters.EmbeddedIpAddress.IsNullOrEmpty())
                {
                    Logger.Instance.Info("New EM params, serial code: " + embeddedResult.EMParameters.SerialCode);

                    result = AddOrUpdateData(eCachedDataType.EmbeddedParameters, embeddedResult.EMParameters);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add EM parameters data.", exception);
            }

            return result;
        }

        /// <summary>
        /// Builds PrinterInfo from the spooler's machine type id and the name, display name and
        /// unique id read through CDbClr. The whole object is cached even when a unique id could
        /// not be found.
        /// </summary>
        private bool InitializePrinterDetails()
        {
            bool result = false;

            try
            {
                int machineTypeId = _printerSpooler.GetPrinterTypeId();
                CDbClr.GetPrinterName(machineTypeId, out string name, out string displayName);

                string uniqueId = CDbClr.GetPrinterUniuqeId();
                // With no stored id, the MAC address becomes the id and is written back through
                // SetPrinterUniuqeId, so later calls read it from there. If the MAC lookup returns
                // nothing, PrinterInfo carries whatever GetMacAddress returned.
                if (string.IsNullOrWhiteSpace(uniqueId))
                {
                    uniqueId = NetworkUtils.GetMacAddress();
                    if (!string.IsNullOrEmpty(uniqueId))
                    {
                        bool success = CDbClr.SetPrinterUniuqeId(uniqueId);
                        if (!success)
                        {
                            Logger.Instance.Error($"Could not set printer unique Id in database.");
                        }
                    }
                    else
                    {
                        Logger.Instance.Error($"Could not get a physical MAC address for this machine.");
                    }
                }

                PrinterInfo printerInfo = new PrinterInfo
                {
                    MachineTypeId = machineTypeId,
                    MachineName = name,
                    MachineDisplayName = displayName,
                    MachineUniqueId = uniqueId
                };

                result = AddOrUpdateData(eCachedDataType.PrinterInfo, printerInfo);
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add printer details data.", exception);
            }

            return result;
        }

        /// <summary>
        /// Merges into a copy of the existing dictionary, so the UV and channel entries set by the
        /// other methods are kept, and readers of the cached one never see it change.
        /// </summary>
        private bool UpdatePrinterExtraDetails()
        {
            bool result = false;

            try
            {
                int trayTypeId = _printerSpooler.GetTrayTypeId();

                var data = GetData<Dictionary<string, object>>(eCachedDataType.PrinterExtraDetails)?.ToDictionary(detail => detail.Key, detail => detail.Value);
                if (data == null)
                {
                    data = new Dictionary<string, object>();
                }
                // The tray type is stored as an int, whereas the channel counts set in
                // UpdateChannelCountByResinTank are stored as strings.
                data[GenericPrinterProperties.TRAY_TYPE_ID_KEY] = trayTypeId;

                result = AddOrUpdateData(eCachedDataType.PrinterExtraDetails, data);
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add printer extra details data.", exception);
            }

            return result;
        }


        /// <summary>
        /// Unlike the other extra-detail methods, this one replaces the whole dictionary with two
        /// entries, dropping any tray type or channel count keys. That is why InitializeAllData
        /// runs it before those are added. The UV type is stored as the enum's name string.
        /// </summary>
        private bool InitializePrinterExtraDetails()
        {
            bool result = false;

            try
            {
                bool hasUVKit = _printerSpooler.HasUVKit();
                UVTypes uvType = _printerSpooler.GetUVType();

                result = AddOrUpdateData(eCachedDataType.PrinterExtraDetails, new Dictionary<string, object>
                {                   
                     { GenericPrinterProperties.HAS_UV_KIT, hasUVKit},
                     { GenericPrinterProperties.UV_TYPE, uvType.ToString()}
                });
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add printer extra details data.", exception);
            }

            return result;
        }

        /// <summary>
        /// The cache holds the output of Zip applied to the JSON of the custom value rows, not the
        /// JSON string itself, so readers of PrinterCustomValues receive that form.
        /// </summary>
        private bool InitializePrinterCustomValues()
        {
            bool result = false;

            try
            {
                IEnumerable<CustomValuesTable> customValues = DatabaseSyncBridge.GetPrinterCustomValues();
                string json = new JavaScriptSerializer().Serialize(customValues);

                result = AddOrUpdateData(eCachedDataType.PrinterCustomValues, json.Zip());
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add printer custom values data.", exception);
            }

            return result;
        }

        /// <summary>
        /// Stores the spooler's current server error list, replacing the previous list.
        /// </summary>
        private bool InitializePrinterErrors()
        {
            bool result = false;

            try
            {
                List<ServerError> data = _printerSpooler.GetServerErrors();
                result = AddOrUpdateData(eCachedDataType.PrinterErrors, data);
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add printer errors data.", exception);
            }

            return result;
        }

        /// <summary>
        /// Runs the same pipeline as ResinTankStatusRefresh, but without the running-out check and
        /// the license update.
        /// </summary>
        private bool InitializeResinTankStatus()
        {
            var result = false;

            try
            {
                List<ResinTank> data = _printerSpooler.GetResinTanksStatus();

                // Channel counts are taken from the raw list before merging, because merging keeps
                // only one model tank per name. For example, model tanks A, A and B with support S
                // give 3 material channels and 1 support channel. With a material factor of 2, the
                // merged list then holds only A, B and S.
                result = UpdateChannelCountByResinTank(data);

                CDbClr.GetCartridgeFactorPrintModeId(out int materialCartridgeFactor, out int supportCartridgeFactor);
                data = MergedResinTanksAndMultiplyByFatcor(data, materialCartridgeFactor, supportCartridgeFactor);

                // On the first load there is no previous cached list, so only the cap at the
                // maximum applies. After a reconnect reload, the previously stored list is
                // compared as well.
                NormalizeQuantityResinTanks(data);

                result = AddOrUpdateData(eCachedDataType.ResinTanksStatus, data);
            }
            catch (Exception exception)
            {
                Logger.Instance.Error("Exception while trying to add resin tank status data.", exception);
            }

            return result;
        }

        /// <summary>
        /// Returns the input list itself when neither factor exceeds 1. Otherwise it builds a new
        /// list of model tanks, then support tanks, then the first waste tank. Any tank whose type
        /// is not model, support or waste is not copied. MaxQuantityInGrams is multiplied on the
        /// same tank objects, so the caller's list entries change too. For example, with a material
        /// factor of 2, model tanks A(1000) and A(1000) become a single A(2000).
        /// </summary>
        public static List<ResinTank> MergedResinTanksAndMultiplyByFatcor(List<ResinTank> currentResinTank, int materialCartridgeFactor, int supportCartridgeFactor)
        {
            if (materialCartridgeFactor <= 1 && supportCartridgeFactor <= 1)
            {
                return currentResinTank;
            }

            List<ResinTank> updatedResinTanksList = new List<ResinTank>();

            if (materialCartridgeFactor > 1)
            {
                currentResinTank
                    .Where(item => item.Type == eTankType.Model)
                    .GroupBy(item => item.Name)
                    .ForEach(item => {
                        // Only the first tank of each name is kept, so same-named channels
                        // collapse into one entry.
                        var resinTank = item.FirstOrDefault();
                        if (resinTank != null)
                        {
                            resinTank.MaxQuantityInGrams = resinTank.MaxQuantityInGrams * materialCartridgeFactor; 
                            updatedResinTanksList.Add(resinTank);
                        }
                    });
            }
            else
            {
                var justModelResinTanks = currentResinTank.Where(item => item.Type == eTankType.Model);
                updatedResinTanksList.AddRange(justModelResinTanks);
            }

            if (supportCartridgeFactor > 1)
            {
                // With a support factor above 1, only the first support tank is kept and scaled;
                // with a factor of 1 or less, all support tanks are copied unchanged.
                var supportItem = currentResinTank.FirstOrDefault(item => item.Type == eTankType.Support);
                if (supportItem != null)
                {
                    supportItem.MaxQuantityInGrams = supportItem.MaxQuantityInGrams * supportCartridgeFactor;
                    updatedResinTanksList.Add(supportItem);
                }
            }
            else
            {
                var justSupportResinTanks = currentResinTank.Where(item => item.Type == eTankType.Support);
                updatedResinTanksList.AddRange(justSupportResinTanks);
            }

            // Only the first waste tank is carried over on this path.
            var waste = currentResinTank.Find(item => item.Type == eTankType.Waste);
            if (waste != null)
            {
                updatedResinTanksList.Add(waste);
            }

            return updatedResinTanksList;
        }

        /// <summary>
        /// Counts model and support tanks in the list it is given and writes both counts as strings
        /// into a copy of PrinterExtraDetails. For example, 4 model and 1 support tank give "4" and
        /// "1". Other keys in the dictionary are kept.
        /// </summary>
        private bool UpdateChannelCountByResinTank(List<ResinTank> data)
        {
            int modelChannelCount = data.FindAll(item => item.Type == eTankType.Model).Count();
            int supportChannelCount = data.FindAll(item => item.Type == eTankType.Support).Count();

            var extraDetails = GetData<Dictionary<string, object>>(eCachedDataType.PrinterExtraDetails)?.ToDictionary(detail => detail.Key, detail => detail.Value);
            if (extraDetails == null)
            {
                extraDetails = new Dictionary<string, object>();
            }
            extraDetails[GenericPrinterProperties.MATERIAL_CHANNELS_NUMBER] = modelChannelCount.ToString();
            extraDetails[GenericPrinterProperties.SUPPORT_CHANNELS_NUMBER] = supportChannelCount.ToString();

            return AddOrUpdateData(eCachedDataType.PrinterExtraDetails, extraDetails);
        }

        /// <summary>
        /// Seeds an empty history with an empty watermark. UpdateHistoryInfo fetches only when
        /// GetData finds this entry, and then appends to its list.
        /// </summary>
        private bool InitializeHistory()
        {
            return AddOrUpdateData(eCachedDataType.PrinterHistoryData, new ReadPrinterHistoryResult
            {
                printerHistoryParameters = new PrinterHistoryParameters { PrinterHistoryParametersSetData = new List<PrinterHistoryParameters.PrinterHistoryParametersSet>() },
                waterMark = String.Empty
            });
        }

        private void StartOngoingTasks()
        {
            // A background thread does not keep the process alive on shutdown.
            _refreshCacheThread = new Thread(RefreshCache)
            {
                IsBackground = true,
                Name = "RefreshCacheThread"
            };
            _refreshCacheThread.Start();
        }

        /// <summary>
        /// Each pass sleeps first and then refreshes; for example, a 60-second interval gives 60
        /// 000 ms between passes. After a bridge recycle the whole cache is reloaded and history is
        /// not fetched that pass. The refresh methods without their own try block pass exceptions
        /// up to here. Such an exception skips the remaining steps of that pass, for example the
        /// license, history and embedded parameter updates after a failed file version scan. The
        /// loop then continues with the next pass.
        /// </summary>
        private void RefreshCache()
        {
            while (_refreshCache)
            {
                Thread.Sleep(_refreshCacheIntervalInSeconds * 1000);
                try
                {
                    Logger.Instance.Info("Refreshing JM cache started");
                    if (this.ReconnectToEmbeddedIfNeeded())
                    {
                        this.InitializeAllData();
                    }
                    else
                    {
                        ResinTankStatusRefresh();
                        PrinterErrorsRefresh();
                        UpdatePrinterCustomValues();
                        UpdatePrinterExtraDetails();
                        UpdateInstalaltionFileVersions();
                        UpdateLicenseInfo();
                        UpdateHistoryInfo();
                        if (ShouldRefreshEmbeddedParamsWhenRefreshCache())
                        {
                            InitializeEmbeddedParameters();
                        }
                    }
                    Logger.Instance.Info("Refreshing JM cache finished");
                }
                catch (Exception ex)
                {
                    // Only the exception message is passed to the logger here, not the exception
                    // itself.
                    Logger.Instance.Error("Exception when trying to refresh cache", ex.Message);
                }
            }
        }

        /// <summary>
        /// Interlocked.Exchange returns the previous flag value. A 0 means no fetch is running, and
        /// this call claims the flag. A 1 means a fetch is still running, so this pass skips
        /// history. The finally block frees the flag for the next pass.
        /// </summary>
        private void UpdateHistoryInfo()
        {
            if (Interlocked.Exchange(ref this._readHistorylock, 1) == 0)
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The fetched sets are merged into the cached result object in place; it
                        // is not stored again with AddOrUpdateData.
                        if (this.GetData<ReadPrinterHistoryResult>(eCachedDataType.PrinterHistoryData, out var cachedPrinterHistoryResult, true))
                        {
                            Logger.Instance.Info("Going to fetch new history data");
                           
                            ReadPrinterHistoryResult newResults = this._printerSpooler.ReadPrinterHistoryData(
                                new ReadPrinterHistoryParameters
                                {
                                    waterMark = cachedPrinterHistoryResult.waterMark,
                                    limit = HistoryFetchLimit
                                });

                            Logger.Instance.Info("Finished to fetch new data");

                            // The list and watermark change only when the response has at least
                            // one set. An empty response keeps the old watermark, so the next
                            // fetch asks from the same point.
                            if (newResults.printerHistoryParameters != null && newResults.printerHistoryParameters.PrinterHistoryParametersSetData.Any())
                            {
                                int count = 0;
                                var historySets = cachedPrinterHistoryResult.printerHistoryParameters.PrinterHistoryParametersSetData.ToList();
                                foreach (var set in newResults.printerHistoryParameters.PrinterHistoryParametersSetData)
                                {
                                    if (!_historyHashList.Contains(set.Id))
                                    {
                                        _historyHashList.Add(set.Id);
                                        // Entries go into a copy of the list, which then replaces
                                        // the list on the cached result object, so readers holding
                                        // that object see the new entries.
                                        historySets.Add(set);
                                        count++;
                                    }
                                }

                                // Swapping in the new list with one assignment means a reader of
                                // the cached object sees either the old or the new list, never one
                                // in the middle of the loop's appends.
                                cachedPrinterHistoryResult.printerHistoryParameters.PrinterHistoryParametersSetData = historySets;
                                cachedPrinterHistoryResult.waterMark = newResults.waterMark;

                                Logger.Instance.Info("Cache history found {0} new results", count.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        Logger.Instance.Error("Exception when trying to refresh history", ex.Message);
                    }
                    finally
                    {
                        Interlocked.Exchange(ref this._readHistorylock, 0);
                    }
                }, TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// A true result makes RefreshCache reload every entry instead of running the lighter
        /// refresh steps.
        /// </summary>
        private bool ReconnectToEmbeddedIfNeeded()
        {
            return _printerSpooler.RecyclePrinterBridgeIfNeeded();
        }

        /// <summary>
        /// The spooler decides whether a normal refresh pass also reloads the embedded parameters.
        /// </summary>
        private bool ShouldRefreshEmbeddedParamsWhenRefreshCache()
        {
            return _printerSpooler.ShouldRefreshEmbeddedParamsWhenRefreshCache();
        }

        /// <summary>
        /// When the spooler reports failure, nothing is updated this pass, including the enable
        /// modes. Otherwise it runs the same counting, merging and normalizing as
        /// InitializeResinTankStatus, then flags running-out tanks before storing the list.
        /// </summary>
        private void ResinTankStatusRefresh()
        {
            int enableModes = 0;
            List<ResinTank> printerResinTanks = new List<ResinTank>();
            var result = _printerSpooler.RefreshEmbeddedLimitedParameters(out enableModes, out printerResinTanks);

            if (!result)
            {
                return;
            }

            UpdateChannelCountByResinTank(printerResinTanks);

            CDbClr.GetCartridgeFactorPrintModeId(out int materialCartridgeFactor, out int supportCartridgeFactor);
            printerResinTanks = MergedResinTanksAndMultiplyByFatcor(printerResinTanks, materialCartridgeFactor, supportCartridgeFactor);

            NormalizeQuantityResinTanks(printerResinTanks);

            CheckIsRunningOutMaterials(printerResinTanks);

            AddOrUpdateData(eCachedDataType.ResinTanksStatus, printerResinTanks);
            // The license object is read as dynamic, so EmbeddedEnableModes is resolved at run
            // time. The value is set on the cached instance itself, and readers holding that
            // instance see it before it is stored again.
            GetData<dynamic>(eCachedDataType.LicenseInfo, out var printerLicenseInfo, true);
            if (printerLicenseInfo != null)
            {
                printerLicenseInfo.EmbeddedEnableModes = enableModes;
                AddOrUpdateData(eCachedDataType.LicenseInfo, printerLicenseInfo);
            }

            Logger.Instance.Info("Refresh Cache task ended");
        }

        /// <summary>
        /// Mutates the given tanks in place and compares them with the list stored by the previous
        /// pass. That list is paired by index only when it has exactly the same names in the same
        /// order.
        /// </summary>
        public void NormalizeQuantityResinTanks(List<ResinTank> resinTanks)
        {
            List<ResinTank> lastResinTankStatus;
            GetData(eCachedDataType.ResinTanksStatus, out lastResinTankStatus, true);

            bool sameResinTanks = lastResinTankStatus != null && lastResinTankStatus.Select(r => r.Name).SequenceEqual(resinTanks.Select(r => r.Name));

            // Ensure no resin tank reports a higher value than its max qnty.
            // If the diff from the previous value is less than 25 grams,
            // keep the lower of the previous and current values.
            for (int i = 0; i < resinTanks.Count; i++)
            {
                ResinTank currentResinTank = resinTanks.ElementAt(i);
                // For example, a maximum of 1000 and a reading of 1040 gives 1000. With 500 stored
                // before, a reading of 510 differs by 10 and stays 500, 530 differs by 30 and
                // becomes 530, and 480 becomes 480.
                currentResinTank.QuantityInGrams = Math.Min(currentResinTank.QuantityInGrams, currentResinTank.MaxQuantityInGrams);

                if (sameResinTanks)
                {
                    int lastStoredQty = lastResinTankStatus.ElementAt(i).QuantityInGrams;
                    if (Math.Abs(lastStoredQty - currentResinTank.QuantityInGrams) < 25)
                    {
                        currentResinTank.QuantityInGrams = Math.Min(lastStoredQty, currentResinTank.QuantityInGrams);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only while the current job's tray state is Running. For each tank, it adds the
        /// per-slice consumption from the current slice onward, bounded by the consumption list
        /// length. It divides the sum by the tank's channel count and by 1000 and finds the first
        /// slice where that exceeds the tank's grams minus 15. Any exception is logged and leaves
        /// the remaining tanks unflagged.
        /// </summary>
        private void CheckIsRunningOutMaterials(List<ResinTank> printerResinTanks)
        {
            var currentJobResult = this._printerSpooler.GetCurrentJob(null);
            if (currentJobResult != null && currentJobResult.Status != null && currentJobResult.Status.Status == eTrayState.Running)
            {
                try
                {
                    int currentSlice = currentJobResult.Status.CurrentSliceNum;
                    var sliceTimeMap = currentJobResult.Status.AccSliceTime;

                    foreach (var printerResin in printerResinTanks)
                    {
                        var consumptionPerSlice = currentJobResult.Status.ConsumptionPerSlice.Find(data => data.Item1 == printerResin.Name);
                        if (consumptionPerSlice != null && consumptionPerSlice.Item2 != null && consumptionPerSlice.Item2.Count > 0)
                        {
                            var consumptionList = consumptionPerSlice.Item2;

                            int currentResinInGrams = printerResin.QuantityInGrams;
                            // The tank itself is in the list, so the divisor is at least 1.
                            // Because the merged list keeps one model tank per name when the
                            // material factor exceeds 1, the divisor is 1 in that case.
                            int resinChannelCount = printerResinTanks.FindAll(resin => resin.Name == printerResin.Name).Count;

                            double totalConsumedResinML = 0;

                            int runningOutSlice = 0;
                            for (int currentJobSlice = currentSlice; currentJobSlice < currentJobResult.Status.TotalNumSlices; currentJobSlice++)
                            {
                                if (currentJobSlice < consumptionList.Count)
                                {
                                    totalConsumedResinML += consumptionList.ElementAt(currentJobSlice);
                                    double consumedResinInGrams = totalConsumedResinML / resinChannelCount / 1000;

                                    // For example, 2 channels and a running sum of 26 000 give 13,
                                    // and with 25 grams left the limit is 10. Since 13 is greater
                                    // than 10, the tank runs out at that slice.
                                    if (consumedResinInGrams > currentResinInGrams - 15)
                                    {
                                        runningOutSlice = currentJobSlice;
                                        break;
                                    }
                                }
                            }

                            // A runningOutSlice of 0 also stands for "none found", so only a
                            // crossing at a later slice is handled.
                            if (runningOutSlice > 0)
                            {
                                if (runningOutSlice > sliceTimeMap.Count - 1)
                                {
                                    Logger.Instance.Info($"Cant check if material running out, running out slice: {runningOutSlice}," 
                                       + $" sliceTimeMap size: {sliceTimeMap.Count}");
                                }
                                else
                                {
                                    double approximatedRemainingTime = 0;
                                    // The remaining time is the difference between the accumulated
                                    // slice time at the running-out slice and at the current
                                    // slice. For example, a difference of 1500 is 25 after
                                    // dividing by 60; that is under 31, so the tank is flagged
                                    // with 25 as RunningOutInMinutes.
                                    approximatedRemainingTime += sliceTimeMap.ElementAt(runningOutSlice) - sliceTimeMap.ElementAt(currentSlice);

                                    if ((approximatedRemainingTime / 60) < 31)
                                    {
                                        Logger.Instance.Info($"{printerResin.DisplayName} will be running out in 30 minutes!");
                                        printerResin.IsRunningOut = true;
                                        printerResin.RunningOutInMinutes = approximatedRemainingTime / 60;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("Failed to run CheckIsRunningOutMaterials", ex);
                }
            }
        }

        /// <summary>
        /// Refresh form of InitializePrinterErrors without its own try block, so exceptions reach
        /// RefreshCache.
        /// </summary>
        private void PrinterErrorsRefresh()
        {
            var errors = _printerSpooler.GetServerErrors();
            AddOrUpdateData(eCachedDataType.PrinterErrors, errors);

            Logger.Instance.Info("Finish to refresh printer errors");
        }

        /// <summary>
        /// Same work as InitializePrinterCustomValues, but without a try block, so failures end the
        /// current refresh pass.
        /// </summary>
        private void UpdatePrinterCustomValues()
        {
            IEnumerable<CustomValuesTable> customValues = DatabaseSyncBridge.GetPrinterCustomValues();
            string json = new JavaScriptSerializer().Serialize(customValues);

            AddOrUpdateData(eCachedDataType.PrinterCustomValues, json.Zip());
        }

        private void UpdateEmbeddedLatestInstallationFileVersion()
        {
            var latestEmbeddedVersion = new Version(0, 0, 0, 0);
            foreach (var file in _fileSystem.GetFilesSafe(_cycloneConfig.CycloneInstallationUploadDir, "*.msi", SearchOption.TopDirectoryOnly))
            {
                var fileVersion = _fileSystem.GetMsiVersion(file);
                if (fileVersion > latestEmbeddedVersion)
                {
                    latestEmbeddedVersion = fileVersion;
                }
            }
            AddOrUpdateData(eCachedDataType.EmbeddedLatestVersion, latestEmbeddedVersion.ToString());
        }

        private void UpdateJMLatestInstallationFileVersion()
        {
            var latestKnownVersion = new Version(0, 0, 0, 0);
            var maxInDirectory = _fileSystem.GetFilesSafe(_cycloneConfig.CycloneInstallationUploadDir, "*.exe", SearchOption.TopDirectoryOnly)
                .Select(file => _fileSystem.GetExeVersion(file)).Max();

            latestKnownVersion = maxInDirectory > latestKnownVersion ? maxInDirectory : latestKnownVersion;
            AddOrUpdateData(eCachedDataType.JMLatestVersion, latestKnownVersion.ToString());
        }

        /// <summary>
        /// The .exe scan runs first, so an exception there also skips the .msi scan. Neither scan
        /// catches its own exceptions.
        /// </summary>
        private void UpdateInstalaltionFileVersions()
        {
            UpdateJMLatestInstallationFileVersion();
            UpdateEmbeddedLatestInstallationFileVersion();
        }
    }
}
