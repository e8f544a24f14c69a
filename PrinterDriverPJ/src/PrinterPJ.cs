/*
 * Adapts a printer reached through an IJobManagerClient to the generic printer interface. It
 * caches a PrinterStatus and a PrinterQueuePJ, refreshes them on demand, and forwards queue, job,
 * upload and license commands to the client. Most public operations run the client call on a
 * Task.Run worker and then call RefreshCache, so the queue they return shows the printer after the
 * command. The installed job manager version, read by UpdateJobManagerInstalledVersion, chooses
 * between legacy call sequences and unified calls that fetch status, queue and properties in fewer
 * requests. Timeouts and unreachable endpoints go to HandleOfflinePrinter, which marks the printer
 * disconnected and raises PrinterOffline; Ping reinitializes the printer and raises
 * PrinterBackOnline once it answers again.
 */
using NLog;
using PrinterDriverPJ.Interfaces;
using PrinterService;
using PrinterService.Exceptions;
using PrinterService.Facade;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using PrinterService.Protobuf;
using PrintJob = PrinterService.PrintJob;
using PrinterStatus = PrinterService.PrinterStatus;
using MaterialColor = PrinterService.MaterialColor;
using MaterialDetails = PrinterService.MaterialDetails;
using LicenseInfoClass = PrinterServiceProxy.SvcPrinter.LicenseInfoClass;
using eTankType = PrinterServiceProxy.SvcPrinter.eTankType;
using PrinterFileSanitizer = PrinterDriverPJ.PrinterFileSanitizer;

namespace PrinterDriverPJ
{
	/// <summary>
	/// Holds one cached view of a single printer. _currentStatus and _currentQueue are replaced by
	/// new objects on each full refresh, so a caller holding a queue returned earlier keeps the
	/// older snapshot.
	/// </summary>
	public class PrinterPJ : Interfaces.IPrinterPJ
	{
		private readonly PjLogger _logger;

		/// <summary>
		/// Keys into PrinterProperties. UpdateJobManagerInstalledVersion and
		/// SetPrinterLicenseInfoAndApiVersion test whether some of these keys are present, and
		/// rewrite a value whose key is missing even when the value has not changed.
		/// </summary>
		private const string JM_API_VERSION_KEY = "jmApiVersion";
		private const string JM_INSTALLED_VERSION_KEY = "jmInstalledVersion";
		private const string IS_COMPATIBLE_KEY = "isCompatible";
		private const string PRINTER_TYPE_ID_KEY = "printerTypeId";
		private const string ENABLE_MODES_KEY = "enableModes";
		private const string AVAILABLE_RESIN_IDS_KEY = "availableResinIds";
		private const string AVAILABLE_SUPPORT_IDS_KEY = "availableSupportIds";
		private const string EMBEDDED_IP_ADDRESS_KEY = "embeddedIpAddress";
		/// <summary>
		/// The old key holds the JSON-serialized custom tables and the newer key holds the zipped
		/// JSON string from the client. The legacy property builder writes both keys, while
		/// UpdatePrinterProperties writes only the newer one.
		/// </summary>
		private const string PRINTER_CUSTOM_VALUES_KEY_OLD = "printerCustomValues";
		private const string PRINTER_CUSTOM_VALUES_KEY = "printerCustomValuesZipJSON";
		private const string KEEP_ALIVE_KEY = "keepAlive";
		private const string MACHINE_DATA_KEY = "machineData";
		private const string CALIBRATION_DATA_KEY = "calibrationData";
		private const string PLATTER_DIMENSIONS_KEY = "platterSize";
		private const string PRINTER_HASP_SERIAL_KEY = "printerHaspSerial";

		/// <summary>
		/// Subfolders inside the archive from GetPrinterFilesZipped. GetSanitizedPrinterFiles
		/// appends them straight onto the extraction folder path, which is why they start with a
		/// slash.
		/// </summary>
		private const string PRINTER_EMBEDDED_ZIPPED_FILES_LOGS_FOLDER = "/embedded_logs";
		private const string PRINTER_EMBEDDED_ZIPPED_FILES_CONFIGS_FOLDER = "/embedded_configs";


		/// <summary>
		/// The first two are suffixes added to a fresh Guid under the temp path to name the output
		/// folders for sanitized files. OTHER_EMBEDDED_FILES_FOLDER is another subfolder of the
		/// extracted archive. EMBEDDED_KEYWORD is the substring that keeps already handled paths
		/// out of the final catch-all pass.
		/// </summary>
		private const string PRINTER_SANITIZE_EMBEDDED_FILES_FOLDER = "_sanitized_embedded_files";
		private const string PRINTER_SANITIZE_OTHER_FILES_FOLDER = "_sanitized_other_files";
		private const string OTHER_EMBEDDED_FILES_FOLDER = "other_embedded_files";
		private const string EMBEDDED_KEYWORD = "embedded";

		// Fallback helper for introducing JobManager hopper history support
		private static readonly Version RemappedPjHistory = new Version(31, 10);
		/// <summary>
		/// Thresholds compared with JobManagerInstalledVersion component by component. The two
		/// unified thresholds choose the call paths in RefreshCache and InitializePrinter, and
		/// JobManagerSupportSendingCycloneVersion gates one upload in SendFirmwareFile.
		/// </summary>
		private static readonly Version UnifiedPjStatusAndQueue = new Version(31, 22, 8, 8623);
		private static readonly Version UnifiedPjPrinterProperties = new Version(31, 26, 35, 10184);
		private static readonly Version JobManagerSupportSendingCycloneVersion = new Version(31, 25, 0, 0);
		/// <summary>
		/// Guards only the assignment and lazy creation of _jobManagerClient. No other state is
		/// locked, so concurrent refreshes can overwrite _currentStatus and _currentQueue without
		/// coordination.
		/// </summary>
		private readonly object _rootSync = new object();
		private const string EMBEDDED_CONFIG_BACKUP_BASE_FOLDER = "MachineConfigBackups";

		public const string DisplayUnit = "g";
		/// <summary>
		/// Passed to both status-and-queue builders as the number of archived jobs to fetch along
		/// with the queue.
		/// </summary>
		private const int MAX_ARCHIVED_JOBS_TO_RETRIEVE = 20;

		
		/// <summary>
		/// Used for the existence and signature checks before uploads. The client constructor
		/// assigns it after InitializePrinter, which works because initialization never reads it.
		/// </summary>
		private readonly IFileSystemHelper _fileSystemHelper;

		/// <summary>
		/// Rebuilt only by the status-and-queue builders. It stays null until the first full build
		/// succeeds, so JobQueue returns null for a printer created from PrinterData until then.
		/// </summary>
		private PrinterQueuePJ _currentQueue;
		/// <summary>
		/// Last status snapshot. Quick refreshes, disconnected states and HandleOfflinePrinter all
		/// read it to carry over materials, warnings or the current job.
		/// </summary>
		private PrinterService.PrinterStatus _currentStatus;


		#region IPrinter

		public string IpAddress { get; private set; }
        public string Name { get; private set; }
		public string Vendor { get; private set; }
		public string Model { get; private set; }
        public string FirmwareVersion { get; private set; }
		/// <summary>
		/// Mirrors JobManagerApiVersion, which SetPrinterLicenseInfoAndApiVersion sets from the
		/// license info.
		/// </summary>
		public string ApiVersion => JobManagerApiVersion;

		private const string JOB_MANAGER_BACKOFFICE_KEY = "polyjet_job_manager_installer";
        /// <summary>
        /// SendFirmwareFile compares the backOfficeKey argument against these keys to decide how an
        /// uploaded installer is handled.
        /// </summary>
        public static string JobManagerBackOfficeKey => JOB_MANAGER_BACKOFFICE_KEY;

		private const string CYCLONE_BACKOFFICE_KEY = "polyjet_cyclone_installer";
		public static string CycloneBackOfficeKey => CYCLONE_BACKOFFICE_KEY;

		private const string PRINTER_SOFTWARE_AUTOMATIC_TRANSFER_BACKOFFICE_KEY = "polyjet_printer_software_installer";

		public string Version { get; private set; }
		public uint MaterialPrecision { get; private set; }
		public string Technology { get; private set; } = "PolyJet";
		public bool Authenticated { get; private set; }
        public bool Connected { get; private set; }
		public bool ConnectedLocally { get; private set; }
		public bool Reachable { get; private set; }
		public DateTime LastSeenOnline { get; private set; }
		public string SerialNumber { get; private set; }
		public string HaspSerialNumber { get; private set; }
		public Version JobManagerInstalledVersion { get; private set; }
		public string JobManagerApiVersion { get; private set; }
		public bool IsCompatible { get; private set; }
		public Dictionary<string, string> CustomDisplayableProperties { get; set; }
		public ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }
		public int EnableModes { get; private set; }
		public PrinterServiceProxy.SvcPrinter.LicenseInfoClass LicenseInfo { get; set; }
		public PropertyCollection PrinterProperties { get; private set; }

	    private IJobManagerClient _jobManagerClient;

	    /// <summary>
	    /// Double-checked lazy creation. If no client was injected, or it was set to null, the
	    /// first read builds a JobManagerClient for the current IpAddress. The second null test
	    /// inside the lock keeps two threads from each creating a client.
	    /// </summary>
	    private IJobManagerClient JobManagerClient
	    {
	        get
	        {
	            if (_jobManagerClient == null)
	            {
	                lock (_rootSync)
	                {
	                    if (_jobManagerClient == null)
	                    {
	                        _jobManagerClient = new JobManagerClient(IpAddress);
	                    }
	                }
	            }

	            return _jobManagerClient;
	        }
	        set
	        {
	            lock (_rootSync)
	            {
	                _jobManagerClient = value;
	            }
	        }
	    }

	    #endregion

	    #region IPrinterRemote

	    public string UniqueId { get; private set; }

	    /// <summary>
	    /// Both events start with an empty handler, so raising them works even with no subscribers.
	    /// </summary>
	    public event PrinterOfflineHandler PrinterOffline = (e => { });
	    public event PrinterBackOnlineHandler PrinterBackOnline = (e => { });
	    
	    #endregion

	    private readonly PrinterService.Facade.IClock _clock;

	    /// <summary>
	    /// Each shorter constructor fills in a default dependency and delegates onward to the
	    /// four-argument constructor, which contacts the printer.
	    /// </summary>
	    public PrinterPJ(string ipAddress) : this(new JobManagerClient(ipAddress))
	    {}

	    public PrinterPJ(IJobManagerClient jobManagerClient) : this(jobManagerClient, new PrinterService.Facade.Clock())
	    {}

	    public PrinterPJ(IJobManagerClient jobManagerClient, PrinterService.Facade.IClock clock) : this(jobManagerClient, clock, new FileSystemHelper())
		{
        }

	    /// <summary>
	    /// The logger, clock and client are assigned before InitializePrinter because
	    /// initialization logs, stamps LastSeenOnline and calls the client. An exception from
	    /// initialization propagates out of the constructor.
	    /// </summary>
	    public PrinterPJ(IJobManagerClient jobManagerClient, PrinterService.Facade.IClock clock, IFileSystemHelper fileSystemHelper) 
	    {
		    _logger = new PjLogger(LogManager.GetCurrentClassLogger(), jobManagerClient.GetIpAddress());
		    _clock = clock;

		    JobManagerClient = jobManagerClient;

		    InitializePrinter();
		    _fileSystemHelper = fileSystemHelper;
        }

	    /// <summary>
	    /// Builds an offline placeholder from stored data without contacting the printer. The
	    /// status reads Disconnected, FirmwareVersion is empty, and Capabilities and
	    /// JobManagerInstalledVersion stay null. The client is created lazily from IpAddress on
	    /// first use, and because Connected is false, Ping runs the full initialization once the
	    /// printer answers.
	    /// </summary>
	    public PrinterPJ(PrinterData printerData)
	    {
		    _logger = new PjLogger(LogManager.GetCurrentClassLogger(), printerData.IpAddress);
		    Name = printerData.Name;
		    Model = printerData.Model ?? "";
		    _clock = new PrinterService.Facade.Clock();
		    _fileSystemHelper = new FileSystemHelper();
		    IpAddress = printerData.IpAddress;
		    Authenticated = printerData.Authenticated;
		    UniqueId = printerData.UniqueId;
		    LastSeenOnline = printerData.LastSeenOnline;
		    Vendor = printerData.Vendor ?? "PolyJet";
		    FirmwareVersion = "";
		    Connected = false;
		    _currentStatus = new PrinterStatus
		    {
			    State = "Disconnected",
			    GenericState = GenericPrinterState.Offline,
			    CurrentPrintJob = null
		    };
		    PrinterProperties = new PropertyCollection();
		    CustomDisplayableProperties = new Dictionary<string, string>();
	    }

	    /// <summary>
	    /// Returns a fresh read-only map of twelve capabilities, each set to true. Capabilities not
	    /// listed are absent from the map rather than set to false.
	    /// </summary>
	    private static ReadOnlyDictionary<PrinterCapability, bool> PrinterCapabilities()
	    {
		    var capabilities = new Dictionary<PrinterCapability, bool>()
		    {
			    {
				    PrinterCapability.SupportsGetContainerStatus,
				    true
			    },
			    {
				    PrinterCapability.CanProvideQueuedJobs,
				    true
			    },
			    {
				    PrinterCapability.SupportsGetFile,
				    true
			    },
			    {
				    PrinterCapability.SupportsGetMaterialState,
				    true
			    },
			    {
				    PrinterCapability.CanProvideHistory,
				    true
			    },
			    {
				    PrinterCapability.Status,
				    true
			    },
			    {
				    PrinterCapability.SupportsGetPrinterWarnings,
				    true
			    },
			    {
				    PrinterCapability.CanPause,
				    true
			    },
			    {
				    PrinterCapability.CanResume,
				    true
			    },
			    {
				    PrinterCapability.CanReorderQueuedJobs,
				    true
			    },
			    {
				    PrinterCapability.FileUploading,
				    true
			    },
			    {
				    PrinterCapability.SubmitPrint,
				    true
			    }
		    };

		    return new ReadOnlyDictionary<PrinterCapability, bool>(capabilities);
	    }

	    // Base Printer interface

	    public PrinterService.IPrinterQueue JobQueue()
	    {
		    // Can be null before the first successful status-and-queue build.
		    return _currentQueue;
	    }

	    public PrinterService.PrinterStatus Status()
	    {
		    // Returns the cached snapshot without contacting the printer. RefreshCache or
		    // QuickRefreshCache updates it.
		    return _currentStatus;
	    }


	    public object SerializeData()
	    {
		    // Nothing is persisted: serializing yields null and deserializing ignores its input.
		    return null;
	    }
	    public void DeserializeData(object data)
	    {
	    }

		[Obsolete("This function is obsolete, As of JM Version >= 31.26.35.10184", false)]
		private void BuildPrinterProperties(PrinterServiceProxy.SvcPrinter.EmbeddedParameters embeddedParams)
	    {
            // Legacy property builder used by InitializePrinterData. License info is refreshed
            // first because the resin and support id lists below are read from LicenseInfo. A
            // failure in that refresh propagates. Failures inside the property block are logged
            // and swallowed, so initialization continues with whatever keys were already written.
            _logger.Info("Going to RefreshPrinterProperties for {0}", IpAddress);
            RefreshPrinterLicenseInfoAndApiVersion();
            _logger.Info("Finish to RefreshPrinterProperties for {0}", IpAddress);

            IsCompatible = true;
            try
            {
                PrinterProperties[IS_COMPATIBLE_KEY] = IsCompatible;
			    PrinterProperties[PRINTER_TYPE_ID_KEY] = JobManagerClient.GetPrinterTypeId();
			    string embeddedIp = JobManagerClient.GetEmbeddedIpAddress(embeddedParams);
			    var printerCustomTables = JobManagerClient.GetPrinterCustomValues(out string printerCustomTableZipJson);
			    PrinterProperties[AVAILABLE_RESIN_IDS_KEY] = ToJson(LicenseInfo.AvailableResins.Select(y => y.Id).ToList());
			    PrinterProperties[AVAILABLE_SUPPORT_IDS_KEY] = ToJson(LicenseInfo.AvailableSupports.Select(y => y.Id).ToList());
			    PrinterProperties[EMBEDDED_IP_ADDRESS_KEY] = embeddedIp;
			    PrinterProperties[PRINTER_CUSTOM_VALUES_KEY_OLD] = ToJson(printerCustomTables);
			    PrinterProperties["printerCustomValuesZipJSON"] = printerCustomTableZipJson ?? string.Empty;

			    // Stores the result of KeepPrinterAlive; the unified initializer stores true
			    // without making this call.
			    PrinterProperties[KEEP_ALIVE_KEY] = JobManagerClient.KeepPrinterAlive();
			    PrinterProperties[MACHINE_DATA_KEY] = ToJson(JobManagerClient.GetMachineOnlineData(UniqueId, ApiVersion, JobManagerInstalledVersion.ToString()));
			    PrinterProperties[CALIBRATION_DATA_KEY] = ToJson(JobManagerClient.GetEmbeddedDeadzoneParams(embeddedParams));
			    PrinterProperties[PLATTER_DIMENSIONS_KEY] = ToJson(JobManagerClient.GetEmbeddedPlatterSize(embeddedParams));

			    CustomDisplayableProperties[EMBEDDED_IP_ADDRESS_KEY] = embeddedIp;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to build BuildPrinterProperties");
            }
	    }

		public async Task<IPrinterQueue> DeleteQueuedJob(string jobId)
	    {
		    return await Task.Run(() =>
		    {
			    _logger.Debug("Deleting queued job on PJ printer {0} with job id: {1}", Name, jobId);

			    // The cache is refreshed first so the id is checked against the printer's current
			    // queue. A job is accepted if it is among all queued jobs or is the current job;
			    // otherwise InvalidOperationException is thrown before any delete is sent. After
			    // the delete the cache is refreshed again and the new queue is returned.
			    RefreshCache();

			    var jobs = _currentQueue.GetAllJobs().Where(job => jobId == job.JobId);

			    if (jobs == null || !jobs.Any())
			    {
				    if (_currentQueue.GetCurrentJob().JobId != jobId)
				    {
					    throw new InvalidOperationException("jobId " + jobId + " not found in the queue for PJ printer " + Name);
				    }
			    }

			    JobManagerClient.JobDelete(jobId);
			    RefreshCache();

			    _logger.Debug("Job {0} deleted on PJ printer {1}", jobId, Name);
			    return (IPrinterQueue) _currentQueue;
            });
		}

	    public async Task<PrinterService.IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken, int maxJobCount, string watermark)
		{
			return await Task.Run(() =>
			{
				// The version, firmware and HASP serial go into every history result, including
				// the empty one returned for older job managers.
				var embeddedData = new Dictionary<string, string>
				{
					{ "jobManagerVersion", JobManagerInstalledVersion?.ToString() },
					{ "embeddedVersion", FirmwareVersion },
					{ "embeddedHaspSerial", HaspSerialNumber }
				};  

				// Below RemappedPjHistory, or when the version is unknown, no history call is made
				// and an empty history holding only these values is returned.
				if (!JobManagerHasCorrectHistory())
				{
					return new PrinterHistoryPj(null, embeddedData);
				}

				// watermark is passed by reference so the client can advance it. The updated value
				// goes to ProcessJobManagerResponse for the next incremental request.
				var history = JobManagerClient.GetPrinterHistory(maxJobCount, ref watermark);
				return PrinterHistoryPj.ProcessJobManagerResponse(watermark, history, embeddedData);
            }, cancellationToken);
		}

		private bool JobManagerHasCorrectHistory()
		{
			if (JobManagerInstalledVersion == null)
			{
				return false;
			}

			return JobManagerInstalledVersion >= RemappedPjHistory;
		}

		public Task<string> GetCameraImage(CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string[]> GetCameraImages(CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetJobLog(CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetSupportFiles(CancellationToken cancellationToken)
		{
			// The token given to Task.Run only stops the work from starting; once the client call
			// runs it is not interrupted. The same holds for every Task.Run wrapper in this class.
			return Task.Run(() => JobManagerClient.GetSupportFiles(), cancellationToken);
		}

		public Task<string> GetConfig(string filePath, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public async Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermarkStr, CancellationToken cancellationToken)
		{
			// A null or empty watermark means timestamp 0. A non-numeric value makes ulong.Parse
			// throw here, before the try block, so that exception is not wrapped in
			// SanitizedLogException.
			ulong unixTimestamp = string.IsNullOrEmpty(watermarkStr) ? 0 : ulong.Parse(watermarkStr);

			var zippedPrinterFiles = "";
			// Unique temp folder for the extracted archive. The finally block deletes it, together
			// with the downloaded zip, whether sanitizing succeeds or fails.
			var printerFilesExtractedFolder = Path.GetTempPath() + Guid.NewGuid() + "_printerFiles";

			try
			{
				var printerFilesSanitizer = new PrinterFileSanitizer.PrinterFilesSanitizer();
				var sanitizedPrinterFiles = new List<SanitizedPrinterFile>();

				zippedPrinterFiles = await GetPrinterFilesZipped(cancellationToken, unixTimestamp);


				// A missing archive falls through to the generic exception below, which the catch
				// wraps in SanitizedLogException like every other failure inside the try.
				if (File.Exists(zippedPrinterFiles))
				{
					ZipFile.ExtractToDirectory(zippedPrinterFiles, printerFilesExtractedFolder);

					// One Guid names both output folders, so the embedded and other sanitized
					// files of one call land in sibling folders. The finally block does not remove
					// these output folders.
					var guid = Guid.NewGuid();
					var embeddedBackupFilesFolder = Path.GetTempPath() + guid + PRINTER_SANITIZE_EMBEDDED_FILES_FOLDER;
					var otherBackupFilesFolder = Path.GetTempPath() + guid + PRINTER_SANITIZE_OTHER_FILES_FOLDER;


					var embeddedLogsFolder = new DirectoryInfo(printerFilesExtractedFolder + PRINTER_EMBEDDED_ZIPPED_FILES_LOGS_FOLDER);
					if (embeddedLogsFolder.Exists)
					{
						// Every file under the logs folder, nested ones included, is sanitized as
						// a log file using the watermark timestamp and the printer model. Outputs
						// are flattened by file name into one embedded_logs folder.
						foreach (var jobLog in embeddedLogsFolder.GetFiles("*", SearchOption.AllDirectories))
						{
							var targetCommonFilePath = embeddedBackupFilesFolder + "/embedded_logs/" + jobLog.Name;
							sanitizedPrinterFiles.Add(printerFilesSanitizer.SanitizeLogFile(jobLog.FullName, unixTimestamp, targetCommonFilePath, Model));
						}
					}


					var embededConfigFolder = new DirectoryInfo(printerFilesExtractedFolder + PRINTER_EMBEDDED_ZIPPED_FILES_CONFIGS_FOLDER);
					if (embededConfigFolder.Exists)
					{
						// Each zip in the configs folder is extracted into a folder named after
						// the zip inside the extraction folder. Only its top-level .cfg files are
						// sanitized, each into an output subfolder named after its zip.
						foreach (var zippedConfigFile in embededConfigFolder.GetFiles("*.zip"))
						{
							var targetFolder = printerFilesExtractedFolder + "/" + Path.GetFileNameWithoutExtension(zippedConfigFile.FullName);
							ZipFile.ExtractToDirectory(zippedConfigFile.FullName, targetFolder);

							foreach (var config in new DirectoryInfo(targetFolder).GetFiles("*.cfg"))
							{
								var targetCommonFilePath = embeddedBackupFilesFolder + "/embedded_configs/" + Path.GetFileNameWithoutExtension(zippedConfigFile.FullName) + "/" + config.Name;
								
								sanitizedPrinterFiles.Add(printerFilesSanitizer.SanitizeConfigFile(config.FullName, targetCommonFilePath));
							}
						}
					}


					var otherEmbeddedFilesFolder = new DirectoryInfo(Path.Combine(printerFilesExtractedFolder, OTHER_EMBEDDED_FILES_FOLDER));
					if (otherEmbeddedFilesFolder.Exists)
					{
						// Files in the other-embedded folder are sanitized as generic files but
						// written into the same embedded_logs output subfolder as the logs.
						foreach (var otherEmbeddedFile in otherEmbeddedFilesFolder.GetFiles("*.*", SearchOption.AllDirectories))
						{
							var targetCommonFilePath = embeddedBackupFilesFolder + "/embedded_logs/" + otherEmbeddedFile.Name;
							sanitizedPrinterFiles.Add(printerFilesSanitizer.SanitizeGenericFile(otherEmbeddedFile.FullName, targetCommonFilePath));
						}
					}


					var printerFilesDir = new DirectoryInfo(printerFilesExtractedFolder);
					if (printerFilesDir.Exists)
					{
						// Keep only the files whose path does not contain the keyword "embedded"
						var alternateFiles = printerFilesDir
							.GetFiles("*.*", SearchOption.AllDirectories)
							.Where(file => !file.FullName.Contains(EMBEDDED_KEYWORD))
							.ToArray();

						
						// The three embedded subfolders handled above all contain the keyword in
						// their names, so the filter leaves them out. Every remaining file is
						// sanitized as a generic file into the other-files folder, flattened by
						// name.
						foreach (var alternateFile in alternateFiles)
						{
							var targetCommonFilePath = otherBackupFilesFolder + "/" + alternateFile.Name;
							sanitizedPrinterFiles.Add(printerFilesSanitizer.SanitizeGenericFile(alternateFile.FullName, targetCommonFilePath));
						}
					}

					// The collection holds the sanitized results of all four passes.
					return new PrinterFileSanitizer.PjPrinterFileCollection(sanitizedPrinterFiles);
				}

				throw new Exception("Failed to get printer files");
			}
			catch (Exception ex)
			{
				throw new SanitizedLogException("Failed getting sanitized logs for printer {id:" + UniqueId + ", Ip: " + IpAddress + "}", ex);
			}
			finally
			{
				// Cleanup errors are logged, not thrown, so they neither hide the result nor
				// replace an exception already propagating.
				try
				{
					if (Directory.Exists(printerFilesExtractedFolder))
					{
						Directory.Delete(printerFilesExtractedFolder, true);
					}

					if (File.Exists(zippedPrinterFiles))
					{
						File.Delete(zippedPrinterFiles);
					}
				}
				catch (Exception e)
				{
					_logger.Error(e, "Failed to clean printer files");
				}
			}
		}

		private Task<string> GetPrinterFilesZipped(CancellationToken cancellationToken, ulong unixTimestamp)
		{
			// Returns the local zip path the client reports; callers test File.Exists on it before
			// extracting.
			return Task.Run(() => JobManagerClient.GetPrinterFilesZipped(unixTimestamp), cancellationToken);
		}

		private Task<string> GetEmbeddedBackupFilesZipped(CancellationToken cancellationToken, int numOfFiles, ulong unixTimestamp = 0)
		{
			// Passes numOfFiles and unixTimestamp, which defaults to 0, to the client and returns
			// the local zip path it reports.
			return Task.Run(() => JobManagerClient.GetEmbeddedBackupFilesZippedPath(numOfFiles, unixTimestamp), cancellationToken);
		}

		public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, string requestType, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public async Task<PrintJob> SubmitPrintJob(string filePath, string owner, string jobName,
            Dictionary<string, string> options, CancellationToken cancellationToken)
        {
            var submitPrintJob = await Task.Run(() =>
            {
                try
                {
                    _logger.Debug("Submitting print job to PJ printer: {0}, with IP: {1}, job name: {1}", Name, IpAddress,
                        jobName);

                    // The client reports success as a bool, with the new job id in result and a
                    // reason in message. On failure the message is logged and thrown inside a
                    // plain Exception.
                    if (!JobManagerClient.SubmitPrintJob(filePath, owner, jobName, options, out string result,
                        out string message))
                    {
                        var exception = new Exception($"Failed to Submit print job to PJ printer: {Name}, with IP: {IpAddress}, message: {message}");
                        _logger.Error(exception, message);
                        throw exception;
                    }

                    // Only the id, file, owner and submit time are known here; timing and progress
                    // start at zero until a refresh reports the job. JobId and GeneratedUniqueId
                    // both take the id returned by the client.
                    return new PrintJob()
                        {
                            ElapsedBuildTimeInMins = 0L,
                            EndTime = 0L,
                            EstimatedBuildTimeInMins = 0L,
                            Filename = filePath,
                            JobId = result,
                            Owner = owner,
                            Progress = 0.0,
                            StartTime = 0L,
                            SubmitTime = DateTimeUtil.CurrentUtcUnixTimestamp(),
                            GeneratedUniqueId = result
                        };
                }
                catch (TimeoutException ex)
                {
                    // On timeout the file size is read only for the log line, and a new
                    // TimeoutException wrapping the original is thrown.
                    var fileInfo = new FileInfo(filePath);
                    var fileSizeInMb = fileInfo.Length / 1024f;
                    var exception = new TimeoutException("PJ SubmitPrintJob Timeout", ex);
                    _logger.Error(exception, "Timeout submitting PG job to {0}, file size {1} Mb", Name,
                        fileSizeInMb/1000f);
                    throw exception;
                }
            }, cancellationToken);

            // Started without being awaited, so SubmitPrintJob returns as soon as the job is
            // accepted. The cache refresh and the embedded backup request follow in the
            // background, and failures in the refresh are only logged.
            Task.Run(() =>
            {
                try
                {
                    RefreshCache();
                    RequestEmbeddedParametersFiles(cancellationToken);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "Failed refreshing cache: {0}", e.Message);
                }
            });

            return submitPrintJob;
        }

		private async Task RequestEmbeddedParametersFiles(CancellationToken cancellationToken)
		{
			// Asks for up to MAX_BACKUP_EMBEDDED_FILES backup files. When the reported path does
			// not exist, only a warning is written.
			var embeddedBackup = await GetEmbeddedBackupFilesZipped(cancellationToken, MAX_BACKUP_EMBEDDED_FILES);
			if (!File.Exists(embeddedBackup))
			{
				_logger.Warn("Job Manager saved embedded backup from PJ printer {0} not found", embeddedBackup);
				return;
			}

			// Backups are kept per printer in a folder named Model_UniqueId under the user's local
			// path. The old folder is deleted first because ZipFile.ExtractToDirectory fails when
			// a target file already exists. If that delete fails, the error is logged and
			// extraction is still attempted; any extraction error is logged as well.
			string targetFolder = Path.Combine(AlveRia.Util.Util.GetUserLocalPath(string.Empty), EMBEDDED_CONFIG_BACKUP_BASE_FOLDER, Model + "_" + UniqueId);
			try
			{
				if (Directory.Exists(targetFolder))
				{
					try
					{
						Directory.Delete(targetFolder, true);
					}
					catch (Exception e)
					{
						_logger.Error(e, "Job Manager failed delete embedded path : {0}", targetFolder);
					}
				}

				ZipFile.ExtractToDirectory(embeddedBackup, targetFolder);
				_logger.Info("Job Manager saved embedded backup from PJ printer {0}, path : {1}", Name, targetFolder);
			}
			catch (Exception e)
			{
				_logger.Error(e, "Job Manager failed saving embedded backup from PJ printer {0}, path : {1}", Name, targetFolder);
			}
		}

		/// <summary>
		/// Tank name that BuildMaterialInfo skips when building the material view passed to
		/// MaterialRemainingCalculator.
		/// </summary>
		private const string WASTE_NAME = "Waste";
	    private const int MAX_BACKUP_EMBEDDED_FILES = 5;


		/// <summary>
		/// This function builds both a printer status and printer queue (all jobs).
		/// </summary>
		/// <param name="inLicenseInfo">The printer license info</param>
		/// <returns>Printer status</returns>
		private PrinterService.PrinterStatus BuildPrinterStatusAndQueueUnified(PrinterServiceProxy.SvcPrinter.LicenseInfoClass inLicenseInfo)
		{
			// One call returns status, errors, diagnostic errors, tanks and jobs together, so
			// status and queue describe the same moment.
			var statusAndQueueResult = JobManagerClient.GetPrinterStatusAndQueue(MAX_ARCHIVED_JOBS_TO_RETRIEVE);
			var lastPrinterStatus = statusAndQueueResult.printerStatus;
			var warnings = JobConverter.ConvertPrinterErrors(statusAndQueueResult.printerErrors);
			LogAndSendRaygunErrors(statusAndQueueResult.raygunErrors);

			var newStatus = new PrinterService.PrinterStatus()
			{
				State =  StateConverter.ConvertToString(lastPrinterStatus),
				GenericState = StateConverter.Convert(lastPrinterStatus),
				Warnings = warnings != null ? Warning.CreateWarnings(warnings) : null,
				SystemTime = 0,
				MaterialInfo = new MaterialInfo()
			};

			// When disconnected, the queue is left as it was and the new status keeps the previous
			// materials and current job, so a short disconnect does not blank them. Warnings still
			// come from the fresh response.
			if (lastPrinterStatus == PrinterServiceProxy.SvcPrinter.ePrinterStatus.Disconnected)
			{
				if (_currentStatus != null)
				{
					if (_currentStatus.MaterialInfo != null)
					{
						newStatus.MaterialInfo = _currentStatus.MaterialInfo;
					}

					newStatus.CurrentPrintJob = _currentStatus.CurrentPrintJob;
				}
				return newStatus;
			}

			var tanksStatus = statusAndQueueResult.resinTanks;
			// Two material views are built from the same tanks. The calculator's view skips the
			// tank named WASTE_NAME, while the status lists every tank that has a non-null name.
			var mapOfWaste = new MaterialRemainingCalculator(BuildMaterialInfo(tanksStatus, WASTE_NAME));
			newStatus.MaterialInfo = BuildMaterialInfo(tanksStatus);

			#region Queue info

			var jmQueueStatus = statusAndQueueResult.jobs;
			// The queue must be replaced before UpdateJobCapabilitiesAndGetJob, which reads the
			// current job from _currentQueue.
			_currentQueue = new PrinterQueuePJ(_clock, jmQueueStatus, tanksStatus, inLicenseInfo, mapOfWaste, newStatus);

			#endregion

			newStatus.CurrentPrintJob = UpdateJobCapabilitiesAndGetJob(lastPrinterStatus);

			return newStatus;
		}


	    private PrinterService.PrinterStatus BuildPrinterStatus()
	    {
		    // Lightweight status: one state query, with no queue or material fetch. With no
		    // earlier snapshot it returns only the state. Otherwise it carries over materials and
		    // warnings and takes the current job from the existing queue, with capabilities
		    // updated for the new state.
		    var printerStatus = JobManagerClient.GetPrinterStatus();
		    var status = new PrinterService.PrinterStatus()
		    {
			    State = StateConverter.ConvertToString(printerStatus),
			    GenericState = StateConverter.Convert(printerStatus),
			    SystemTime = 0,
			    MaterialInfo = new MaterialInfo()
		    };

		    if (_currentStatus == null)
		    {
			    return status;
		    }

		    if (_currentStatus.MaterialInfo != null)
		    {
			    status.MaterialInfo = _currentStatus.MaterialInfo;
		    }

		    status.Warnings = _currentStatus.Warnings;
		    status.CurrentPrintJob = UpdateJobCapabilitiesAndGetJob(printerStatus);
		    return status;
	    }

		/// <summary>
		/// This function builds both a printer status and printer queue (all jobs).
		/// NOTE THIS FUNCTION USES DEPRECATED FUNCTIONS THAT WERE REMOVED IN NEWER VERSIONS OF JM.
		/// </summary>
		/// <returns>Printer status</returns>
		[Obsolete("This function is obsolete, as of JM Version >= (31.22.8.8623). Use BuildPrinterStatusAndQueueUnified instead.", false)]
		private PrinterService.PrinterStatus BuildPrinterStatusAndQueue()
	    {
		    // Legacy sequence of separate client calls: state, errors, tanks, then a
		    // PrinterQueuePJ that queries the client for jobs itself.
		    var status = BuildPrinterStatus();

            
		    // Unlike BuildPrinterStatus, the warnings are replaced with the freshly fetched errors
		    // rather than carried over.
		    var errors = (List<string>)this.JobManagerClient.GetPrinterErrors();
            var warnings = PrinterService.Warning.CreateWarnings(errors);
		    status.Warnings = warnings;

		    // If we haven't initialized yet, there is no point in getting history or materials
		    if (status.State == PrinterServiceProxy.SvcPrinter.ePrinterStatus.Disconnected.ToString())
		    {
			    // Disconnected is detected by comparing the state string with the enum value's
			    // name. In that case no tanks or queue are fetched, and the previous queue stays.
			    return status;
		    }

		    var tanksStatus = JobManagerClient.GetResinTanksStatus().ToList();
		    var mapOfWaste = new MaterialRemainingCalculator(BuildMaterialInfo(tanksStatus, WASTE_NAME));
		    status.MaterialInfo = BuildMaterialInfo(tanksStatus);

		    _currentQueue = new PrinterQueuePJ(_clock, JobManagerClient, MAX_ARCHIVED_JOBS_TO_RETRIEVE, mapOfWaste, status);
		    status.CurrentPrintJob = _currentQueue.GetCurrentJob();

		    return status;
	    }

	    /// <summary>
	    /// Updates the printer job capabilities in the object and returns it.
	    /// </summary>
	    /// <param name="printerStatus">The printer status.</param>
	    private PrintJob UpdateJobCapabilitiesAndGetJob(PrinterServiceProxy.SvcPrinter.ePrinterStatus printerStatus)
	    {
		    // Null when no queue has been built or the queue has no current job. Capabilities are
		    // set for three groups of states. Idle allows resume and start. Connecting or
		    // initializing marks a forced stop with nothing allowed. Paused allows only resume.
		    // Any other state keeps the job's existing capabilities.
		    var currentPrintJob = _currentQueue?.GetCurrentJob();
		    if (currentPrintJob == null)
		    {
			    return null;
		    }

		    if (printerStatus == PrinterServiceProxy.SvcPrinter.ePrinterStatus.PRINTER_IDLE)
		    {
			    currentPrintJob.JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(new Dictionary<JobCapability, bool>{
				    { JobCapability.CanResume, true },
				    { JobCapability.JobCanBeStarted, true },
				    { JobCapability.JobIsRunning, true },
				    { JobCapability.JobIsAForceStopJob, false }
			    });
		    } else if (printerStatus == PrinterServiceProxy.SvcPrinter.ePrinterStatus.GettingConnectedToPrinter
		               || printerStatus == PrinterServiceProxy.SvcPrinter.ePrinterStatus.PRINTER_INITIALIZING)
		    {
			    currentPrintJob.JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(new Dictionary<JobCapability, bool>{
				    { JobCapability.CanResume, false },
				    { JobCapability.JobCanBeStarted, false },
				    { JobCapability.JobIsRunning, false },
				    { JobCapability.JobIsAForceStopJob, true }
			    });
		    }
		    else if (printerStatus == PrinterServiceProxy.SvcPrinter.ePrinterStatus.Paused)
		    {
			    currentPrintJob.JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(new Dictionary<JobCapability, bool>{
				    { JobCapability.CanResume, true },
				    { JobCapability.JobCanBeStarted, false },
				    { JobCapability.JobIsRunning, false },
				    { JobCapability.JobIsAForceStopJob, false }
			    });
		    }
		    return currentPrintJob;
	    }

	    private static MaterialInfo BuildMaterialInfo(IEnumerable<PrinterServiceProxy.SvcPrinter.ResinTank> resinTankStatus, string waste = null)
	    {
		    // With waste left null, the test resin.Name != waste keeps every tank whose name is
		    // not null. With WASTE_NAME it drops the tank with that exact, case-sensitive name.
		    var materialInfo = new MaterialInfo();
		    foreach (var resin in resinTankStatus)
		    {
			    if (resin.Name != waste)
			    {
				    materialInfo.LoadedMaterials.Add(ResinTankToLoadedMaterial(resin));
                }
		    }

		    return materialInfo;
	    }

	    public Task<PrinterService.PrinterStatus> SendFirmwareFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
	    {
		    var printerStatus = Task.Run(() =>
		    {
			    // The file must exist and pass the signature check before any key is examined. A
			    // key matching none of the three branches uploads nothing, and the cached status
			    // is returned unchanged.
			    if (!_fileSystemHelper.IsFileExists(filePath))
			    {
				    throw new FirmwareFileNotFoundException("Trying to upload firmware with invalid file path");
			    }

			    if (!_fileSystemHelper.IsFileSignedByBrisavia(filePath))
			    {
				    throw new Exception("Trying to upload unauthorized installer");
			    }

                if (backOfficeKey == PrinterPJ.JOB_MANAGER_BACKOFFICE_KEY)
                {
                    _logger.Info("Upgrade job manager on PJ printer {0}", Name);
                    // A job manager upgrade takes two steps: the upload returns a token, which is
                    // then passed to UpgradeJobManager.
                    var fileToken = JobManagerClient.UploadFileToJobManager(filePath, backOfficeKey);
                    _logger.Info("Job manager installer sent to PJ printer {0}, file token: {1}", Name, fileToken);

                    _logger.Info("Going to upgrade Job Manager version");
                    JobManagerClient.UpgradeJobManager(fileToken);

                    _logger.Info("Called upgrade JM function to printer {0}", Name);
                }

                else if (backOfficeKey == CYCLONE_BACKOFFICE_KEY)
                {
	                if (JobManagerInstalledVersion > JobManagerSupportSendingCycloneVersion)
	                {
						JobManagerClient.UploadFileToJobManager(filePath, backOfficeKey);
	                }
	                else
	                {
						throw new Exception("Cannot send cyclone version, The current Job Manager does not support this operation!");
	                }
                }
                else if (backOfficeKey == PRINTER_SOFTWARE_AUTOMATIC_TRANSFER_BACKOFFICE_KEY)
                {
					// This bundle is only uploaded; no upgrade call follows, and only the returned
					// token is logged.
					var fileToken = JobManagerClient.UploadFileToJobManager(filePath, backOfficeKey);
	                _logger.Info("Job Manager bundle installer sent to PJ printer {0}, file token: {1}", Name, fileToken);
				}

                return _currentStatus;

            }, cancellationToken);

	        return printerStatus;
        }

		public Task<bool> Authenticate(CancellationToken cancellationToken)
	    {
		    // Always reports success without contacting the printer.
		    return Task.FromResult(true);
	    }

	    public async Task<PrinterService.IPrinterQueue> ReorderPrinterQueue(string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken)
	    {
		    return await Task.Run(() =>
		    {
			    _logger.Debug("Reorder queue on PJ printer: {0}", Name);

			    // Validation runs before the refresh and reads the queue size straight from the
			    // client. The refreshed cached queue then confirms that the job at oldPosition is
			    // the one named, so a wrong position is rejected before any move.
			    ValidatePositions(oldPosition, newPosition);

			    RefreshCache();
			    var jobToMove = _currentQueue.GetJobs().ElementAt(oldPosition).JobId;
			    if (!jobToMove.Equals(jobId))
			    {
				    throw new InvalidQueueReorderException($"Invalid old position ({oldPosition}) specified for job id {jobId} in ReorderQueue() Operation");
			    }

			    // The client moves a job one slot per call, so the distance becomes a call count.
			    // Example: moving from 1 to 3 calls JobMoveDown twice, and moving from 3 to 0
			    // calls JobMoveUp three times.
			    if (newPosition > oldPosition)
			    {
				    MoveJob(newPosition - oldPosition, () => JobManagerClient.JobMoveDown(jobId));
			    }
			    else
			    {
				    MoveJob(oldPosition - newPosition, () => JobManagerClient.JobMoveUp(jobId));
			    }

			    _logger.Debug("Successfully reordered queue on PJ printer: {0}", Name);

			    RefreshCache();
			    return (IPrinterQueue) _currentQueue;
			    
            }, cancellationToken);
	    }

	    private static void MoveJob(int positionsToMove, Action operation)
	    {
		    // Runs operation exactly positionsToMove times. A failing call ends the loop and
		    // leaves the job only partly moved.
		    for (var i = 0; i < positionsToMove; i++)
		    {
			    operation();
		    }
	    }
        
		/// <summary>
		/// Quick refresh of the printer status.
		/// </summary>
	    public void QuickRefreshCache()
	    {
		    // Refreshes only the status through BuildPrinterStatus, leaving queue, materials,
		    // license and properties as they were. Only timeouts and unreachable endpoints are
		    // handled, by marking the printer offline; other exceptions propagate after the timing
		    // is logged.
		    Stopwatch stopWatch = new Stopwatch();
		    try
		    {
                stopWatch.Start();
                _logger.Debug("Started to refresh status for PJ printer: {0}, Ip: {1}", Name, IpAddress);
			    _currentStatus = BuildPrinterStatus();
		    }
		    catch (TimeoutException e)
		    {
			    _logger.Warn(e, "Connection to PJ printer {0} timed out", Name);
				HandleOfflinePrinter();
		    }
		    catch (EndpointNotFoundException e)
		    {
			    _logger.Error(e, "Connection to PJ printer {0} has been severed", Name);
                HandleOfflinePrinter();
            }
		    finally
		    {
                stopWatch.Stop();
                string jmVersion = JobManagerInstalledVersion != null ? JobManagerInstalledVersion.ToString() : "<unknown>";
                _logger.Info("Finished refresh status for PJ printer: {0}, Ip: {1} version: {2} elapsed: {3}", Name, IpAddress, jmVersion, stopWatch.Elapsed);
		    }
        }

		/// <summary>
		/// Full refresh of the printer status, queue, license info and properties.
		/// </summary>
		public void RefreshCache()
	    {
		    // Full refresh in a fixed order. Status and queue are built first, using the version
		    // known from the previous refresh. A ConnectionInProgress state stops there, leaving
		    // version, license and properties as they were. Otherwise the installed version is
		    // read again and chooses the license path, and the printer properties are fetched
		    // last. Only timeouts and unreachable endpoints mark the printer offline; other
		    // exceptions propagate.
		    Stopwatch stopWatch = new Stopwatch();
		    try
		    {
                stopWatch.Start();
                _logger.Debug("Started to refresh cache for PJ printer: {0}, Ip: {1}", Name, IpAddress);

				_currentStatus = JobManagerInstalledVersion >= UnifiedPjStatusAndQueue ? BuildPrinterStatusAndQueueUnified(LicenseInfo) : BuildPrinterStatusAndQueue();

				// Can happen after "dump JM command" is done on tablet. 
				if (_currentStatus.GenericState == GenericPrinterState.ConnectionInProgress)
				{

					return;
				}

				UpdateJobManagerInstalledVersion();

			    if (JobManagerInstalledVersion >= UnifiedPjPrinterProperties)
			    {
				    RefreshPrinterLicenseInfoAndApiVersionUnified();
			    }
			    else
			    {
				    RefreshPrinterLicenseInfoAndApiVersion();
			    }

				// Properties are fetched and applied on every full refresh, whatever the version.
				PrinterServiceProxy.SvcPrinter.PrinetrPropertiesClass printerProperties = JobManagerClient.GetPrinetrProperties();
				UpdatePrinterProperties(printerProperties);
            }
		    catch (TimeoutException e)
		    {
			    _logger.Warn(e, "Connection to PJ printer {0} timed out", Name);
				HandleOfflinePrinter();
		    }
		    catch (EndpointNotFoundException e)
		    {
			    _logger.Error(e, "Connection to PJ printer {0} has been severed", Name);
                HandleOfflinePrinter();
            }
		    finally
		    {
                stopWatch.Stop();
                string jmVersion = JobManagerInstalledVersion != null ? JobManagerInstalledVersion.ToString() : "<unknown>";
                _logger.Info("Finished refresh cache for PJ printer: {0}, Ip: {1} version: {2} elapsed: {3}", Name, IpAddress, jmVersion, stopWatch.Elapsed);
		    }
	    }

		public async Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				// Pause, resume, reschedule, restart and clear each send one client command and
				// then run a full RefreshCache, so the returned queue shows the printer
				// afterwards. If that refresh times out, the printer is marked offline and the
				// previous queue is returned.
				_logger.Debug("Pausing job on PJ printer {0} with job ID: {1}", Name, jobId);
				JobManagerClient.PauseJob(jobId);
				RefreshCache();
				_logger.Debug("Job {0} paused on PJ printer {1}", jobId, Name);
				return (IPrinterQueue) _currentQueue;
			}, cancellationToken);
		}

		public async Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				_logger.Debug("Resume job on PJ printer {0} with job ID: {1}", Name, jobId);
				// sliceNumber is passed to the client unchanged.
				JobManagerClient.ResumeJob(jobId, sliceNumber);
				RefreshCache();
				_logger.Debug("Job {0} resumed on PJ printer {1}", jobId, Name);
				return (IPrinterQueue) _currentQueue;
			}, cancellationToken);
		}

		public async Task<IPrinterQueue> SetNewJobStartDelay(string jobId, int startDelayInSeconds, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				_logger.Debug("Reschedule job on PJ printer {0} with job ID: {1}", Name, jobId);
				// The delay is passed to the client in seconds, as given.
				JobManagerClient.SetNewJobStartDelay(jobId, startDelayInSeconds);
				RefreshCache();
				_logger.Debug("Job {0} rescheduled on PJ printer {1}", jobId, Name);
				return (IPrinterQueue) _currentQueue;
			}, cancellationToken);
		}

		public async Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				_logger.Debug("Restarting job on PJ printer {0} with job ID: {1}", Name, jobId);
				JobManagerClient.RestartJob(jobId, owner);
				RefreshCache();
				_logger.Debug("Job {0} restarted on PJ printer {1}", jobId, Name);
				return (IPrinterQueue) _currentQueue;
			}, cancellationToken);
		}

		public async Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				_logger.Debug("Clearing queue on PJ printer {0}", Name);
				JobManagerClient.ClearQueue();
				RefreshCache();
				_logger.Debug("Queue cleared on PJ printer {0}", Name);
				return (IPrinterQueue) _currentQueue;
			}, cancellationToken);
		}

		// Polling methods

		public async Task<bool> Ping(CancellationToken cancellationToken)
		{
			var reachable = false;
			try
			{
				// IsAliveAsync is awaited directly, without Task.Run, and is not given the token.
				// A false answer marks the printer offline. A true answer stamps LastSeenOnline
				// and, if the printer was disconnected, reruns InitializePrinter before raising
				// PrinterBackOnline.
				var isAlive = await JobManagerClient.IsAliveAsync();
				if (!isAlive)
				{
					HandleOfflinePrinter();
					return false;
				}

				_logger.Info("PJ printer reachable at: {0}", IpAddress);
				LastSeenOnline = _clock.UtcNow();
				reachable = true;
				if (!Connected && PrinterBackOnline != null)
				{
					// Probably came back online after connection lost, get the new relevant properties.
					try
					{
						// If reinitialization throws, Connected is forced back to false so the
						// next ping tries again. The rethrown exception reaches the general catch
						// below, which logs it, and Ping still returns true because the printer
						// did answer.
						InitializePrinter();
					}
					catch
					{
						Connected = false;
						throw;
					}
					PrinterBackOnline(this);
				}
			}
			catch (EndpointNotFoundException)
			{
				_logger.Info("PJ JobManager is not reachable at address: {0}", IpAddress);
				HandleOfflinePrinter();
				reachable = false;
			}
			catch (Exception e)
			{
				// Any other exception is logged and ignored. The returned value is whatever
				// reachable held when the exception was thrown.
				_logger.Error(e, "Ping printer got unexpected failure, the exception is ignored. Address: {0}", IpAddress);
			}
			return reachable;
		}


		public async Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
			{
				if (!_fileSystemHelper.IsFileExists(filePath))
				{
					throw new FirmwareFileNotFoundException("Trying to upload firmware with invalid file path");
				}

				// A null or empty token counts as a failed upload and raises an exception.
				var fileToken = JobManagerClient.UploadFileToJobManager(filePath, backOfficeKey);

				if (string.IsNullOrEmpty(fileToken))
				{
					throw new Exception("Cannot upload file!");
				}

				return true;
			}, cancellationToken);
		}

		public async Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken)
		{
			return await Task.Run(() =>
            {
                // Only one license name is recognised; any other name returns false without
                // contacting the printer.
                switch (licenseName)
                {
                    case "pj_research_package":
                    {
                        this.JobManagerClient.SetTimedLicense(licenseStatus);
                        return true;
                    }
                }
                return false;
            }, cancellationToken);
		}

		public Task<PrinterService.PrinterStatus> SendLicenseFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<PrinterService.PrinterStatus> SendSetupCode(string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<Tuple<bool, PrinterService.PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<Tuple<bool, PrinterService.PrinterStatus>> Pause(string userName, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<Tuple<bool, PrinterService.PrinterStatus>> SetStandByMode(string userName, StandByMode mode, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		private void InitializePrinter()
        {
            // The property maps are recreated on every initialization, including reinitialization
            // from Ping, so keys from an earlier connection are dropped. The version must be read
            // first because it chooses between the unified and legacy loaders.
            PrinterProperties = new PropertyCollection();
            CustomDisplayableProperties = new Dictionary<string, string>();

            UpdateJobManagerInstalledVersion();

			if (JobManagerInstalledVersion >= UnifiedPjPrinterProperties)
			{
				InitializePrinterDataUnified();
			} 
			else
			{
				InitializePrinterData();
			}
        }

		
        private void UpdatePrinterProperties(PrinterServiceProxy.SvcPrinter.PrinetrPropertiesClass properties)
        {

			// Maps one properties response onto the printer. Empty display or machine names fall
			// back to a fixed placeholder. The embedded IP is also stored as a displayable
			// property. Calibration and platter data are stored as JSON. Generic properties are
			// applied last, so any of them overwrites an earlier key with the same name.
			UniqueId = properties.PrinterUniqueId;
			FirmwareVersion = properties.PrinterEmbeddedParameters.Version;
			Name = string.IsNullOrEmpty(properties.MachineDisplayName) ? "Unknown PJ printer" : properties.MachineDisplayName;
			Model = string.IsNullOrEmpty(properties.MachineName) ? "Unknown PJ printer" : properties.MachineName;
			SerialNumber = properties.PrinterEmbeddedParameters.SerialCode;
			HaspSerialNumber = properties.PrinterEmbeddedParameters.PrinterHaspSerial;
			PrinterProperties[PRINTER_HASP_SERIAL_KEY] = HaspSerialNumber;

			PrinterProperties[PRINTER_TYPE_ID_KEY] = properties.PrinterTypeId;
			IsCompatible = true;
			PrinterProperties[IS_COMPATIBLE_KEY] = IsCompatible;

			string embeddedIp = properties.PrinterEmbeddedParameters.EmbeddedIpAddress;
			PrinterProperties[EMBEDDED_IP_ADDRESS_KEY] = embeddedIp;
			CustomDisplayableProperties[EMBEDDED_IP_ADDRESS_KEY] = embeddedIp;

			PrinterProperties[CALIBRATION_DATA_KEY] = ToJson(properties.PrinterEmbeddedParameters.DeadZoneParams);
			PrinterProperties[PLATTER_DIMENSIONS_KEY] = ToJson(properties.PrinterEmbeddedParameters.TrayDimensions);

			PrinterProperties[PRINTER_CUSTOM_VALUES_KEY] = properties.CustomValuesPerTableZipJSON;

			if (properties.GenericProperties != null)
			{
				foreach (var prop in properties.GenericProperties)
				{
					PrinterProperties[prop.Key] = prop.Value;
				}
			}
        }

		#region Properties

		private void UpdateJobManagerInstalledVersion()
        {
            // Writes only when the version changed or its key is missing, so after
            // InitializePrinter recreates the maps the key is restored even when the version is
            // the same. The displayable copy is stored as a string.
            var jmInstalledVersion = this.JobManagerClient.GetJobManagerInstalledVersion();
            if (!jmInstalledVersion.Equals(JobManagerInstalledVersion) ||
                !this.PrinterProperties.ContainsKey(JM_INSTALLED_VERSION_KEY))
            {
                this.JobManagerInstalledVersion = jmInstalledVersion;
                this.PrinterProperties[JM_INSTALLED_VERSION_KEY] = this.JobManagerInstalledVersion;
                this.CustomDisplayableProperties[JM_INSTALLED_VERSION_KEY] =
                    this.JobManagerInstalledVersion.ToString();
            }
        }

        private void SetPrinterLicenseInfoAndApiVersion(LicenseInfoClass inLicenseInfo)
        {
            // The API version and its resin and support id lists are rewritten only when the API
            // version changed or its key is missing. The id lists are written only when non-empty,
            // so an empty list leaves the previous JSON in place. Enable modes follow the same
            // changed-or-missing rule on their own.
            var jobManagerApiVersion = inLicenseInfo.ApiVersion;
            var printerEnableModes = inLicenseInfo.EmbeddedEnableModes;

            if (JobManagerApiVersion != jobManagerApiVersion || !this.PrinterProperties.ContainsKey(JM_API_VERSION_KEY))
            {
                JobManagerApiVersion = jobManagerApiVersion;
                PrinterProperties[JM_API_VERSION_KEY] = JobManagerApiVersion;

                if (inLicenseInfo.AvailableResins != null && inLicenseInfo.AvailableResins.Count > 0)
                {
					PrinterProperties[AVAILABLE_RESIN_IDS_KEY] = ToJson(inLicenseInfo.AvailableResins.Select(y => y.Id).ToList());
				}

                if (inLicenseInfo.AvailableSupports != null && inLicenseInfo.AvailableSupports.Count > 0)
                {
					PrinterProperties[AVAILABLE_SUPPORT_IDS_KEY] = ToJson(inLicenseInfo.AvailableSupports.Select(y => y.Id).ToList());
				}
            }

            if (!EnableModes.Equals(printerEnableModes) || !this.PrinterProperties.ContainsKey(ENABLE_MODES_KEY))
            {
                EnableModes = printerEnableModes;
                PrinterProperties[ENABLE_MODES_KEY] = EnableModes;
            }
        }

        [Obsolete("This function is obsolete, as of JM Version >= 31.26.35.10184. Use RefreshPrinterLicenseInfoAndApiVersionUnified instead.", false)]
        private void RefreshPrinterLicenseInfoAndApiVersion()
        {
            // Legacy path: the API version comes from a separate call and is copied into
            // LicenseInfo before being applied. The unified path expects the license info to carry
            // it already.
            var jobManagerApiVersion = JobManagerClient.GetJobManagerApiVersion();

            LicenseInfo = JobManagerClient.GetLicenseInfo();
            LicenseInfo.ApiVersion = jobManagerApiVersion;

            SetPrinterLicenseInfoAndApiVersion(LicenseInfo);
        }

        private void RefreshPrinterLicenseInfoAndApiVersionUnified()
        {
	        // A version below UnifiedPjPrinterProperties is only logged as an error; the call goes
	        // ahead anyway.
	        if (JobManagerInstalledVersion < UnifiedPjPrinterProperties) 
	        {
		        _logger.Error(new Exception(), "Cannot Use RefreshPrinterLicenseInfoAndApiVersionUnified with Jm Version < " + UnifiedPjPrinterProperties);
			}
			
            LicenseInfo = JobManagerClient.GetLicenseInfo();
            SetPrinterLicenseInfoAndApiVersion(LicenseInfo);
        }


		[Obsolete("This function is obsolete, as of JM Version >= 31.26.35.10184. Use InitializePrinterDataUnified instead.", false)]
		private void InitializePrinterData()
		{
			// Legacy initialization through many separate client calls. The embedded parameters
			// fetched first are reused for the firmware, serial and property lookups, and status
			// and queue are built before properties. Capabilities are assigned last, so an earlier
			// failure leaves them unset.
			Vendor = "PolyJet";
			UniqueId = JobManagerClient.GetPrinterUniqueId();
			IpAddress = JobManagerClient.GetIpAddress();

			PrinterServiceProxy.SvcPrinter.EmbeddedParameters embParams = JobManagerClient.GetEmbParams();
			FirmwareVersion = JobManagerClient.GetFirmwareVersion(embParams);

			JobManagerClient.GetPrinterName(out string printerModel, out string machineDisplayName);
			Name = string.IsNullOrEmpty(machineDisplayName) ? "Unknown PJ printer" : machineDisplayName;
			Model = string.IsNullOrEmpty(printerModel) ? "Unknown PJ printer" : printerModel;

			Authenticated = true;
			Connected = true;
			LastSeenOnline = _clock.UtcNow();
            
            _logger.Info("Going to BuildPrinterStatusAndQueue");
            _currentStatus = BuildPrinterStatusAndQueue();
            _logger.Info("Finish to BuildPrinterStatusAndQueue for {0}", IpAddress);
			SerialNumber = JobManagerClient.GetEmbeddedSerialCode(embParams);
			HaspSerialNumber = JobManagerClient.GetEmbeddedHaspSerialCode(embParams);

            _logger.Info("Going to BuildPrinterProperties for {0}", IpAddress);
			BuildPrinterProperties(embParams);
            _logger.Info("Finish to BuildPrinterProperties for {0}", IpAddress);

            Version = JobManagerInstalledVersion.ToString();

            _logger.Info("Going to PrinterCapabilities for {0}", IpAddress);
			Capabilities = PrinterCapabilities();
            _logger.Info("Finish InitializePrinterData");
		}

		private void InitializePrinterDataUnified()
        {
	        // As in the unified license refresh, a low version is only logged and initialization
	        // continues.
	        if (JobManagerInstalledVersion < UnifiedPjPrinterProperties) 
	        {
		        _logger.Error(new Exception(), "Cannot Use InitializePrinterDataUnified with Jm Version < " + UnifiedPjPrinterProperties);
	        }

	        try
	        {
		        _logger.Info("Going to Initialize PrinterData PrinterProperties {0}", IpAddress);

		        // One properties call supplies identity, embedded data and license info. The same
		        // license object feeds both the status-and-queue build and
		        // SetPrinterLicenseInfoAndApiVersion, so no separate license request is made here.
		        PrinterServiceProxy.SvcPrinter.PrinetrPropertiesClass printerProperties = JobManagerClient.GetPrinetrProperties();
		        UpdatePrinterProperties(printerProperties);
		        Vendor = "PolyJet";
		        IpAddress = JobManagerClient.GetIpAddress();
		        Authenticated = true;
		        Connected = true;
		        Reachable = true;
		        LastSeenOnline = _clock.UtcNow();
		        Version = JobManagerInstalledVersion.ToString();

		        // Set to true without calling the printer, unlike the legacy builder.
		        PrinterProperties[KEEP_ALIVE_KEY] = true;
		        _logger.Info("Going to PrinterCapabilities for {0}", IpAddress);
		        Capabilities = PrinterCapabilities();

		        _logger.Info("Going to BuildPrinterStatusAndQueue");
		        _currentStatus = BuildPrinterStatusAndQueueUnified(printerProperties.PrinterLicenseInfo);
		        _logger.Info("Finish to BuildPrinterStatusAndQueue for {0}", IpAddress);

		        _logger.Info("Going to Refresh Printer LicenseInfo And ApiVersion for {0}", IpAddress);
		        SetPrinterLicenseInfoAndApiVersion(printerProperties.PrinterLicenseInfo);

		        if (LicenseInfo != null && LicenseInfo.AvailableResins != null && LicenseInfo.AvailableSupports != null)
		        {
			        PrinterProperties[AVAILABLE_RESIN_IDS_KEY] = ToJson(LicenseInfo.AvailableResins.Select(y => y.Id).ToList());
			        PrinterProperties[AVAILABLE_SUPPORT_IDS_KEY] = ToJson(LicenseInfo.AvailableSupports.Select(y => y.Id).ToList());
		        }
				else 
				{
					// Can happen at C91 with "dump jm"
					_logger.Warn("LicenseInfo was not found for printer. ID={0} IP={1}", UniqueId, IpAddress);
		        }

                _logger.Info("Finish to Refresh Printer LicenseInfo And ApiVersion for {0}", IpAddress);
		        // Fetched last because it needs UniqueId and ApiVersion, and ApiVersion mirrors
		        // the value SetPrinterLicenseInfoAndApiVersion has just set.
		        PrinterProperties[MACHINE_DATA_KEY] = ToJson(JobManagerClient.GetMachineOnlineData(UniqueId, ApiVersion, JobManagerInstalledVersion.ToString()));
            }
            catch (Exception e)
	        {
		        // Logged and rethrown, so a failed initialization reaches the constructor or Ping.
		        _logger.Error(e, "Failed to Initialize Printer Data");
		        throw;
	        }

	        _logger.Info("Finish to Initialize Printer Data for {0}", IpAddress);
        }


        public async Task<string> GetJobImage(string jobId, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
	            // The snapshot bytes are written unchanged to a new temp .png file whose path is
	            // returned, and the caller is left to delete it. Because the name is a new Guid,
	            // the existence check is rarely true.
	            PrinterServiceProxy.SvcPrinter.JobSnapshotStream jobSnapshotStream = JobManagerClient.GetJobSnapshot(jobId);

                var imageInfo = new FileInfo(Path.GetTempPath() + Guid.NewGuid() + ".png");
                if (imageInfo.Exists)
                {
                    imageInfo.Delete();
                }

                File.WriteAllBytes(imageInfo.FullName, jobSnapshotStream.Stream);
                return imageInfo.FullName;

            }, cancellationToken);
        }
        #endregion Properties

        private static string ToJson(object obj)
		{
			// A new JavaScriptSerializer is created per call. For example, a list of the ints 3
			// and 7 becomes the string [3,7].
			return new JavaScriptSerializer().Serialize(obj);
		}

		/// <summary>
		/// Take in a list of JM raygun errors and send them to raygun.
		/// </summary>
		/// <param name="printerRaygunErrors">List of errors returned from the PrinterStatus call to JM intended to be sent to raygun.</param>
		private void LogAndSendRaygunErrors(IEnumerable<PrinterServiceProxy.SvcPrinter.RaygunError> printerRaygunErrors)
		{
			// Null means no errors were reported.
			if (printerRaygunErrors == null)
			{
				return;
			}

			foreach (var error in printerRaygunErrors)
			{

				const string jmRestartPrefix = "JM_restart_";
				Exception ex;
				// Errors whose id has the restart prefix are logged by id alone. Others add the
				// error text cut to 128 characters, so a 300-character text contributes its first
				// 128. The full text is always kept in the exception's Data under JM_ErrData, and
				// each error is logged separately with the printer name.
				if (error.ErrorId != null && error.ErrorId.StartsWith(jmRestartPrefix))
				{
					ex = new Exception("JM: " + error.ErrorId, error.InnerException);
				}
				else
				{
					var jmErrorStr = error.ErrorStr.Length > 128 ? error.ErrorStr.Substring(0, 128) : error.ErrorStr;
					ex = new Exception("JM: " + error.ErrorId + "; " + jmErrorStr, error.InnerException);
				}
				ex.Data["JM_ErrData"] = error.ErrorStr;
				_logger.Error(ex, "JM error on " + Name);
			}
		}

		private static LoadedMaterial ResinTankToLoadedMaterial(PrinterServiceProxy.SvcPrinter.ResinTank resin)
		{
			var color = new MaterialColor
			{
				Red   = resin.Color.Red,
				Green = resin.Color.Green,
				Blue  = resin.Color.Blue,
				Alpha = resin.Color.Alpha
			};

			if (resin.Type == eTankType.Support)
			{
				// Support tanks reported as pure black (0,0,0) or pure white (255,255,255) get a
				// fixed pale yellow (255,255,189) with full alpha. Other support colours and all
				// model tanks keep the reported colour, including its alpha.
				if ((resin.Color.Red == 0 && resin.Color.Green == 0 && resin.Color.Blue == 0) || (resin.Color.Red == 255 && 255 == resin.Color.Green && 255 == resin.Color.Blue))
				{
					color = new MaterialColor
					{
						Red = 255,
						Green = 255,
						Blue = 189,
						Alpha = 255
					};
				}

			}

			// Amounts are the tank's grams, shown with DisplayUnit. DisplayName falls back to Name
			// when it is null, and Bay takes the tank order.
			var loadedMaterial = new LoadedMaterial
			{
				Bay = resin.Order,
				Dimension = MaterialDimensionType.Volume,
				Name = resin.Name,
				DisplayName = resin.DisplayName ?? resin.Name,
				Color = color,
				OriginalAmount = resin.MaxQuantityInGrams,
				RemainingAmount = resin.QuantityInGrams,
				DisplayUnit = DisplayUnit,
				IsRunningOut = resin.IsRunningOut,
				Active = resin.IsInPlace,
				IsSupport = resin.Type == eTankType.Support
			};

			var materialDetails = new MaterialDetails("PolyJet");
			// The enum name of the tank type is stored as a Type detail.
			materialDetails.Properties.Add("Type", Enum.GetName(typeof(eTankType), resin.Type));
			loadedMaterial.Details.Add(materialDetails);
			return loadedMaterial;
		}

		private void ValidatePositions(int oldPos, int newPos)
	    {

		    // Positions are 0-based, must differ, and must lie inside the queue. Example: with
		    // three queued jobs, moving from 0 to 2 passes, while moving from 2 to 3 fails the
		    // size check.
		    if (oldPos == newPos)
		    {
			    throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation - queue positions must be different.");
		    }

		    if (oldPos < 0 || newPos < 0)
		    {
			    throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation - queue positions must be 0-indexed.");
		    }

		    // The size comes from a fresh client call rather than from the cached queue.
		    var queueSize = JobManagerClient.GetJobList(0).Count();
		    if (oldPos >= queueSize || newPos >= queueSize)
		    {
			    throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation - position exceeds queue size.");
		    }

	    }

	    private void HandleOfflinePrinter()
	    {
			// Connected goes false first, so the next successful Ping reinitializes the printer.
			// Reachable is then set by a separate network probe, so the printer can be reachable
			// on the network while its job manager does not answer. Warnings on the cached status
			// are cleared in place, while state, materials and the current job are left as they
			// were. PrinterOffline is raised on every call, not only on the first loss.
			Connected = false;
			var couldBereached = PrinterService.NetworkUtilities.NetworkUtility.CouldBeReached(IpAddress, 128, 3, 5000);
		    Reachable = couldBereached;
		    
		    if (_currentStatus.Warnings != null && _currentStatus.Warnings.Any())
		    {
				_currentStatus.Warnings.Clear();
		    }

		    PrinterOffline?.Invoke(this);
	    }
	}
}
