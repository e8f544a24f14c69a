using FDMStatusTypes;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;

namespace PrinterDriverFDM.Firmware
{
    public struct TargetInfo
    {
        public readonly string exe;
        public readonly string version;
        public readonly string updateAction;

        public TargetInfo(string e, string v, string a)
        {
            exe = e;
            version = v;
            updateAction = a;
        }
    }

    public class VersionMaintenanceTargets
    {
        public readonly TargetInfo OnMaintenanceTarget;
        public readonly TargetInfo OffMaintenanceTarget;

        public VersionMaintenanceTargets(TargetInfo on, TargetInfo off)
        {
            OnMaintenanceTarget = on;
            OffMaintenanceTarget = off;
        }

        public TargetInfo ChooseTarget(bool onMaintenance)
        {
            return onMaintenance ? OnMaintenanceTarget : OffMaintenanceTarget;
        }
    }

    /// <summary>
    /// Provides an interface to retrieve firmware update information from a version table file
    /// </summary>
    public sealed class FirmwareTable
    {
        /// <summary>
        /// Models on the server that we handle differently because they have the same gender.
        /// </summary>
        private static readonly PrinterTypes[] mc360mc400Exception = { PrinterTypes.mc360, PrinterTypes.mc360l, PrinterTypes.vt2s, PrinterTypes.vt2l };

        /// <summary>
        /// Key gender names off of model type trivially by turning the value into a string.
        /// Eventually we should use real genders
        /// Special case zero command printers which all share a gender "SC"
        /// </summary>
        /// <param name="modelTypeValue"></param>
        /// <returns></returns>
        public static string GetModelTypeKey(PrinterTypes modelTypeValue)
        {
            if (mc360mc400Exception.Contains(modelTypeValue))
            {
                return "mc360mc400";
            }
            return $"{modelTypeValue}";
        }

        private readonly XmlDocument savedDoc;
        private readonly XmlNode realRoot;
        private static readonly string firstTwoDigits = @"^\d+\.\d+";

        private static readonly object readLock = new object();

        public static string GetMajorMinorVersion(string firmwareVersion)
        {
            if (firmwareVersion == null)
            {
                return string.Empty;
            }
            return Regex.Match(firmwareVersion, firstTwoDigits).Groups[0].Value;
        }

        public static FirmwareTable FromStream(Stream input)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(input);
            return new FirmwareTable(doc);
        }

        public FirmwareTable(XmlDocument table)
        {
            savedDoc = table;
            realRoot = table.GetElementsByTagName("gender")[0];
        }

        public void ToStream(Stream output)
        {
            savedDoc.Save(output);
        }

        public VersionMaintenanceTargets GetMaintenanceTargets(PrinterFDM printer)
        {
            lock (readLock)
            {
                return FillInTargets(printer);
            }
        }

        private VersionMaintenanceTargets FillInTargets(PrinterFDM printer)
        {
            if (!printer.ModelType.HasValue || printer.ModelType.Value == PrinterTypes.PT_ZCORP || printer.ModelType.Value == PrinterTypes.PT_ABS2000R12)
            {
                return null;
            }
            var modelType = GetModelTypeKey(printer.ModelType.Value);
            var genderNode = LookupGender(modelType);
            if (genderNode == null)
            {
                return null;
            }

            var majorMinorVersion = "v" + GetMajorMinorVersion(printer.FirmwareVersion);
            var versionNode = genderNode.SelectSingleNode(majorMinorVersion);
            if(versionNode == null)
            {
                return null;
            }

            var on = FillInTargetInfo(versionNode, "onMaintenanceTarget");
            var off = FillInTargetInfo(versionNode, "offMaintenanceTarget");

            return new VersionMaintenanceTargets(on, off);
        }

        /// <summary>
        /// Nodes are indexed in the XML as a string with the name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private XmlNode LookupGender(string name)
        {
            var genderWrapper = realRoot.SelectSingleNode(name);
            if (genderWrapper == null)
            {
                return null;
            }
            return genderWrapper.SelectSingleNode("version");
        }

        private TargetInfo FillInTargetInfo(XmlNode topNode, string subNode)
        {
            var realNode = topNode.SelectSingleNode(subNode);
            if (realNode == null)
            {
                return new TargetInfo(null, null, null);
            }
            else
            {
                var attributes = realNode.Attributes;
                var actionName = attributes["action"];
                return new TargetInfo(attributes["exe"].Value, attributes["version"].Value, actionName == null ? null : actionName.Value);
            }
        }
    }

    /// <summary>
    /// Abstracts away the ancillary data for firmware network requests.
    /// </summary>
    public sealed class FirmwareRequestHelper
    {
        private readonly HttpClient httpClient;
        private readonly NetworkCredential ftpCredentials;

        public FirmwareRequestHelper(NetworkCredential credentials)
        {
            httpClient = new HttpClient
            {
                Timeout = REQUEST_TIMEOUT
            };
            ftpCredentials = credentials;
        }

        ~FirmwareRequestHelper()
        {
            httpClient.Dispose();
        }

        /// <summary>
        /// Asks the update server whether or not we should be performing upgrades on this printer.
        /// </summary>
        /// <param name="printer"></param>
        /// <returns>Whether or not to skip updates</returns>
        public async Task<bool> CheckMaintenance(PrinterFDM printer)
        {
            if (!printer.ModelType.HasValue || printer.ModelType.Value == PrinterTypes.PT_ZCORP || printer.ModelType.Value == PrinterTypes.PT_ABS2000R12)
            {
                return false;
            }
            var gender = PrinterGender.FromPrinterType(printer.ModelType.Value);
            var genderText = gender != null ? gender.GenderShortString : printer.ModelType.Value.ToString();
            var values = new Dictionary<string, string>
            {
                { "CurrentVersion", printer.FirmwareVersion },
                { "SerialNumber", printer.SerialNumber },
                { "SystemType", genderText }
            };

            var task = httpClient.PostAsync(MAINTENANCE_CHECK_URL, new FormUrlEncodedContent(values));
            var result = await task;
            result.EnsureSuccessStatusCode();
            return string.Equals(await result.Content.ReadAsStringAsync(), "OK", StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Asks the update server whether or not this particular serial number should be blocked from updates.
        /// </summary>
        /// <param name="printer"></param>
        /// <returns>Whether or not to skip updates</returns>
        public async Task<bool> AuthenticateBySerialNumber(PrinterFDM printer)
        {
            if (!printer.ModelType.HasValue || printer.ModelType.Value == PrinterTypes.PT_ZCORP || printer.ModelType.Value == PrinterTypes.PT_ABS2000R12)
            {
                return false;
            }
            if (string.IsNullOrEmpty(printer.SerialNumber))
            {
                return false;
            }

            var values = new Dictionary<string, string>
            {
                {"SNum", printer.SerialNumber},
                {"Cust", "Hidden"},
                {"YourName", "Hidden"},
                {"YourEMail", "none@nowhere.example"},
                {"YourTele", "222-555-1234"},
                {"ProductName", "ZalneVik Print"},
                {"TargetVersion", "0.0"}
            };

            var result = await httpClient.PostAsync(BLOCK_UPDATE_URL, new FormUrlEncodedContent(values));
            result.EnsureSuccessStatusCode();
            return string.Equals(await result.Content.ReadAsStringAsync(), "OK", StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Asks the update server to send the VersionTable.xml
        /// </summary>
        /// <returns>A new live version table</returns>
        public async Task<XmlDocument> GetVersionTable()
        {
            var res = await httpClient.GetAsync(SERVER_VERSION_TABLE_URL);
            res.EnsureSuccessStatusCode();
            using (var content = await res.Content.ReadAsStreamAsync())
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(content);
                return doc;
            }
        }

        /// <summary>
        /// Asks the update server to send us some firmware
        /// </summary>
        /// <param name="remoteFilename">Firmware file that the version table file told you about</param>
        /// <param name="localFilename">Desired file to write the firmware into</param>
        public async Task DownloadFirmwareFile(string remoteFilename, string localFilename)
        {
            if (remoteFilename == null)
            {
                throw new ArgumentNullException("Remote filename is null");
            }
            if (localFilename == null)
            {
                throw new ArgumentNullException("Local download filename is null");
            }
            if (File.Exists(localFilename))
            {
                File.Delete(localFilename);
            }

            // Must not have a trailing slash because we can, and it lets us refer to other files in other places on that ftp
            var fromUri = new Uri(FTP_DIRECTORY + remoteFilename);

            using (var client = new WebClient {Credentials = ftpCredentials})
            {
                await client.DownloadFileTaskAsync(fromUri, localFilename);
            }
        }

        private static readonly string MAINTENANCE_CHECK_URL = "http://updates.vendor.example/AuthentSLX-QuickMaintenanceCheck.asp";
        private static readonly string SERVER_VERSION_TABLE_URL = "http://updates.vendor.example/ControllerSoftwareUpdates/VersionTable.xml";
        private static readonly string FTP_DIRECTORY = "ftp://updates.vendor.example/ControllerSoftwareUpdates";
        private static readonly string BLOCK_UPDATE_URL = "http://updates.vendor.example/AuthentSLX-AllVendorSoftware.asp";

        private static readonly TimeSpan REQUEST_TIMEOUT = TimeSpan.FromSeconds(60);
    }

    internal sealed class LockedTableInfo
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // How often we go off to the server to get the latest table
        private readonly TimeSpan tableRefreshPeriod;
        // Object's memory lock
        private readonly object memLock = new object();
        // The latest table
        private FirmwareTable latestTable;
        // And when we got the latest table
        private DateTime utcTimestamp;

        // "Running" task
        private Task<FirmwareTable> fetchTask;

        // Map model type name to targets.
        // Version table in server is written in a fashion where each instance of a new model type inherits
        // everything from the last model type, including its firmware update info and every
        // other model type its related to.  For this reason we can save time
        // by touching the XML less, and storing all firmware update info in a concurrent dictionary.
        private readonly ConcurrentDictionary<string, VersionMaintenanceTargets> targetsCache = new ConcurrentDictionary<string, VersionMaintenanceTargets>();

        public LockedTableInfo(TimeSpan refreshPeriod)
        {
            tableRefreshPeriod = refreshPeriod;
        }

        /// <summary>
        /// Use this instead of the underlying FirmwareTable.
        /// </summary>
        /// <param name="printer">material print</param>
        public VersionMaintenanceTargets LookupAndCache(PrinterFDM printer, string key)
        {
            lock (memLock)
            {
                if (latestTable == null)
                {
                    return null;
                }
                var result = latestTable.GetMaintenanceTargets(printer);
                // There is potential race with Task continuation, but not too rare if we just requested a newer firmware table
                // Suboptimal caching in this scenario, but not erroneous.
                targetsCache.TryAdd(key, result);
                return result;
            }
        }

        public bool TryGetCached(string key, out VersionMaintenanceTargets targets)
        {
            return targetsCache.TryGetValue(key, out targets);
        }

        public bool ReadTableFromStorage(IFileStorage store)
        {
            try
            {
                if (store.FileExists())
                {
                    FirmwareTable newTable = null;
                    using (var inFile = store.OpenFile())
                    {
                        newTable = FirmwareTable.FromStream(inFile);
                    }

                    lock (memLock)
                    {
                        latestTable = newTable;
                        utcTimestamp = store.GetLastWriteTimeUtc();
                        return latestTable != null;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return false;
        }

        public bool NeedsUpdate()
        {
            lock (memLock)
            {
                // Now that everything in the application is usually initialized from a local copy, an expired copy is no longer
                // That bad. The printers are queried long before the this file is refreshed.
                if (latestTable == null)
                {
                    return true;
                }
                var now = DateTime.UtcNow;
                var expiry = now.Subtract(utcTimestamp);
                return expiry.CompareTo(tableRefreshPeriod) > 0;
            }
        }

        /// <summary>
        /// Starts a refresh request,
        /// when that is finished, update the reference to the
        /// current requested table.
        /// </summary>
        public Task<FirmwareTable> Refresh(Func<Task<FirmwareTable>> fetchCallback)
        {
            lock (memLock)
            {
                // Another thread has the same race condition. Just wait for them.
                if (fetchTask != null)
                {
                    return fetchTask;
                }
                // We think we don't need to update. We correctly see this because an update just happened.
                if (!NeedsUpdate())
                {
                    return null;
                }

                fetchTask = fetchCallback()
                            .ContinueWith(tableTask =>
                            {
                                try
                                {
                                    if (tableTask.Status == TaskStatus.RanToCompletion && tableTask.Result != null)
                                    {
                                        var newtimestamp = DateTime.UtcNow;
                                        Logger.Info("Updated firmware table successfully, latest timestamp=" + newtimestamp);
                                        lock (memLock)
                                        {
                                            latestTable = tableTask.Result;
                                            utcTimestamp = newtimestamp;
                                            targetsCache.Clear();
                                            return latestTable;
                                        }
                                    }
                                    return null;
                                }
                                finally
                                {
                                    lock (memLock)
                                    {
                                        fetchTask = null;
                                    }
                                }
                            });
                return fetchTask;
            }
        }
    }
}
