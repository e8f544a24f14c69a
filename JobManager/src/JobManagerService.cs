/*
 * Exposes the printer to WCF clients as one shared instance that may run several calls at the same
 * time. To allow this, every operation works only through the five collaborators set in the
 * constructor and keeps no state of its own. Most operations pass straight to the printer spooler
 * and wrap its answer. Printer identity, errors, resin tanks, licence and custom values are read
 * from the cache, and missing lists are replaced by empty ones. File requests collect source files
 * into a dictionary and write them through Zip into a uniquely named archive, whose stream is
 * returned. Build adds a queue-readiness check before calling the spooler, and uploads add the
 * setup the tray must match.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.General;
using Common.Data.Messages;
using Common.Shared.Compression;
using Common.Shared.Files;
using JobManager.Logic;
using JobManager.Logic.Interfaces;
using JobManager.Logic.Utils;
using JobManager.SlicerWrapper.Spoolers;
using JobManager.SlicerWrapper.Utils;
using JobManager.SlicerWrapper.Utils.EmbeddedFiles;

namespace JobManager
{
    /// <summary>
    /// The job manager's WCF service: each operation hands on to the printer spooler, the job
    /// spooler or the files handler, and printer data comes from the cache that CacheDataManager
    /// keeps fresh.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class JobManagerService : IPrinterConnectivity, IPrinterQueue, IPrinterData
    {
        /// <summary>
        /// Carries nearly every operation of this service.
        /// </summary>
        private readonly PrinterSpooler _printerSpooler;
        /// <summary>
        /// Read only by Build, for its queue readiness.
        /// </summary>
        private readonly IJobSpooler _jobSpooler;
        /// <summary>
        /// The source of all cached printer data. GetData can return null, and each caller either
        /// replaces that with an empty value or passes it on.
        /// </summary>
        private readonly ICacheDataManager _cacheDataManager;
        /// <summary>
        /// Supplies the folder locations and gathers files into the dictionaries that Zip writes.
        /// </summary>
        private readonly EmbeddedFilesHandler _embeddedFilesHandler;
        /// <summary>
        /// Used only to supply the machine id for upload metadata.
        /// </summary>
        private readonly IPrinterDetailsProvider _printerDetailsProvider;

        /// <summary>
        /// Stores the collaborators as given; no argument is checked for null.
        /// </summary>
        public JobManagerService(PrinterSpooler printerSpooler, IJobSpooler jobSpooler, ICacheDataManager cacheDataManager,
                                 EmbeddedFilesHandler embeddedFilesHandler, IPrinterDetailsProvider printerDetailsProvider)
        {
            _printerSpooler = printerSpooler;
            _jobSpooler = jobSpooler;
            _cacheDataManager = cacheDataManager;
            _embeddedFilesHandler = embeddedFilesHandler;
            _printerDetailsProvider = printerDetailsProvider;
        }

        #region IPrinterService

        public bool IsAlive()
        {
            return true;
        }

        public string GetApiVersion()
        {
            // Null when the ApiServiceVersion setting is absent. The same value is stamped on
            // licence answers and upload metadata.
            return ConfigurationManager.AppSettings["ApiServiceVersion"];
        }

        public string GetServerInstalledVersion()
        {
            // The version of the assembly that holds this class, not of the calling client.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public KeepAliveResult KeepAlive(KeepAliveParameters parameters)
        {
            // The parameters are ignored; a call that arrives here is answered as alive.
            return new KeepAliveResult { IsAlive = true };
        }

        public GetPrinterUniqueIdResult GetPrinterUniqueId()
        {
            // UniqueId is null while the cache holds no printer info.
            return new GetPrinterUniqueIdResult { UniqueId = PrinterInfo?.MachineUniqueId };
        }

        public GetPrinterTypeIdResult GetPrinterTypeId()
        {
            return new GetPrinterTypeIdResult { TypeId = _printerSpooler.GetPrinterTypeId() };
        }

        public GetPrinterNameResult GetPrinterName()
        {
            // Read once, because each PrinterInfo access queries the cache again. One snapshot
            // keeps Result and the names consistent with each other.
            var printerInfo = PrinterInfo;
            return new GetPrinterNameResult
            {
                Result = printerInfo != null,
                MachineName = printerInfo?.MachineName,
                MachineDisplayName = printerInfo?.MachineDisplayName
            };
        }

        /// <summary>
        /// The embedded machine's logs and configs and the job manager's own logs, zipped.
        /// </summary>
        public Stream GetSupportFiles()
        {
            // Old support files are cleared through the handler before the new archive is built.
            // Each of the three sources then lands under its own folder name inside the zip.
            _embeddedFilesHandler.DeleteOldSupportFiles();
            var files = new Dictionary<string, string>();
            _embeddedFilesHandler.GatherPrinterFiles(_embeddedFilesHandler.EmbeddedLogsFolder, files, "embedded_logs");
            _embeddedFilesHandler.GatherPrinterFiles(_embeddedFilesHandler.EmbeddedConfigFolder, files, "embedded_configs");
            _embeddedFilesHandler.GatherPrinterFiles(ConfigurationManager.AppSettings["LoggerFolder"], files, "job_manager_logs");
            return Zip(files, "SupportFiles");
        }

        /// <summary>
        /// Each path is relative to the embedded root folder; "option+folder+N" takes the N latest
        /// files of the folder written after the watermark.
        /// </summary>
        public GetPrinterFilesZippedResult GetPrinterFilesZipped(GetPrinterFilesZippedParameters parameters)
        {
            var files = new Dictionary<string, string>();
            foreach (var pathToCollect in parameters.PathsToCollect ?? new List<string>())
            {
                // For "opt+Logs+5" the split gives three parts, so the relative path is "Logs" and
                // the cap is 5. Any other part count, such as a plain "Configs/a.xml", uses the
                // whole string as the path with a cap of 0.
                var parts = pathToCollect.Split('+');
                var relativePath = parts.Length == 3 ? parts[1] : pathToCollect;
                // A non-numeric third part makes int.Parse throw, which fails the whole request.
                var maxFileCount = parts.Length == 3 ? int.Parse(parts[2]) : 0;
                var fullPath = Path.Combine(_embeddedFilesHandler.EmbeddedRootFolder, relativePath);
                // A directory keeps its own relative path as the zip folder, and a file uses its
                // parent directory. A file at the root therefore gets an empty folder name.
                var zipFolder = Directory.Exists(fullPath) ? relativePath : Path.GetDirectoryName(relativePath);
                // A null PathsToCollect means nothing is gathered, and the zip is built empty.
                _embeddedFilesHandler.GatherPrinterFiles(fullPath, files, zipFolder.Trim('\\', '/'), maxFileCount, parameters.Watermark);
            }
            return new GetPrinterFilesZippedResult { ZippedResult = Zip(files, "PrinterFiles") };
        }

        public GetEmbeddedFilesZippedResult GetEmbeddedParametersFilesZipped(GetEmbeddedFilesParameters embeddedFilesParameters)
        {
            var files = new Dictionary<string, string>();
            // Only the parameter backups are collected, limited by NumOfFiles and the watermark in
            // the same way as GetPrinterFilesZipped.
            _embeddedFilesHandler.GatherPrinterFiles(_embeddedFilesHandler.EmbeddedJobsConfigBackupToCopy, files, "embedded_parameters",
                                                     embeddedFilesParameters.NumOfFiles, embeddedFilesParameters.Watermark);
            return new GetEmbeddedFilesZippedResult { ZippedResult = Zip(files, "EmbeddedParameters") };
        }

        public TrayImageResult GetTrayImage()
        {
            return _printerSpooler.GetTrayImage();
        }

        #endregion

        #region IPrinterConnectivity

        public GetJobManagerMemoryUsageResult GetJobManagerMemoryUsage(GetJobManagerMemoryUsageParameters parameters)
        {
            // The process's private memory, in bytes.
            return new GetJobManagerMemoryUsageResult(Process.GetCurrentProcess().PrivateMemorySize64);
        }

        public GetResinTankStatusResult GetResinTanksStatus(GetResinTankStatusParameters parameters)
        {
            return new GetResinTankStatusResult
            {
                ResinsTanks = _cacheDataManager.GetData<List<ResinTank>>(eCachedDataType.ResinTanksStatus) ?? new List<ResinTank>()
            };
        }

        public GetPffAllowedMaterialsResult GetPffAllowedMaterials()
        {
            return _printerSpooler.GetPffAllowedMaterials();
        }

        public CheckPffAllowedResult CheckPffAllowed()
        {
            return _printerSpooler.CheckPffAllowed();
        }

        public CheckAdvancePffResult CheckIsAdvancePff()
        {
            return _printerSpooler.CheckIsAdvancePff();
        }

        public GetAvailableSlicersResult GetAvailableSlicers()
        {
            return _printerSpooler.GetAvailableSlicers();
        }

        public CreateTrayResult CreateTray(CreateTrayParameters parameters)
        {
            // The unzip folder is cleared recursively first, so files from an earlier tray do not
            // mix with the new one.
            new FileSystem().SafeDeleteDirectory(_printerSpooler.DirToUnzip, true);
            _printerSpooler.UnpackTrayFromFile(SecurePath.Combine(_printerSpooler.MacAddressPath, parameters.TrayToken),
                                               _printerSpooler.DirToUnzip, parameters.TrayName, out var tray);
            return new CreateTrayResult { Tray = tray };
        }

        public BasicOperationResult BuildTrayFromFile(BuildTrayBasicParameters parameters)
        {
            return _printerSpooler.BuildFromFile(parameters);
        }

        public void UpgradeJMVersion(UpgradeJMVersionParameters parameters)
        {
            // The machine name is null when the cache has no printer info.
            _printerSpooler.UpgradeJMVersion(parameters, PrinterInfo?.MachineName, GetServerInstalledVersion());
        }

        /// <summary>
        /// The job's tray is unpacked onto the printer, then the job is printed. While another job
        /// holds the printer its tray stays, and the job spooler refuses the print.
        /// </summary>
        public BuildResult Build(BuildParameters parameters)
        {
            // Because of the short-circuit, the tray is prepared only while the queue is ready.
            // Only an Error outcome stops the build; every other ePrepareTrayForPrint result goes
            // on to the spooler.
            if (_jobSpooler.IsQueueReady && _printerSpooler.PrepareTrayForPrint(parameters.TrayId) == ePrepareTrayForPrint.Error)
            {
                return new BuildResult { IsSuccess = false, ErrNo = eErrorCode.JobOperationFailure };
            }
            return _printerSpooler.Build(parameters);
        }

        public UploadFileResult UploadFile(UploadFileParameters parameters)
        {
            // The spooler gets the setup that the uploaded tray must match.
            return _printerSpooler.UploadFile(parameters, CurrentSetupMetadata());
        }

        /// <summary>
        /// Uploads a tray file that lies on this machine, as UploadFile does for a sent one.
        /// </summary>
        public UploadFileResult UploadFromUSB(UploadFromUSBParameters parameters)
        {
            // A missing path makes File.OpenRead throw to the caller. The using block closes the
            // stream once UploadFile returns, so the spooler must read the file within that call.
            using (var fileStream = File.OpenRead(parameters.ObjzfPath))
            {
                // The checksum is computed by a separate read of the file, and the size comes from
                // the open stream.
                return _printerSpooler.UploadFile(new UploadFileParameters
                {
                    FileName = Path.GetFileName(parameters.ObjzfPath),
                    FileStream = fileStream,
                    FileCheckSum = new FileSystem().CalulateMD5ForFile(new FileInfo(parameters.ObjzfPath)),
                    FileTypeKey = PrinterSpooler.OBJZF_FILE,
                    FileSize = fileStream.Length
                }, CurrentSetupMetadata());
            }
        }

        public PrinterStatusResult GetPrinterStatus()
        {
            return _printerSpooler.GetPrinterStatus();
        }

        public PrinterStatusAndQueueResult GetPrinterStatusAndQueue(GetPrinterStatusAndQueueParameters parameters)
        {
            // Builds the combined answer from the individual operations, so each part has the same
            // fallbacks as its own call. The job list receives only the archived-job count and the
            // snapshot flag.
            return new PrinterStatusAndQueueResult
            {
                PrinterStatus = _printerSpooler.GetPrinterStatus().PrinterStatus,
                PrinterErrors = GetPrinterErrors().PrinterErrors,
                ErrorsForRaygun = _printerSpooler.GetErrorsForRaygun() ?? new List<RaygunError>(),
                ResinsTanks = GetResinTanksStatus(null).ResinsTanks,
                Jobs = _printerSpooler.GetJobsList(new GetJobsListParameters
                {
                    numberOfArchivedJobs = parameters.numberOfArchivedJobs,
                    fetchSnapshots = parameters.fetchSnapshots
                }).Result
            };
        }

        public GetPrinterErrorsResult GetPrinterErrors()
        {
            // Empty list when the cache has no errors.
            return new GetPrinterErrorsResult
            {
                PrinterErrors = _cacheDataManager.GetData<List<ServerError>>(eCachedDataType.PrinterErrors) ?? new List<ServerError>()
            };
        }

        public bool SetTimedLicense(bool OnOff)
        {
            return _printerSpooler.SetTimedLicense(OnOff);
        }

        #endregion

        #region IPrinterQueue

        /// <summary>
        /// The queue operations below each wrap the printer spooler's answer unchanged. None of
        /// them touches the job spooler directly.
        /// </summary>
        public JobOperationResult JobStop(JobSpecificBaseParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobStop(parameters) };
        }

        public JobOperationResult JobRestart(JobSpecificRestartParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobRestart(parameters) };
        }

        public JobOperationResult JobResume(JobSpecificResumeParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobResume(parameters) };
        }

        public JobOperationResult JobSetNewStartDelay(JobSpecificRescheduleParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobSetNewStartDelay(parameters) };
        }

        public JobDeleteResult JobDelete(JobDeleteParameters parameters)
        {
            return new JobDeleteResult { Result = _printerSpooler.JobDelete(parameters) };
        }

        public JobOperationResult JobMoveUp(JobSpecificBaseParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobMoveUp(parameters) };
        }

        public JobOperationResult JobMoveDown(JobSpecificBaseParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobMoveDown(parameters) };
        }

        public JobOperationResult JobMoveTop(JobSpecificBaseParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobMoveTop(parameters) };
        }

        public JobOperationResult JobMoveBottom(JobSpecificBaseParameters parameters)
        {
            return new JobOperationResult { Result = _printerSpooler.JobMoveBottom(parameters) };
        }

        public GetJobsListResult GetJobList(GetJobsListParameters parameters)
        {
            return _printerSpooler.GetJobsList(parameters);
        }

        /// <summary>
        /// Answers exactly as GetJobList does; the parameters are passed on as they are.
        /// </summary>
        public GetJobsListResult GetJobsWithStatusList(GetJobsListParameters parameters)
        {
            return _printerSpooler.GetJobsList(parameters);
        }

        public JobSpoolerStatusResult GetJobStatus(JobSpecificBaseParameters parameters)
        {
            return _printerSpooler.GetCurrentJob(parameters);
        }

        public JobSnapshotResult GetJobSnapshot(JobSpecificBaseParameters parameters)
        {
            return _printerSpooler.GetJobSnapshot(parameters);
        }

        public ClearQueueResult ClearQueue(ClientData parameters)
        {
            return _printerSpooler.ClearQueue(parameters);
        }

        #endregion

        #region IPrinterData

        public GetPrinterCustomValuesResult GetPrinterCustomValues()
        {
            // Null is passed on as it is when the cache holds no custom values.
            return new GetPrinterCustomValuesResult
            {
                CustomValuesPerTableZipJSON = _cacheDataManager.GetData<string>(eCachedDataType.PrinterCustomValues)
            };
        }

        public ReadEmbeddedParametersResult ReadEmbeddedParameters(ReadEmbeddedParametersParameters parameters)
        {
            return _printerSpooler.ReadEmbeddedParameters(parameters);
        }

        /// <summary>
        /// The cached licence, whose enable modes the cache refreshes, with this API version.
        /// </summary>
        public ReadLicenseInfoResult ReadLicenseInfo(ReadLicenseInfoParameters parameters)
        {
            // The spooler is asked only when the cache has no licence.
            var licenseInfo = _cacheDataManager.GetData<LicenseInfoClass>(eCachedDataType.LicenseInfo)
                              ?? _printerSpooler.ReadLicenseInfo(parameters).licenseInfoClass;
            // The API version is written onto the object that was just obtained, on every call.
            licenseInfo.ApiVersion = GetApiVersion();
            return new ReadLicenseInfoResult { licenseInfoClass = licenseInfo };
        }

        public ReadPrinterHistoryResult ReadPrinterHistoryData(ReadPrinterHistoryParameters parameters)
        {
            return _printerSpooler.ReadPrinterHistoryData(parameters);
        }

        /// <summary>
        /// The printer's cached identity, embedded parameters, licence, custom values and extra
        /// details, in one answer.
        /// </summary>
        public ReadPrinetrPropertiesResult ReadPrinetrProperties()
        {
            // Read once for the same consistency reason as in GetPrinterName. Without printer
            // info, the answer still carries the other cached parts, and the type id becomes 0.
            var printerInfo = PrinterInfo;
            var extraDetails = _cacheDataManager.GetData<Dictionary<string, object>>(eCachedDataType.PrinterExtraDetails)
                               ?? new Dictionary<string, object>();
            // Each extra detail becomes a string pair. Convert.ToString turns a null value into an
            // empty string.
            return new ReadPrinetrPropertiesResult
            {
                Result = printerInfo != null,
                ErrorMsg = printerInfo != null ? string.Empty : "The printer details are not available.",
                PrinetrPropertiesClass = new PrinetrPropertiesClass
                {
                    PrinterUniqueId = printerInfo?.MachineUniqueId,
                    MachineName = printerInfo?.MachineName,
                    MachineDisplayName = printerInfo?.MachineDisplayName,
                    PrinterTypeId = printerInfo?.MachineTypeId ?? 0,
                    PrinterEmbeddedParameters = _cacheDataManager.GetData<EmbeddedParameters>(eCachedDataType.EmbeddedParameters),
                    PrinterLicenseInfo = ReadLicenseInfo(null).licenseInfoClass,
                    CustomValuesPerTableZipJSON = GetPrinterCustomValues().CustomValuesPerTableZipJSON,
                    GenericProperties = extraDetails.Select(detail => new KeyValuePair<string, string>(detail.Key, Convert.ToString(detail.Value))).ToArray()
                }
            };
        }

        #endregion

        /// <summary>
        /// Not stored: every access asks the cache again and may return null.
        /// </summary>
        private PrinterInfo PrinterInfo => _cacheDataManager.GetData<PrinterInfo>(eCachedDataType.PrinterInfo);

        /// <summary>
        /// What an uploaded tray must have been made for: this machine and this API version.
        /// </summary>
        private TrayMetadata CurrentSetupMetadata()
        {
            // Rebuilt on every upload, so it always reflects the current machine id and setting.
            return new TrayMetadata
            {
                MachineId = _printerDetailsProvider.GetMachineId(),
                ApiServiceVersion = GetApiVersion()
            };
        }

        private Stream Zip(IDictionary<string, string> files, string name)
        {
            // Creating a directory that already exists does nothing, so every call can make this
            // call safely.
            Directory.CreateDirectory(_embeddedFilesHandler.TempSupportFileFolder);
            // The local time to the second plus a 32-digit GUID keeps names unique even when
            // concurrent calls zip in the same second.
            var zipPath = Path.Combine(_embeddedFilesHandler.TempSupportFileFolder, $"{name}_{DateTime.Now:yyyyMMdd_HHmmss}_{Guid.NewGuid():N}.zip");
            // The archive is disposed before it is reopened, so it is complete on disk when the
            // read stream opens.
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    zip.SafeCreateEntryFromFile(file.Key, file.Value, CompressionLevel.Optimal);
                }
            }
            // The returned stream stays open; its caller must close it.
            return File.OpenRead(zipPath);
        }
    }
}
