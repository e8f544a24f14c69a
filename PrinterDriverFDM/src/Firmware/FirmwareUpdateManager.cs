/*
 * Coordinates firmware update lookups for FDM printers. A lazily built table container maps a
 * printer's model and firmware version to maintenance targets. Two caches hold per-printer tasks:
 * one for a serial-number check that can block updates, and one for a maintenance query that
 * selects which target applies. GetLatestVersionInfo reads these without waiting and returns null
 * until the tasks have finished. DownloadAndUpdate awaits them, downloads the chosen .upg file to
 * a temporary folder, passes its path to a caller callback and then deletes it. Initialize forces
 * the table to be built.
 */
using System.IO;
using System;
using System.Threading.Tasks;
using System.Net;
using NLog;
using PrinterService.Cache;

namespace PrinterDriverFDM.Firmware
{
    internal sealed class FirmwareUpdateManager : global::PrinterDriverFDM.Facade.IFirmwareUpdateManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The container is built on the first access to Value; ExecutionAndPublication makes
        /// concurrent first callers wait for, and share, the same container.
        /// </summary>
        private readonly Lazy<ITableContainer> tableContainer;
        private readonly FirmwareRequestHelper requestHelper;
        /// <summary>
        /// How often the version table is refreshed; TableContainer raises any value below one
        /// minute to one minute.
        /// </summary>
        private readonly TimeSpan tableLifetime;
        /// <summary>
        /// Lifetime of each cached entry; the maintenance cache and the block-status cache both use
        /// this same value.
        /// </summary>
        private readonly TimeSpan maintCacheLifetime;
        private readonly Cache<MaintenanceItem> maintenanceCache;
        private readonly Cache<BlockUpdateItem> blockUpdateCache;

        /// <summary>
        /// These defaults apply when the constructor receives null: tableRefreshDays null gives a
        /// 7-day table lifetime, and maintRefreshDays null gives a 2-day entry lifetime.
        /// </summary>
        private const double DefaultTableLifetimeDays = 7;
        private const double DefaultMaintenanceLifetimeDays = 2;

        public static string GetFirmwareBasePath()
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FDM_firmware");
        }

        public FirmwareUpdateManager(double? tableRefreshDays, double? maintRefreshDays)
        {
            // Index 0 becomes the password and index 1 the user name. Both pass through Sanitize,
            // and the first two characters of the user name result are dropped.
            var credentials = PrinterDriverFDM.GetFDMTexts();
            requestHelper = new FirmwareRequestHelper(new NetworkCredential
            {
                Password = FirmwareUtil.Sanitize(credentials[0]),
                UserName = FirmwareUtil.Sanitize(credentials[1]).Substring(2)
            });

            tableLifetime = TimeSpan.FromDays(tableRefreshDays ?? DefaultTableLifetimeDays);

            maintCacheLifetime = TimeSpan.FromDays(maintRefreshDays ?? DefaultMaintenanceLifetimeDays);

            // check for continuous integration machine so we can disable for testing
            if (String.Equals("true", Environment.GetEnvironmentVariable("IS_TEAMCITY"), StringComparison.InvariantCulture))
            {
                Logger.Debug("Disabling FDM firmware version table for continous integration.");
                // The comparison is exact and case-sensitive, so only the value "true" selects the
                // disabled container. Its LookUp always returns null, so GetLatestVersionInfo
                // reports no version.
                tableContainer = new Lazy<ITableContainer>(() =>
                    {
                        return new DisabledTableContainer();
                    },
                    System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            }
            else
            {
                // Normal path: SetupTable builds the real container on first access.
                tableContainer = new Lazy<ITableContainer>(SetupTable,
                    System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            }

            // The 12-hour value goes to the Cache constructor, while entries themselves are added
            // with maintCacheLifetime; failures are logged with their key.
            maintenanceCache = new Cache<MaintenanceItem>("firmwareMaintenanceCache",
                TimeSpan.FromHours(12), (e, key, message) =>
                {
                    Logger.Error("Failed maintenance cache for key=" + key);
                    Logger.Error(e, message);
                }, true);

            blockUpdateCache = new Cache<BlockUpdateItem>("blockFirmwareUpdateCache",
                TimeSpan.FromHours(12), (e, key, message) =>
                {
                    Logger.Error("Failed update blocking cache for key=" + key);
                    Logger.Error(e, message);
                }, true);
        }

        /// <summary>
        /// This is the fetch callback handed to TableContainer; it wraps the downloaded version
        /// document in a FirmwareTable.
        /// </summary>
        private async Task<FirmwareTable> FetchTable()
        {
            var document = await requestHelper.GetVersionTable();
            return new FirmwareTable(document);
        }

        /// <summary>
        /// Returns null when the table has no targets for the printer, so no query starts for an
        /// unknown model and version pair. Otherwise the first caller for a UniqueId starts
        /// CheckMaintenance, and later callers within the lifetime get the same task.
        /// </summary>
        private MaintenanceItem GetCachedMaintenance(PrinterFDM printer)
        {
            var maintTargets = tableContainer.Value.LookUp(printer);
            if (maintTargets == null)
                return null;

            var printerId = MaintenanceItem.GetKey(printer);
            return maintenanceCache.AddOrGetExisting(
                printerId, maintCacheLifetime, () => {
                    return new MaintenanceItem()
                    {
                        MaintenanceFetch = requestHelper.CheckMaintenance(printer)
                    };
                });
        }

        /// <summary>
        /// Same pattern as GetCachedMaintenance, but keyed by serial number and holding the
        /// AuthenticateBySerialNumber task; it also uses maintCacheLifetime.
        /// </summary>
        private BlockUpdateItem GetCachedBlockedStatus(PrinterFDM printer)
        {
            var maintTargets = tableContainer.Value.LookUp(printer);
            if (maintTargets == null)
                return null;

            var printerId = BlockUpdateItem.GetKey(printer);
            return blockUpdateCache.AddOrGetExisting(
                printerId, maintCacheLifetime, () => {
                    return new BlockUpdateItem()
                    {
                        BlockFetch = requestHelper.AuthenticateBySerialNumber(printer)
                    };
                });
        }

        /// <summary>
        /// Only exceptions thrown while constructing or starting the container reach the catch. The
        /// task returned by Initialize is not awaited here, so a later load failure does not swap
        /// in the disabled container.
        /// </summary>
        public ITableContainer SetupTable()
        {
            try
            {
                var tableContainer = new TableContainer(
                    new FirmwareStorage("FDM_FirmwareTable.xml"),
                    FetchTable,
                    tableLifetime);
                tableContainer.Initialize();
                return tableContainer;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to initialize firmware table, disabling firmware updates.");
                return new DisabledTableContainer();
            }
        }

        /// <summary>
        /// Reading Value is what builds the table container. Neither factory returns null, so the
        /// logging branch is always taken.
        /// </summary>
        public void Initialize()
        {
            var firmware = tableContainer.Value;
            if (firmware != null)  // trigger table initialization
            {
                Logger.Debug("FDM Firmware Update Manager initialized");
            }
        }

        /// <summary>
        /// Awaits the block check first and returns quietly when it yields false, then awaits the
        /// maintenance query to choose a target. Throws ArgumentException when the target is not
        /// newer than the printer's firmware, and returns without downloading when the target's exe
        /// is empty.
        /// </summary>
        public async Task DownloadAndUpdate(PrinterFDM printer, Action<string> uploadWork)
        {
            if (!await GetCachedBlockedStatus(printer).BlockFetch)
            {
                return;
            }

            var maintenanceItem = GetCachedMaintenance(printer);
            var maintTargets = tableContainer.Value.LookUp(printer);
            bool isOnMaintenance = await maintenanceItem.MaintenanceFetch;
            var target = maintTargets.ChooseTarget(isOnMaintenance);
            var ver = FirmwareUtil.GetAvailableUpdateValue(printer, target, out string updateAction);
            if (ver == null)
            {
                throw new ArgumentException("Printer does not have an available firmware update");
            }
            if (target.exe != null && target.exe.Length == 0)
            {
                return;
            }

            var basePath = GetFirmwareBasePath();
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }
            // A random GUID name (format N, 32 hex digits) keeps concurrent downloads from
            // colliding in the shared folder.
            var localFilename = Path.Combine(basePath, Guid.NewGuid().ToString("N") + ".upg");
            await requestHelper.DownloadFirmwareFile(target.exe, localFilename);
            // The callback must finish with the file before it returns, since the file is deleted
            // straight after.
            uploadWork(localFilename);
            File.Delete(localFilename);
        }

        /// <summary>
        /// Never waits: returns null when no targets exist or when either cached task has not yet
        /// run to completion. Returns "0.0" when the block check completed with false, and
        /// otherwise the newer target version or null. A call made before the tasks finish only
        /// starts them; a later call within the cache lifetime can use their results.
        /// </summary>
        public string GetLatestVersionInfo(PrinterFDM printer, out string updateAction)
        {
            updateAction = null;
            try
            {
                var isAllowedFuture = GetCachedBlockedStatus(printer);
                if (isAllowedFuture == null) return null;
                if (isAllowedFuture.BlockFetch.Status != System.Threading.Tasks.TaskStatus.RanToCompletion) return null;
                // A blocked printer gets "0.0", which is distinct from the null used for pending
                // or missing data.
                if (!isAllowedFuture.BlockFetch.Result) return "0.0";

                var maintenanceItem = GetCachedMaintenance(printer);
                if (maintenanceItem == null) return null;
                if (maintenanceItem.MaintenanceFetch.Status != System.Threading.Tasks.TaskStatus.RanToCompletion) return null;
                var maintTargets = tableContainer.Value.LookUp(printer);
                if (maintTargets == null) return null;

                var target = maintTargets.ChooseTarget(maintenanceItem.MaintenanceFetch.Result);
                return FirmwareUtil.GetAvailableUpdateValue(printer, target, out updateAction);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to look up firmware update for printer serial="
                    + printer.SerialNumber + " , model=" + printer.Model);
                return null;
            }
        }
    }
}
