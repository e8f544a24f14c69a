/*
 * Acts as the printer-side service that turns job, upload and status requests into calls on a job
 * spooler, which holds queue state, and on the printer bridge, which `_printerFactory` supplies on
 * every call. Most job operations run a spooler `Execute` first and reach the bridge only if that
 * returns success. Uploaded job files get unique names in one capped folder.
 * `FreeJobQueueSpaceIfNeeded` keeps that folder under its cap by removing files that no job
 * references, then the oldest out-of-order jobs. Installer uploads are renamed by version and old
 * copies pruned, and a job-manager installer is launched only after its signing certificate passes
 * a chain check. The resin colour and display-name maps fill on the first license read;
 * `GetStatus` refreshes the last-error fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Data;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.Estimation;
using Common.Data.Helpers.General;
using Common.Data.Helpers.Resins;
using Common.Data.Messages;
using Common.Data.Nodes;
using Common.LoggerWrapper;
using Common.Shared;
using Common.Shared.Settings;
using JobManager.Logic;
using JobManager.Logic.Constants;
using JobManager.Logic.Interfaces;
using JobManager.SlicerWrapper.Factories;
using JobManager.SlicerWrapper.Utils;
using PolyJetIntelligence.MaterialBatchNumber.Common;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.IO.Compression;

namespace JobManager.SlicerWrapper.Spoolers
{
    /// <summary>
    /// Each member reads `_printerFactory.PrinterBridge` at call time rather than keeping its own
    /// copy, so calls use whatever bridge the factory holds at that moment, including one created
    /// by `RecyclePrinterBridgeIfNeeded`.
    /// </summary>
    public class PrinterSpooler : IPrinterSpooler
    {
        #region Fields...
        /// <summary>
        /// Root folder for uploaded job files; `GetAbsoluteJobPath` resolves every job file token
        /// against it, and its total size is what `FreeJobQueueSpaceIfNeeded` keeps under
        /// `_macAddressMaxFolderSizeInBytes`.
        /// </summary>
        private readonly string _macAddressUploadFilesPath;
        /// <summary>
        /// Folder cap in bytes, derived once in the constructor; a value of zero makes
        /// `FreeJobQueueSpaceIfNeeded` return true at once, skipping both the ghost-file pass and
        /// history deletion.
        /// </summary>
        private readonly long _macAddressMaxFolderSizeInBytes;
        /// <summary>
        /// Folder where job-manager installer uploads are saved; `UpgradeJMVersion` later combines
        /// it with the returned file token to find the executable it launches.
        /// </summary>
        private readonly string _jmInstallerUploadFilesPath;
        private readonly CycloneConfiguration _cycloneConfig;
        private readonly IFileSystem _fileSystem;
        private readonly IFileVersionHelper _fileVersionHelper;
        private readonly ICommonLoggerWrapper _logger;
        private readonly IPrinterFactory _printerFactory;
        private Dictionary<string /* FileName */, string /* NodeName */> _filesNodesMapping;
        private IJobSpooler _jobSpoolerInstance;
        /// <summary>
        /// Filled only by `InitializeResinColorAndDisplayNameMap` on the first license read and
        /// then handed to every `JobDescriptorExtern` built in `GetJobsList`; until then jobs are
        /// described with an empty map.
        /// </summary>
        private readonly Dictionary<string /* resin name */, RGBAColor> _availableResinsColorMap;
        /// <summary>
        /// Filled together with the colour map and passed to `AddJob` in `BuildFromFile`, so jobs
        /// added before the first license read receive an empty name map.
        /// </summary>
        private readonly Dictionary<string /* Slicer material Name*/, string /* Material Display Name */> _resinNameToDisplayNameDic;
        /// <summary>
        /// Static, so every instance shares it; it makes the read-and-clear of
        /// `RaygunError.PreviousCrash` atomic, letting only one caller report a stored crash.
        /// </summary>
        private static readonly object lockForRaygunCrash = new object();

        /// <summary>
        /// Written only by `GetStatus`; `LastErrorCode` and `LastErrorCodeKey` therefore show the
        /// error seen at the most recent `GetStatus` call, and 0 with an empty key before the first
        /// one.
        /// </summary>
        protected int nLastErrorCode;
        protected string lastErrorCodeKey;
        public int LastErrorCode { get { return nLastErrorCode; } }
        #endregion

        #region Dynamics
        /// <summary>
        /// Upload type key for job files; `UploadFile` also assigns it to requests that have no key
        /// but a file with the `.objzf` extension.
        /// </summary>
        public const string OBJZF_FILE = "objzf_file";
        /// <summary>
        /// Key routed to the plain save under `JMInstallerPathToUpload`; requests without a key
        /// whose file ends in `.exe` are mapped here too.
        /// </summary>
        private const string JOB_MANAGER_BACKOFFICE_KEY = "polyjet_job_manager_installer";
        /// <summary>
        /// Key routed to `SaveCycloneInstaller`, the MSI branch that names the file by its version
        /// and prunes older installers.
        /// </summary>
        private const string CYCLONE_BACKOFFICE_KEY = "polyjet_cyclone_installer";
        /// <summary>
        /// Key routed to `SavePrinterSoftwareInstaller`, the EXE counterpart of the MSI branch.
        /// </summary>
        private const string PRINTER_SOFTWARE_AUTOMATIC_TRANSFER_BACKOFFICE_KEY = "polyjet_printer_software_installer";
        /// <summary>
        /// Key routed to `SaveTavorCalibrationFile`, which overwrites a file of the same name in
        /// the calibration folder.
        /// </summary>
        private const string TAVOR_CALIBRATION_FILE= "tavor_calibration_file";

        public string MacAddressPath { get { return _macAddressUploadFilesPath; } }

        /// <summary>
        /// Fixed subfolder of the upload root; `PrepareTrayForPrint` wipes it before each unpack,
        /// and the ghost-file pass in `FreeJobQueueSpaceIfNeeded` leaves every file under it alone.
        /// </summary>
        public string DirToUnzip { get { return SecurePath.Combine(MacAddressPath, "unpacked_printing_job"); } }

        public long MacAddressMaxFolderSizeInBytes { get { return _macAddressMaxFolderSizeInBytes; } }

        public string JMInstallerPathToUpload { get { return _jmInstallerUploadFilesPath; } }

        public string LastErrorCodeKey { get { return lastErrorCodeKey; } }

        /// <summary>
        /// `BuildFromFile` sets this back to true at its start and to false only when `AddJob`
        /// throws `UnSupportedGPUException`, so the flag describes the latest build attempt only.
        /// </summary>
        public bool IsGPUSupported { get; set; } = true;

        #endregion

        #region Initializations

        /// <summary>
        /// Resolves both upload folders from app settings, applying fallbacks, and creates them if
        /// they do not exist, so later saves and scans can assume the folders are there.
        /// </summary>
        public PrinterSpooler(IJobSpooler jobSpooler, IPrinterFactory printerFactory, IConfigurationWrapper configurationWrapper, IFileSystem fileSystem, IFileVersionHelper fileVersionHelper, ICommonLoggerWrapper logger)
        {
            _jobSpoolerInstance = jobSpooler;
            _fileSystem = fileSystem;
            _fileVersionHelper = fileVersionHelper;
            _logger = logger;
            _printerFactory = printerFactory;
            _jmInstallerUploadFilesPath = configurationWrapper.AppSettings["JmUploadFilePath"];
            // A missing or empty setting falls back to the user temp folder.
            if (string.IsNullOrEmpty(_jmInstallerUploadFilesPath)) { _jmInstallerUploadFilesPath = Path.GetTempPath(); }
            // Expansion runs after the fallback, so a setting such as `%ProgramData%\Jobs` becomes
            // an absolute path before the folder is checked and created.
            _jmInstallerUploadFilesPath = Environment.ExpandEnvironmentVariables(_jmInstallerUploadFilesPath);
            if (!Directory.Exists(_jmInstallerUploadFilesPath)) { Directory.CreateDirectory(_jmInstallerUploadFilesPath); }
            _cycloneConfig = new CycloneConfiguration(configurationWrapper);
            // The `long` factors keep the product in 64 bits; for example a 4096 MB limit gives
            // 4096 × 1024 × 1024 = 4,294,967,296 bytes, which would overflow a 32-bit int.
            _macAddressMaxFolderSizeInBytes = CDbClr.GetMaxJobsFolderSizeInMB() * 1024L * 1024L;
            _macAddressUploadFilesPath = configurationWrapper.AppSettings["MACUploadFilesPath"];
            // With no setting, a fixed folder on drive C is used; unlike the installer path, this
            // value gets no environment-variable expansion.
            if (string.IsNullOrEmpty(_macAddressUploadFilesPath)) { _macAddressUploadFilesPath = "C:\\MACAddressFiles"; }
            if (!Directory.Exists(_macAddressUploadFilesPath)) { Directory.CreateDirectory(_macAddressUploadFilesPath); }

            _filesNodesMapping = new Dictionary<string, string>();
            _availableResinsColorMap = new Dictionary<string, RGBAColor>();
            _resinNameToDisplayNameDic = new Dictionary<string, string>();
            nLastErrorCode = 0;
            lastErrorCodeKey = "";
        }


        /// <summary>
        /// Left empty; all setup happens in the constructor.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion

        #region IPrinterSpooler members Implementation

        public GetResinTankStatusResult GetResinTanksStatus(GetResinTankStatusParameters parameters)
        {
            return new GetResinTankStatusResult { ResinsTanks = GetResinTanksStatus() };
        }

        public CheckPffAllowedResult CheckPffAllowed()
        {
            return new CheckPffAllowedResult { PffAllowed = _printerFactory.PrinterBridge.CheckPffAllowed() };
        }

        public CheckAdvancePffResult CheckIsAdvancePff()
        {
            return new CheckAdvancePffResult { IsAdvancePff = _printerFactory.PrinterBridge.CheckIsAdvancePff() };
        }

        public GetAvailableSlicersResult GetAvailableSlicers()
        {
            // `as` gives null rather than throwing when the bridge returns some other collection
            // type, so callers may receive a null map.
            return new GetAvailableSlicersResult { AvailableSlicers = _printerFactory.PrinterBridge.GetAvailableSlicers() as Dictionary<string, uint> };
        }

        public BasicOperationResult BuildFromFile(BuildTrayBasicParameters parameters)
        {
            // The new GUID becomes the job's own id in `AddJob`, while `parameters.TrayToken`
            // names the uploaded file; a restart therefore creates a fresh job id for the same
            // file.
            var trayToken = Guid.NewGuid().ToString();
            string pathToCheck = GetAbsoluteJobPath(parameters.TrayToken);
            // Existence is checked before the try block, so a missing file produces a failed
            // result with a message instead of an exception reaching the caller.
            bool isFileExists = _fileSystem.FileExists(pathToCheck);
            IsGPUSupported = true;
            BasicOperationResult result;

            try
            {
                if (isFileExists)
                {
                    result = new BasicOperationResult
                    {
                        IsSuccess = true,
                        JobId = _jobSpoolerInstance.AddJob(trayToken,
                                           parameters.TrayToken,
                                           parameters.MacAddress,
                                           parameters.HostName, parameters.TrayFlags,
                                           parameters.TrayName,
                                           _resinNameToDisplayNameDic,
                                           parameters.PrintStartDelaySeconds, parameters.WasteEstimationInGrams)
                    };
                }
                else
                {
                    var error = "BuildFromFile failed. JobFile '" + parameters.TrayToken + "' is missing. AddJob will be canceled.";
                    _logger.Error(error);
                    result = new BasicOperationResult { IsSuccess = false, ErrorMessage = error };
                }
            }
            catch (UnSupportedGPUException supException)
            {
                IsGPUSupported = false;
                _logger.Error("BuildFromFile failed.", supException);
                result = new BasicOperationResult { IsSuccess = false, ErrorMessage = supException.Message };
            }
            catch (Exception e)
            {
                _logger.Error("BuildFromFile failed.", e);
                result = new BasicOperationResult { IsSuccess = false, ErrorMessage = e.Message };
            }

            return result;
        }

        public void UpgradeJMVersion(UpgradeJMVersionParameters parameters, string machineName, string currentInstalledVersion)
        {

            // `JmToken` is the `FileToken` that `UploadFile` returned for the job-manager key,
            // that is the GUID-prefixed name saved under `JMInstallerPathToUpload`.
            var fullPath = SecurePath.Combine(JMInstallerPathToUpload, parameters.JmToken);

            _logger.Info("Going to install JM from path: {0}", fullPath);

            try
            {
                _logger.Info("Checking if we already have this version installed");
                var installingVersion = _fileVersionHelper.GetVersionString(fullPath);
                if (currentInstalledVersion.StartsWith(installingVersion))
                {
                    _logger.Error("This version is already installed, aborting....");
                    return;
                }
                else
                    _logger.Info("Going to upgrade version {0} to {1}", currentInstalledVersion, installingVersion);
            }
            catch 
            {
                _logger.Info("Failed to check if we already have this version installed, continuing with the upgrade..");
            }

            var currentIp = GetPrinterIp();

            _logger.Info("Checking if the file is signed by Brisavia..");

            try
            {
                // Reads the certificate from the file's embedded signature and builds its chain
                // with online revocation checking. Expired certificates and unknown revocation
                // status are accepted. The subject must contain a fixed organisation name. Any
                // failure here, including a file with no signature, ends in the catch below, so
                // the installer is never launched.
                var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(fullPath));
                var chain = new X509Chain();
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid
                                                      | X509VerificationFlags.IgnoreEndRevocationUnknown
                                                      | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
                if (!chain.Build(cert) || !cert.Subject.Contains("Brisavia"))
                {
                    _logger.Error("Trying to use unauthorized installer!");
                    throw new Exception("Trying to use unauthorized installer!");
                }
            }
            catch (Exception e)
            {
                // The exception thrown above is caught here as well, so callers always see the
                // same generic message whether the chain failed, the subject did not match or
                // reading the signature threw.
                _logger.Error("Failed to check if the file is signed!", e.Message);
                throw new Exception("Trying to use unauthorized installer!");
            }


            var startInfoArgs = string.Format("-s -v -qn /printerIp \"{0}\" /printerType \"{1}\" ", currentIp, machineName);

            _logger.Info("Going to change the JM version with arguments: \n " + startInfoArgs);

            // The bridge's logger is released before the new process starts.
            _printerFactory.PrinterBridge.ReleaseLogger();

            // The installer is started without waiting for it to exit; the method returns once the
            // process has been launched and reports nothing about whether the install succeeded.
            Process.Start(new ProcessStartInfo
            {
                Arguments = startInfoArgs,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = fullPath,
                UseShellExecute = false
            });
        }

        public ePrepareTrayForPrint PrepareTrayForPrint(string trayId)
        {
            // `res` starts as `Success` and is never changed, so an empty `trayId` or a failed
            // model lookup also returns `Success` without touching any files.
            var res = ePrepareTrayForPrint.Success;
            if (!string.IsNullOrEmpty(trayId) && _jobSpoolerInstance.GetJobModelData(trayId, out var trayToken, out var trayName, out var printAllowed, out bool isPff) == eErrorCode.Success)
            {
                if (!printAllowed)
                {
                    // A job not allowed to print is skipped before the unpack folder is wiped or
                    // any space is freed.
                    return ePrepareTrayForPrint.Skip;
                }

                //unpack file
                _fileSystem.SafeDeleteDirectory(DirToUnzip, true);
                string trayFilePath = GetAbsoluteJobPath(trayToken);

                // The uncompressed size, not the archive size, is reserved, because that is how
                // much unpacking will add inside the same capped folder.
                long uncompressedFileSize = _fileSystem.GetUncompressedZipFileSize(trayFilePath);
                FreeJobQueueSpaceIfNeeded(uncompressedFileSize);
                TrayNode tray;
                bool trayCreated;

                // Non-PFF jobs are unpacked into `DirToUnzip`; PFF jobs are built by the bridge
                // directly from the archive path, without that folder.
                if (isPff == false)
                {
                    trayCreated = UnpackTrayFromFile(trayFilePath, DirToUnzip, trayId, trayName, out tray);
                }
                else
                {
                    trayCreated = CreatePffTrayFromFile(trayFilePath, trayId, out tray);
                }

                if (trayCreated == false)
                {
                    return ePrepareTrayForPrint.Error;
                }

                // store the path in the tray, so we can utilize this info, later on, in case that we need to restart the print...
                tray.FileId = trayToken;
            }
            
            return res;
        }

        public BuildResult Build(BuildParameters parameters)
        {
            BuildResult result = new BuildResult();
            _logger.Info("********** Changing job status to processing **********");
            // The spooler must accept the `Print` operation before the bridge is asked to print;
            // if it refuses, the printer is never touched.
            result.ErrNo = _jobSpoolerInstance.Execute(JobOpCode.Print, parameters.TrayId, parameters.MacAddress);
            
            if (result.ErrNo == eErrorCode.Success)
            {
                result.IsSuccess = TrayPrint(parameters.PrintQuality, parameters.TrayName);
            }
            else
            {
                _logger.Info("Failed to execute Print, return value: {0}", result.ErrNo.ToString());
                // The spooler's own code appears only in the log; callers always get
                // `JobOperationFailure` for any refusal.
                result.ErrNo = eErrorCode.JobOperationFailure;
                result.IsSuccess = false;
            }

            return result;
        }

        /// <summary>
        /// Upload files for print
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public UploadFileResult UploadFile(UploadFileParameters parameters, TrayMetadata currentSetupMetadata)
        {
            // Every exception, including the unsupported-type ones thrown below, is logged by the
            // catch at the end and rethrown, so failures reach the caller as exceptions, while
            // space and validation problems come back as error codes.
            try
            {
                _logger.Warn("UploadFile STARTED");


                var fileName = parameters.FileName;
                string fullPath;

                // Backward compatibility to versions prior to 18.4
                if (parameters.FileTypeKey == null)
                    switch (Path.GetExtension(fileName).ToLower())
                    {
                        case ".objzf":
                            parameters.FileTypeKey = OBJZF_FILE;
                            break;
                        case ".exe":
                            parameters.FileTypeKey = JOB_MANAGER_BACKOFFICE_KEY;
                            break;
                        default:
                            // With no type key, any extension other than `.objzf` or `.exe`
                            // (compared in lower case) is rejected.
                            throw new Exception("Trying to upload unsupported file type.");
                    }

                UploadFileResult result;
                // The three installer and calibration keys use their own save routines and file
                // names; only job files and job-manager installers get the GUID-prefixed name
                // built below.
                if (parameters.FileTypeKey == CYCLONE_BACKOFFICE_KEY)
                    result = SaveCycloneInstaller(parameters);
                else if (parameters.FileTypeKey == PRINTER_SOFTWARE_AUTOMATIC_TRANSFER_BACKOFFICE_KEY)
                {
                    result = SavePrinterSoftwareInstaller(parameters);
                }
                else if (parameters.FileTypeKey == TAVOR_CALIBRATION_FILE)
                {
                    result = SaveTavorCalibrationFile(parameters);
                }
                else
                {
                    var guid = Guid.NewGuid();
                    // "tray.objzf" becomes "~" followed by a new GUID, "_" and "tray.objzf", so
                    // repeated uploads with the same name never overwrite each other; this full
                    // name is the token returned to the caller.
                    fileName = "~" + guid.ToString() + "_" + fileName;

                    switch (parameters.FileTypeKey)
                    {
                        case OBJZF_FILE:
                            fullPath = SecurePath.Combine(MacAddressPath, fileName);
                            // The space check uses the size declared in the request, before any
                            // bytes are written, so an upload that cannot fit leaves nothing on
                            // disk.
                            if (!FreeJobQueueSpaceIfNeeded(parameters.FileSize))
                            {
                                _logger.Info("Uploading file: FreeJobQueueSpaceIfNeeded eUploadFileError.InsufficientSpace");
                                return new UploadFileResult { OperationSucceeded = false, ErrorCode = eUploadFileError.InsufficientSpace };
                            }

                            _logger.Info("Uploading file: " + fileName + ", to: " + fullPath);
                            _fileSystem.SaveFile(fullPath, parameters.FileStream, parameters.FileCheckSum);
                            // Validation needs the saved file because the bridge reads the
                            // metadata out of the archive path; on any failure the file is deleted
                            // so it cannot later be counted as a ghost file or a job.
                            var uploadResult = ValidateObjzf(fullPath, currentSetupMetadata);
                            if (uploadResult != eUploadFileError.Success)
                            {
                                _logger.Warn($"UploadFile ValidateObjzf error {uploadResult}");
                                _fileSystem.SafeDelete(fullPath);
                                return new UploadFileResult { OperationSucceeded = false, ErrorCode = uploadResult };
                            }
                            break;
                        case JOB_MANAGER_BACKOFFICE_KEY:
                            fullPath = SecurePath.Combine(JMInstallerPathToUpload, fileName);
                            _logger.Info("Uploading file: " + fileName + ", to: " + fullPath);
                            _fileSystem.SaveFile(fullPath, parameters.FileStream, parameters.FileCheckSum);
                            break;
                        default:
                            _logger.Warn("UploadFile Trying to upload unsupported file type '" + parameters.FileTypeKey + "' - file path '" + parameters.FileName + "'");
                            throw new Exception("Trying to upload unsupported file type '" + parameters.FileTypeKey + "' - file path '" + parameters.FileName + "'");
                    }

                    // The caller keeps this token; `BuildFromFile` and `GetAbsoluteJobPath` later
                    // resolve it against the folder chosen above.
                    result = new UploadFileResult { FileToken = fileName, OperationSucceeded = true };
                }

                _logger.Warn("UploadFile FINISHED");
                return result;
            }
            catch (Exception ex)
            {
                _logger.Error($"UploadFile {ex}");
                throw;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: a skip flag on this setup, missing metadata in the file, a
        /// skip flag inside the file, machine id, then version. The first that applies decides the
        /// result.
        /// </summary>
        public eUploadFileError ValidateObjzf(string objzfPath, TrayMetadata currentSetupMetadata)
        {
            if (currentSetupMetadata.SkipValidation)
            {
                _logger.Info("Metadata validation of [" + objzfPath +
                             "] skipped. JM is running in dev mode (from visual studio)");
                return eUploadFileError.Success;
            }

            TrayMetadata objzfMetadata = _printerFactory.PrinterBridge.GetMetadataFromTrayFile(objzfPath);

            if (objzfMetadata == null)
            {
                _logger.Error("Metadata validation of [" + objzfPath + "] failed. Metadata file is missing.");
                return eUploadFileError.MetadataFileIsMissing;
            }

            if (objzfMetadata.SkipValidation)
            {
                _logger.Info("Metadata validation of [" + objzfPath + "] skipped. Metadata.json inside obzjf has SkipValidation flag turned");
                return eUploadFileError.Success;
            }

            // `string.Equals` here is ordinal and case-sensitive; two null ids count as equal and
            // pass.
            if (!string.Equals(objzfMetadata.MachineId, currentSetupMetadata.MachineId))
            {
                _logger.Error($"Metadata validation of [{objzfPath}] failed. Wrong MachineId. JM MachineId: {currentSetupMetadata.MachineId}, Obzjf MachineId: {objzfMetadata.MachineId}");
                return eUploadFileError.WrongMachineId;
            }

            // Only major and minor are compared: setup "18.4.1" accepts a file made by "18.4.7"
            // but rejects "18.5.0". A null or malformed version string makes the `Version`
            // constructor throw instead of returning an error code.
            var jmCurrentVersion = new Version(currentSetupMetadata.ApiServiceVersion);
            var objzfUploadVersion = new Version(objzfMetadata.ApiServiceVersion);
            if (jmCurrentVersion.Major != objzfUploadVersion.Major || jmCurrentVersion.Minor != objzfUploadVersion.Minor)
            {
                _logger.Error("Metadata validation of [" + objzfPath + "] failed. Wrong Version. JM Version: " +
                              jmCurrentVersion + ", Obzjf Version: " + objzfUploadVersion);
                return eUploadFileError.WrongVersion;
            }

            _logger.Info("Metadata validation of [" + objzfPath + "] completed.");
            return eUploadFileError.Success;
        }

        /// <summary>
        /// Runs in two stages. First it deletes files under the upload root that no job references,
        /// then emptied folders. If the root still leaves `requiredFreeSpaceBytes` or less under
        /// the cap, it deletes out-of-order job files, oldest print start first, until enough space
        /// exists. Returns false when the size cannot be read or nothing remains to delete.
        /// </summary>
        public bool FreeJobQueueSpaceIfNeeded(long requiredFreeSpaceBytes = 0)
        {
            //=== Relinquish stage: Delete ghost and unwanted files from printjobs folder ===

            if (MacAddressMaxFolderSizeInBytes == 0) { return true; }

            //jobsList should be sorted by last print time.
            IList<JobDescriptor> jobsList = _jobSpoolerInstance.GetJobsSortedCopy(null);

            //protectedPaths is a list of absolute paths that are filtered out (not included for deletion, except for ghost files clean up).
            //the rational is to keep users job history if possible, and to do so, we skip their jobs.
            IList<string> protectedPaths =
                jobsList
                    .Select(job => job.FileToken)
                    .Select(jobPath => GetAbsoluteJobPath(jobPath).ToLower()).ToList();

            // First:  clean ghost files (printjob577b081e-3f3f-475a-939b-ca72b4a2f52f.objzf for example)
            var allJobFiles = _fileSystem.GetFilesSafe(MacAddressPath, "*.*", SearchOption.AllDirectories);
            // Both sides of the comparison are lower-cased, so a job path differing only in case
            // still protects its file; anything under the unpack folder is kept because a tray may
            // be prepared from it.
            foreach (var jobFile in allJobFiles)
            {
                FileInfo fi = new FileInfo(jobFile);
                string dir = Path.GetDirectoryName(jobFile);
                if (!protectedPaths.Contains(jobFile.ToLower()) && !dir.ToLower().StartsWith(DirToUnzip.ToLower()))
                {
                    try
                    {
                        // Locked files are passed over quietly and remain for a later pass; an
                        // exception while deleting is only logged and does not stop the loop.
                        if (!fi.IsFileLocked())
                        {
                            long size = fi.Length;
                            if (_fileSystem.SafeDelete(jobFile))
                            {
                                _logger.Warn($"Removed ghost file: {jobFile}. Size: {size}bytes.");
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        _logger.Error("Failed to delete ghost file.", exp);
                    }
                }
            }
            // Folders are removed with the `false` flag, unlike the `true` used to wipe the unpack
            // folder; the log treats each removal as an empty ghost folder.
            var dirs = _fileSystem.GetDirectoriesSafe(MacAddressPath, "*", SearchOption.AllDirectories);

            foreach (var dir in dirs)
            {
                if (_fileSystem.SafeDeleteDirectory(dir, false))
                {
                    _logger.Warn($"Removed empty ghost directory: {dir}");
                }
            }

            //Second: Only keep known jobs in the jobJson, and fill them into a job queue

            // Obtain current available space on folder
            long currentFolderSize = _fileSystem.GetDirectorySize(MacAddressPath);
            // A negative size is treated as a failed measurement, and the method reports failure
            // without deleting any job history.
            if (currentFolderSize < 0) { return false; }

            //calculated available space on folder
            long availableSpace = MacAddressMaxFolderSizeInBytes - currentFolderSize;
            //ignore deletions if we have enough space.
            if (availableSpace > requiredFreeSpaceBytes) { return true; }

            // Reached when available ≤ required. With cap 1,000, folder size 900 and required 300,
            // available is 100 and deletion starts. If available equals required, the loop below
            // never runs and true is returned after logging.
            _logger.Info($"Free up activated. required: {requiredFreeSpaceBytes}bytes, available on folder: {availableSpace}bytes. Folder limit: {MacAddressMaxFolderSizeInBytes}.");

            // A file token still used by any job that is not `OUT_OF_ORDER` is never deleted, even
            // if an out-of-order job shares it.
            var protectedFiles = new HashSet<string>(jobsList.Where(job => job.Order != JobOrder.OUT_OF_ORDER).Select(job => job.FileToken));

            // Sorting newest first and then `Distinct` keeps each token at its latest start time;
            // `Reverse` then turns the queue oldest first, so the oldest history is removed first.
            // Tokens whose file no longer exists are dropped.
            Queue<FileInfo> jobsToDelete = new Queue<FileInfo>(
                jobsList
                    .Where(job => job.Order == JobOrder.OUT_OF_ORDER)
                    .OrderByDescending(job => job.PrintActualStartTime)
                    .Select(job => job.FileToken)
                    .Distinct().Reverse()
                    .Where(jobPath=> !protectedFiles.Contains(jobPath))
                    .Select(jobPath=> new FileInfo(GetAbsoluteJobPath(jobPath)))
                    .Where(jobFile => jobFile.Exists)
            );

            // Calculate actual job history size
            long jobHistorySizeInBytes = jobsToDelete.Sum(job=> job.Length);
            // The history total is only logged; the loop below stops on space and queue length,
            // not on this figure.
            _logger.Info($"Deleting old jobs. required: {requiredFreeSpaceBytes}bytes, available on disk: {availableSpace}bytes, history size: {jobHistorySizeInBytes}");

            //Detect how each deletion will affect total size, and pick up how many jobs we really need to delete.
            while (availableSpace < requiredFreeSpaceBytes)
            {
                // If the queue runs dry while space is still short, the files already removed stay
                // removed and the method reports failure.
                if (jobsToDelete.Count == 0)
                {
                    _logger.Error("Freeup space failed. Nothing left to free.");
                    return false;
                }
                // Each file is taken off the queue whether or not its deletion works, so a file
                // that cannot be deleted is tried once and the loop still ends.
                FileInfo fileInfo = jobsToDelete.Dequeue();
                if (_fileSystem.SafeDelete(fileInfo.FullName))
                {
                    // The job's folder is removed with the `false` flag after its file goes, the
                    // same call the ghost pass uses for emptied folders.
                    _fileSystem.SafeDeleteDirectory(fileInfo.DirectoryName, false);
                    _logger.Warn($"Freed up archived job: {fileInfo.Name}. Size: {fileInfo.Length}bytes.");
                    // `Length` still works after deletion because the `FileInfo` cached its state
                    // when `Exists` and `Length` were read while the queue was built and summed.
                    availableSpace += fileInfo.Length;
                    jobHistorySizeInBytes -= fileInfo.Length;
                }
            }

            _logger.Info($"Freed up historical jobs. New available: {availableSpace}bytes.");
            return true;
        }

        /// <summary>
        /// Stores an MSI installer under a name built from its version. A repeat upload with the
        /// same checksum is left as it is. Otherwise the new file replaces any same-named one, and
        /// every older installer is deleted except the one that was newest before this upload.
        /// </summary>
        private UploadFileResult SaveCycloneInstaller(UploadFileParameters parameters)
        {
            using (var installerTempFile = _fileSystem.SaveTempFile(parameters.FileStream, parameters.FileCheckSum, "CycloneInstaller"))
            {
                if (installerTempFile == null)
                {
                    Logger.Instance.Error("CycloneInstallerUpload: Failed to save received installer as temporary file. Check for details in previous log entries");
                    return new UploadFileResult() { OperationSucceeded = false, ErrorCode = eUploadFileError.FailedToSaveTemporaryFile };
                }

                var zeroVersion = new Version(0, 0, 0, 0);
                var installerVersion = _fileSystem.GetMsiVersion(installerTempFile.FilePath);
                if (installerVersion == null || installerVersion == zeroVersion)
                {
                    Logger.Instance.Error($"CycloneInstallerUpload: failed to get MSI version file. Leaving received installer as temporary file '{installerTempFile}'");
                    return new UploadFileResult() { OperationSucceeded = false, ErrorCode = eUploadFileError.FailedToSaveTemporaryFile };
                }

                string newInstallerFinalFileName = $"CycloneInstaller-{installerVersion}.msi";
                string newInstallerFinalFilePath = _cycloneConfig.CycloneInstallationUploadDir + "\\" + newInstallerFinalFileName;
                // A same-named file whose MD5 matches the sent checksum counts as the same
                // installer; the temporary copy is discarded when the `using` block ends and
                // success is reported.
                if (_fileSystem.FileExists(newInstallerFinalFilePath) && _fileSystem.VerifyFileMD5Checksum(newInstallerFinalFilePath, parameters.FileCheckSum))
                {
                    Logger.Instance.Info("CycloneInstallerUpload: installer file '" + newInstallerFinalFilePath + "' was sent again with matching hash. Leave the file as-is and report success transfer.");
                }
                else
                {
                    // Save previous (latest, hopefully) MSI version (if exists in the destination path)
                    var installers = SearchCycloneInstallers();
                    // The search runs before the move, so the newest installer here is the one
                    // that was already on disk, never the file just uploaded.
                    var latestInstaller = FindLatestInstaller(installers);

                    // The existing file is deleted first so the move can take its name; this only
                    // happens when the checksum differed or the file was absent.
                    _fileSystem.SafeDelete(newInstallerFinalFilePath);
                    installerTempFile.Move(newInstallerFinalFilePath);
                    Logger.Instance.Info($"CycloneInstallerUpload: successfully saved installer version '{installerVersion}' at '{newInstallerFinalFilePath}'");


                    // With 1.0, 1.1 and 1.2 on disk and 1.3 uploaded, 1.0 and 1.1 are deleted,
                    // leaving 1.2 and 1.3. Re-sending 1.1 with new content keeps 1.2, replaces 1.1
                    // and deletes 1.0.
                    var oldInstallerPathsToDelete = installers.Where(c => c != latestInstaller && c.FilePath != newInstallerFinalFilePath).Select(c => c.FilePath).ToArray();
                    foreach (var oldInstallerPath in oldInstallerPathsToDelete)
                    {
                        Logger.Instance.Info($"CycloneInstallerUpload: deleting an old installer '{oldInstallerPath}'");
                        _fileSystem.SafeDelete(oldInstallerPath);
                    }
                }
                // The token is the versioned file name, not the uploaded name.
                return new UploadFileResult() { OperationSucceeded = true, FileToken = newInstallerFinalFileName };
            }
        }
        /// <summary>
        /// Overwrites the calibration file of the same name in the calibration upload folder; there
        /// is no version handling and no pruning.
        /// </summary>
        private UploadFileResult SaveTavorCalibrationFile(UploadFileParameters parameters)
        {
            string fullPath = SecurePath.Combine(_cycloneConfig.CalibrationFileUploadDir, parameters.FileName);

            using (var backupCalibrationFile = new MemoryStream())
            {
                // The whole upload is copied into memory before the existing file is deleted, so
                // the incoming stream has been fully read first.
                parameters.FileStream.CopyTo(backupCalibrationFile);
                _logger.Info("Uploading file: " + parameters.FileName + ", to: " + fullPath);
                _fileSystem.SafeDelete(fullPath);
                _fileSystem.SaveFile(fullPath, backupCalibrationFile, parameters.FileCheckSum);
                return new UploadFileResult() { FileToken = parameters.FileName, OperationSucceeded = true };
            }
        }

        /// <summary>
        /// Same pattern as the MSI branch but for EXE installers: there is no same-checksum
        /// short-circuit, and the returned token is the original uploaded name rather than the
        /// versioned one.
        /// </summary>
        private UploadFileResult SavePrinterSoftwareInstaller(UploadFileParameters parameters)
        {
            var tempSaveDir = _cycloneConfig.CycloneInstallationUploadDir;

            // The upload folder itself is passed as the third argument, where the MSI branch
            // passes a name.
            using (var installerTempFile = _fileSystem.SaveTempFile(parameters.FileStream, parameters.FileCheckSum, tempSaveDir))
            {
                if (installerTempFile == null)
                {
                    Logger.Instance.Error("JMBundleInstallerUpload: Failed to save received installer as temporary file. Check for details in previous log entries");
                    return new UploadFileResult() { OperationSucceeded = false, ErrorCode = eUploadFileError.FailedToSaveTemporaryFile };
                }

                var installerVersion = _fileSystem.GetExeVersion(installerTempFile.FilePath);
                var zeroVersion = new Version(0, 0, 0, 0);
                if (installerVersion == null || installerVersion == zeroVersion)
                {
                    Logger.Instance.Error(
                        $"JMBundleInstallerUpload: failed to get EXE version file. Leaving received installer as temporary file '{installerTempFile}'");
                    return new UploadFileResult() { OperationSucceeded = false, ErrorCode = eUploadFileError.FailedToSaveTemporaryFile };
                }

                string newInstallerFinalFileName = $"PolyJetJobManagerInstaller-{installerVersion}.exe";

                // The final name comes from the version, so uploading the same version again
                // always replaces the earlier file.
                string newInstallerFinalFilePath = tempSaveDir + "\\" + newInstallerFinalFileName;
                // The search covers `*.exe` in the same folder the MSI branch uses, and runs
                // before the move, so the newest is a pre-existing installer.
                var installers = SearchJMInstallers();
                var latestInstaller = FindLatestInstaller(installers);

                _fileSystem.SafeDelete(newInstallerFinalFilePath);
                installerTempFile.Move(newInstallerFinalFilePath);

                Logger.Instance.Info(
                    $"JMBundleInstallerUpload: successfully saved installer version '{installerVersion}' at '{newInstallerFinalFilePath}'");

                // Keeps the newly moved installer and the newest one found before it, and deletes
                // every other EXE in that folder; for example, with 2.0 and 2.1 on disk and 2.2
                // uploaded, only 2.0 goes.
                var oldInstallerPathsToDelete = installers.Where(jm => jm != latestInstaller && jm.FilePath != newInstallerFinalFilePath).Select(jm => jm.FilePath).ToArray();
                foreach (var oldInstallerPath in oldInstallerPathsToDelete)
                {
                    Logger.Instance.Info($"JMBundleInstallerUpload: deleting an old installer '{oldInstallerPath}'");
                    _fileSystem.SafeDelete(oldInstallerPath);
                }

                return new UploadFileResult() { FileToken = parameters.FileName, OperationSucceeded = true };
            }
        }

        private InstallerInfo FindLatestInstaller(InstallerInfo[] cycloneInstallers)
        {
            if (cycloneInstallers.Length == 0) return null;
            Version latestVersion = new Version(0, 0, 0, 0);
            InstallerInfo latestResult = null;
            for (int i = 0; i < cycloneInstallers.Length; i++)
            {
                var installer = cycloneInstallers[i];
                if (installer.Version > latestVersion)
                {
                    latestResult = installer;
                    latestVersion = installer.Version;
                }
            }
            return latestResult;
        }

        private InstallerInfo[] SearchCycloneInstallers()
        {
            var installerFilePaths = _fileSystem.GetFilesSafe(_cycloneConfig.CycloneInstallationUploadDir, "*.msi", SearchOption.TopDirectoryOnly);
            var installerFileVersions = installerFilePaths.Select(installer => _fileSystem.GetMsiVersion(installer)).ToArray();
            // `Zip` pairs each path with the version read at the same index, so every
            // `InstallerInfo` carries its own file's version.
            return installerFilePaths.Zip(installerFileVersions, ((installer, version) => new InstallerInfo(installer, version))).ToArray();
        }

        private InstallerInfo[] SearchJMInstallers()
        {
            var installerFilePaths = _fileSystem.GetFilesSafe(_cycloneConfig.CycloneInstallationUploadDir, "*.exe", SearchOption.TopDirectoryOnly);
            var installerFileVersions =
                installerFilePaths.Select(installer => _fileSystem.GetExeVersion(installer)).ToArray();
            return installerFilePaths
                .Zip(installerFileVersions, ((installer, version) => new InstallerInfo(installer, version)))
                .ToArray();
        }

        public bool RefreshEmbeddedLimitedParameters(out int enableModes,out List<ResinTank> resinTanksStatus)
        {
            return _printerFactory.PrinterBridge.RefreshReducedEmbeddedParameters(out enableModes,out resinTanksStatus);
        }

        /// <summary>
        /// Without parameters the job type passed to the bridge is -1.
        /// </summary>
        public ReadEmbeddedParametersResult ReadEmbeddedParameters(ReadEmbeddedParametersParameters parameters = null)
        {
            return new ReadEmbeddedParametersResult
            {
                EMParameters = ReadEmbeddedParameters(parameters != null ? parameters.JobTypeId : -1)
            };
        }
        public ReadLicenseInfoResult ReadLicenseInfo(ReadLicenseInfoParameters parameters = null)
        {
            return new ReadLicenseInfoResult
            {
                licenseInfoClass = ReadLicenseInfo()
            };
        }
        public ReadPrinterHistoryResult ReadPrinterHistoryData(ReadPrinterHistoryParameters parameters)
        {
            ReadPrinterHistoryResult result = new ReadPrinterHistoryResult();

            // A missing watermark reads as "0", meaning no lower bound is given to the bridge.
            if (string.IsNullOrEmpty(parameters.waterMark))
            {
                parameters.waterMark = "0";
            }
            // Only turn-on and machine-reset entries are requested; their numeric ids are joined
            // into one comma-separated filter, for example "3, 7" if the enum values were 3 and 7.
            var historyEventTypesInclusionFilter = string.Join(", ", new List<int> { (int)HistoryPageTypeEnum.TurnOn, (int)HistoryEventTypeEnum.MachineReset });

            result.printerHistoryParameters = _printerFactory.PrinterBridge.ReadPrinterHistoryData(parameters.waterMark, GetPrinterTypeId(), historyEventTypesInclusionFilter, MacAddressPath, parameters.limit);
            result.waterMark = parameters.waterMark;

            // The returned watermark becomes the newest `CreateTime` in this batch, so the next
            // call can resume after it. With items at 100 and 250 it becomes "250"; an empty batch
            // or a maximum of 0 or less echoes the input watermark.
            if (result.printerHistoryParameters.PrinterHistoryParametersSetData != null && result.printerHistoryParameters.PrinterHistoryParametersSetData.Count != 0)
            {
                var maxUpdateTime = result.printerHistoryParameters.PrinterHistoryParametersSetData.Select(item => item.CreateTime);
                if (maxUpdateTime.Any())
                {
                    var maxUpdateTimeValue = maxUpdateTime.Max();
                    if (maxUpdateTimeValue > 0)
                    {
                        result.waterMark = maxUpdateTimeValue.ToString();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The bridge is stopped only after the spooler accepts the stop; a bridge failure is
        /// reported as `JobOperationFailure`.
        /// </summary>
        public eErrorCode JobStop(JobSpecificBaseParameters parameters)
        {
            eErrorCode result = _jobSpoolerInstance.Execute(JobOpCode.Stop, parameters.Token, parameters.MacAddress);

            if (result == eErrorCode.Success)
            {
                if (TrayStop())
                {
                    return eErrorCode.Success;
                }
                else
                {
                    return eErrorCode.JobOperationFailure;
                }
            }

            return result;
        }

        /// <summary>
        /// A restart re-adds the job's original file as a new job through `BuildFromFile`, reusing
        /// its token, name, flags and waste estimate; no start delay is set, so the property's
        /// default applies.
        /// </summary>
        public eErrorCode JobRestart(JobSpecificRestartParameters parameters)
        {
            eErrorCode errNo = _jobSpoolerInstance.CanBeRestarted(parameters.Token);
            if (errNo == eErrorCode.Success)
            {
                errNo = _jobSpoolerInstance.GetFileToken(parameters.Token, out string fileToken, out string jobName, out int flags, out float wasteEstimation);
                if (errNo == eErrorCode.Success)
                {
                    var buildParams = new BuildTrayBasicParameters
                    {
                        TrayToken = fileToken,
                        MacAddress = parameters.MacAddress,
                        TrayName = jobName,
                        HostName = parameters.HostName,
                        TrayFlags = flags,
                        WasteEstimationInGrams = wasteEstimation
                    };

                    var buildFromTrayBasicResult = BuildFromFile(buildParams);
                    // `BuildFromFile` builds a result on every path, so this branch is not taken
                    // with the code above.
                    if (buildFromTrayBasicResult == null)
                    {
                        return eErrorCode.JobNotFound;
                    }
                    if (!buildFromTrayBasicResult.IsSuccess)
                    {
                        return eErrorCode.JobOperationFailure;
                    }

                    return eErrorCode.Success;
                }

                return errNo;
            }

            return errNo;

        }

        public eErrorCode JobDelete(JobDeleteParameters parameters)
        {
            eErrorCode result = _jobSpoolerInstance.Execute(JobOpCode.Delete, parameters.JobId, parameters.MacAddress);

            // When the deleted job is the one printing, the delete also stops it through
            // `JobStop`, and the stop's outcome becomes the result.
            if (result == eErrorCode.CurrentJobIsDeleted)
            {
                var stopRequest = new JobSpecificBaseParameters { Token = parameters.JobId };
                stopRequest.MacAddress = parameters.MacAddress;
                return JobStop(stopRequest);
            }

            return result;
        }

        public eErrorCode JobMoveUp(JobSpecificBaseParameters parameters)
        {
            // `TrayMoveUp` always returns true, so the result here depends only on the spooler's
            // `Execute` code; the same holds for the other three move operations.
            eErrorCode result = _jobSpoolerInstance.Execute(JobOpCode.MoveUp, parameters.Token, parameters.MacAddress);
            if (result == eErrorCode.Success)
            {
                if (TrayMoveUp(parameters.Token))
                {
                    return eErrorCode.Success;
                }
                else
                {
                    return eErrorCode.JobOperationFailure;
                }
            }

            return result;
        }

        public eErrorCode JobMoveDown(JobSpecificBaseParameters parameters)
        {
            eErrorCode result = _jobSpoolerInstance.Execute(JobOpCode.MoveDown, parameters.Token, parameters.MacAddress);
            if (result == eErrorCode.Success)
            {
                if (TrayMoveDown(parameters.Token))
                {
                    return eErrorCode.Success;
                }
                else
                {
                    return eErrorCode.JobOperationFailure;
                }
            }

            return result;
        }

        public eErrorCode JobMoveTop(JobSpecificBaseParameters parameters)
        {
            eErrorCode result = _jobSpoolerInstance.Execute(JobOpCode.MoveTop, parameters.Token, parameters.MacAddress);
            if (result == eErrorCode.Success)
            {
                if (TrayMoveTop(parameters.Token))
                {
                    return eErrorCode.Success;
                }
                else
                {
                    return eErrorCode.JobOperationFailure;
                }
            }

            return result;
        }

        public eErrorCode JobMoveBottom(JobSpecificBaseParameters parameters)
        {
            eErrorCode result = _jobSpoolerInstance.Execute(JobOpCode.MoveBottom, parameters.Token, parameters.MacAddress);

            if (result == eErrorCode.Success)
            {
                if (TrayMoveBottom(parameters.Token))
                {
                    return eErrorCode.Success;
                }
                else
                {
                    return eErrorCode.JobOperationFailure;
                }
            }

            return result;
        }

        public eErrorCode JobResume(JobSpecificResumeParameters parameters)
        {
            // The slice number is cast to int for the spooler call.
            return _jobSpoolerInstance.Execute(JobOpCode.Resume, parameters.Token,
                parameters.MacAddress, (int)parameters.SliceNo);
        }

        /// <summary>
        /// The spooler's return code is discarded and `Success` is always reported.
        /// </summary>
        public eErrorCode JobSetNewStartDelay(JobSpecificRescheduleParameters parameters)
        {
            _jobSpoolerInstance.Execute(JobOpCode.SetNewStartDelay, parameters.Token, parameters.MacAddress, parameters.NewStartDelayInSeconds);
            return eErrorCode.Success;
        }

        [Obsolete]
        public eErrorCode JobPause(JobSpecificBaseParameters parameters)
        {
            // Does nothing and always reports the operation as not implemented.
            return eErrorCode.JobFuncNotImplemented;
        }

        public eErrorCode JobDeleteAll(JobsDeleteAllParameters parameters)
        {
            // Passes a null job token, while the private `ClearQueue` passes an empty string for
            // the same operation, and unlike that method it does not stop the printer or delete
            // the tray afterwards.
            return _jobSpoolerInstance.Execute(JobOpCode.DeleteAll, null, parameters.MacAddress);
        }

        public GetJobsListResult GetJobsList(GetJobsListParameters parameters)
        {
            var result = new GetJobsListResult();
            result.Result = GetJobsList(parameters.numberOfArchivedJobs, parameters.fetchSnapshots);
            return result;
        }

        public JobSpoolerStatusResult GetCurrentJob(JobSpecificBaseParameters parameters)
        {
            // Null parameters or an empty token select the current job, as handled in
            // `GetJobStatus`.
            string trayId = parameters != null ? parameters.Token : null;
            var item = GetJobStatus(trayId);
            return new JobSpoolerStatusResult() { Status = item };
        }

        public PrinterStatusResult GetPrinterStatus()
        {
            var result = new PrinterStatusResult();
            _logger.Debug("PrinterSpooler: GetPrinterStatus = {0}", result.PrinterStatus.ToString());
            try
            {
                // A missing current job is reported as still connecting, the same value used for
                // states with no mapping.
                var currentTray = _jobSpoolerInstance.GetCurrentJob(true);
                if (currentTray != null)
                {
                    result.PrinterStatus = ConvertJobStatusToPrinterStatus(currentTray.Status);
                }
                else
                {
                    result.PrinterStatus = ePrinterStatus.GettingConnectedToPrinter;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown to the caller.
                _logger.Error(ex);
                throw ex;
            }

            return result;
        }

        public ePrinterEmStatus GetPrinterEmStatus()
        {
            // The bridge's integer is cast directly, without checking that the value is defined in
            // the enum.
            return (ePrinterEmStatus)_printerFactory.PrinterBridge.GetEmStatus();
        }

        public JobSnapshotResult GetJobSnapshot(JobSpecificBaseParameters parameters)
        {
            var result = new JobSnapshotResult();
            var snapshot = GetJobSnapshot(parameters.Token);
            result.Result = snapshot;
            return result;
        }

        public ClearQueueResult ClearQueue(ClientData parameters)
        {
            var result = new ClearQueueResult();
            result.Result = ClearQueue(parameters.MacAddress);
            return result;
        }

        /// <summary>
        /// The three test methods ignore `trayId` and act on whatever tray the bridge currently
        /// holds; `TestPause` does nothing and reports success.
        /// </summary>
        public bool TestStop(string trayId)
        {
            return TrayStop();
        }
        public bool TestResume(string trayId, uint iFromeSlice)
        {
            return TrayResume(iFromeSlice);
        }
        public bool TestPause(string trayId)
        {
            return true;
        }

        public int GetPrinterTypeId()
        {
            return GetPrinterTypeIdIfAvailable();
        }

        public string GetPrinterIp()
        {
            return _printerFactory.PrinterBridge.GetPrinterIp();
        }
        public bool TrayResume(uint sliceNo)
        {
            return _printerFactory.PrinterBridge.Continue(sliceNo);
        }

        public bool SetTimedLicense(bool OnOff)
        {
            return _printerFactory.PrinterBridge.SetTimedLicense(OnOff);
        }

        public JobPrepEstimatedData GetPrepEstimationData()
        {
            return _printerFactory.PrinterBridge.GetPrepEstimationData();
        }

        public static EstimationDataFromFile GetEstimationDataFromFile(string fileFullPath, int printMode)
        {
            // Static, so it uses `SlicerBridge.PrinterBridge` directly rather than the factory
            // that instance methods go through.
            return SlicerBridge.PrinterBridge.GetEstimationDataFromFile(fileFullPath, printMode);
        }

        public eTrayState GetCurrentBuildStatus(out int currSlice)
        {
            // The bridge returns a pair: the tray state first, then the current slice.
            var buildStatusRes = _printerFactory.PrinterBridge.GetCurrentBuildStatus();
            currSlice = buildStatusRes.Item2;
            return buildStatusRes.Item1;
        }

        public string GetGeneralErrorCodePath()
        {
            return _printerFactory.PrinterBridge.GetGeneralErrorKey();
        }

        public int GetStatus()
        {
            // The error code and its key are read before the status, so `LastErrorCode` and
            // `LastErrorCodeKey` stay consistent with each other for the status returned.
            nLastErrorCode = _printerFactory.PrinterBridge.GetLastError();
            lastErrorCodeKey = _printerFactory.PrinterBridge.GetErrorKey(nLastErrorCode);

            return _printerFactory.PrinterBridge.GetStatus();
        }

        public bool DeleteTray()
        {
            return _printerFactory.PrinterBridge.DeleteTray();
        }

        public List<ServerError> GetServerErrors()
        {
            var res = _printerFactory.PrinterBridge.ReadServerErrors();
            // `as` yields null if the bridge returns another collection type.
            return res as List<ServerError>;
        }

        /// <summary>
        /// Gathers error reports from three sources in order: the bridge, errors queued in the
        /// logger, and one stored crash. It then masks marked parameters in every message. Any
        /// exception returns null instead of a list.
        /// </summary>
        public List<RaygunError> GetErrorsForRaygun()
        {
            try
            {
                var res = _printerFactory.PrinterBridge.ReadErrorsForRaygun();

                //read errors from the logger itself, instead of relying on the getlasterror from simulation/visualization etc.
                Logger.LoggedErrorInfo errorInfo = _logger.GetNextRaygunError();
                // The logger queue is drained until it returns null, so each logged error is
                // reported once.
                while (errorInfo != null)
                {
                    var raygunError = new RaygunError(errorInfo.ErrorMsg, "JM_LOG");
                    raygunError.InnerException = errorInfo.LoggedException;
                    res.Add(raygunError);

                    errorInfo = _logger.GetNextRaygunError();
                }
                // The stored crash is added and cleared inside one lock, so two concurrent callers
                // cannot both report it.
                lock (lockForRaygunCrash)
                {
                    if (RaygunError.PreviousCrash != null)
                    {
                        res.Add(RaygunError.PreviousCrash);
                        RaygunError.PreviousCrash = null;
                    }
                }
                return SanitizeRaygunErrors(res);
            }
            catch (Exception ex)
            {
                _logger.Error("Error collecting errors for raygun: ", ex);
                return null;
            }
        }

        /// <summary>
        /// This function should not block!!!
        /// </summary>
        /// <param name="printQuality"></param>
        /// <param name="trayName"></param>
        /// <returns></returns>
        public bool TrayPrint(int printQuality, string trayName)
        {
            return _printerFactory.PrinterBridge.Print(trayName);
        }

        public bool UnpackTrayFromFile(string trayFilePath, string dirToUnzip, string trayName, out TrayNode tray)
        {
            // Passes a null tray id to the fuller overload.
            return UnpackTrayFromFile(trayFilePath, dirToUnzip, null, trayName, out tray);
        }

        public bool UnpackTrayFromFile(string trayFilePath, string dirToUnzip, string trayId, string trayName, out TrayNode tray)
        {
            return _printerFactory.PrinterBridge.UnpackTrayFromFile(trayFilePath, dirToUnzip, trayId, trayName, out tray);
        }

        public int GetCurrSlice()
        {
            return _printerFactory.PrinterBridge.GetCurrSlice();
        }

        public List<ResinTank> GetResinTanksStatus()
        {
            // `OfType` drops null entries; if the bridge result is not a `List<ResinTank>`, `as`
            // yields null and `OfType` throws `ArgumentNullException`.
            return (_printerFactory.PrinterBridge.GetResinTanksStatus() as List<ResinTank>).OfType<ResinTank>().ToList();
        }

        /// <summary>
        /// Adds the material used since the last call to the job's per-material totals. It reads
        /// current tank levels, merges tanks that share a material name, and compares each merged
        /// level against the baseline kept in `PrevTankQty`, which `CalcMaterialUsageDelta` also
        /// updates.
        /// </summary>
        public void CalcMaterialConsumption(JobDescriptor jobDescriptor)
        {
            if (jobDescriptor is null)
            {
                return;
            }

            var allResins = GetResinTanksStatus();

            // A new job starts with an empty baseline, so the first call records levels and adds 0
            // for every material.
            if (jobDescriptor.PrevTankQty == null)
            {
                jobDescriptor.PrevTankQty = new Dictionary<string, int>();
            }

            Dictionary<string, ResinTank> currResinTanks = new Dictionary<string, ResinTank>();
            foreach (ResinTank currResinTank in allResins)
            {
                // Tanks with the same name merge: 1,500 g and 2,000 g of one resin, each with a
                // 3,600 g maximum, become one 3,500 g entry whose maximum is the smaller of the
                // two, 3,600 g.
                if (currResinTanks.ContainsKey(currResinTank.Name))
                {
                    ResinTank existTank = currResinTanks[currResinTank.Name];
                    existTank.QuantityInGrams += currResinTank.QuantityInGrams;
                    existTank.MaxQuantityInGrams = Math.Min(existTank.MaxQuantityInGrams, currResinTank.MaxQuantityInGrams);
                    continue;
                }

                // The first tank of each name is copied, so adding quantities during the merge
                // does not alter the objects returned by `GetResinTanksStatus`.
                var resinTank = new ResinTank
                {
                    Name = currResinTank.Name,
                    QuantityInGrams = currResinTank.QuantityInGrams,
                    MaxQuantityInGrams = currResinTank.MaxQuantityInGrams,
                    Type = currResinTank.Type
                };

                currResinTanks.Add(resinTank.Name, resinTank);
            }



            // Deltas accumulate across calls, so totals grow with each sampling while the job
            // runs.
            foreach (ResinTank currentResinTank in currResinTanks.Values)
            {
                float actualMaterialUseInGrams = CalcMaterialUsageDelta(jobDescriptor.PrevTankQty, currentResinTank);

                var materialName = currentResinTank.Name;
                if (jobDescriptor.MaterialConsumptions.ContainsKey(materialName))
                {
                    jobDescriptor.MaterialConsumptions[materialName] += actualMaterialUseInGrams;
                }
                else
                {
                    jobDescriptor.MaterialConsumptions.Add(materialName, actualMaterialUseInGrams);
                }
            }
        }

        public GetPffAllowedMaterialsResult GetPffAllowedMaterials()
        {
            // `as` yields null if the bridge returns another collection type.
            return new GetPffAllowedMaterialsResult { AllowedMaterials = _printerFactory.PrinterBridge.GetPffAllowedMaterials() as List<string> };
        }

        public void SetPreview(bool bPreview)
        {
            _printerFactory.PrinterBridge.SetPreview(bPreview);
        }

        public string ReadAndSaveEmbeddedHaspSerialCode(string printerComputerName)
        {
            return _printerFactory.PrinterBridge.ReadAndSaveEmbeddedHaspSerialCode(printerComputerName);
        }

        public bool RecyclePrinterBridgeIfNeeded()
        {
            // When the bridge asks to be recycled, the factory is told to create a new printer;
            // true tells the caller this happened.
            if (_printerFactory.PrinterBridge.ShouldWeRecycleServer())
            {
                _printerFactory.CreatePrinter(true);
                return true;
            }
            return false;
        }

        public TrayImageResult GetTrayImage()
        {
            TrayImageResult result = new TrayImageResult();
            try
            {
                // On success the result is the bridge's own object, with the raw image bytes also
                // returned as Base64 text.
                result = _printerFactory.PrinterBridge.GetTrayImage();
                result.TrayImage = System.Convert.ToBase64String(result.TrayImageSlicer);
                result.Success = true;
            }
            catch (Exception e)
            {
                // If the bridge throws, the empty result created above is returned with an empty
                // image string and `Success` false.
                _logger.Error("Image is not exist. Error getting tray image: ", e);
                result.TrayImage = "";
                result.Success = false;
            }

            return result;
        }

        public int GetTrayTypeId()
        {
            // -1 is returned when the bridge call throws.
            int result = -1;
            try
            {
                result = _printerFactory.PrinterBridge.GetTrayTypeId();
            }
            catch (Exception e)
            {
                _logger.Error("Error getting tray type id: ", e);
            }

            return result;
        }

        public bool ShouldRefreshEmbeddedParamsWhenRefreshCache()
        {
            return _printerFactory.PrinterBridge.ShouldRefreshEmbeddedParamsWhenRefreshCache();
        }

        public bool HasUVKit()
        {
            // A bridge failure reads as "no UV kit".
            bool result = false;

            try
            {
                result = _printerFactory.PrinterBridge.HasUVKit();
            }
            catch (Exception e)
            {
                _logger.Error("Error getting tray type id: ", e);
            }

            return result;
        }

        public UVTypes GetUVType()
        {
            // `MERCURY` is returned both when the bridge throws and when it returns a number the
            // enum does not define.
            UVTypes result = UVTypes.MERCURY;

            try
            {
                var uvTypeAsInt = _printerFactory.PrinterBridge.GetUVType();
                if (Enum.IsDefined(typeof(UVTypes), uvTypeAsInt))
                {
                    result = (UVTypes)uvTypeAsInt;
                }
                else
                {
                    _logger.Error($"Error getting uv type id: {uvTypeAsInt} which dosen't supported by the enum UVTypes");
                }
            }
            catch (Exception e)
            {
                _logger.Error("Error getting uv type id: ", e);
            }

            return result;
        }

        #endregion

        #region Private Methods...

        private bool CreatePffTrayFromFile(string pffFilePath, string trayId, out TrayNode tray)
        {
            return _printerFactory.PrinterBridge.CreateTrayPFF(pffFilePath, trayId, out tray);
        }

        /// <summary>
        /// States without a case, including any added to `eTrayState` later, map to
        /// `GettingConnectedToPrinter`, the same value used when there is no current job.
        /// </summary>
        private static ePrinterStatus ConvertJobStatusToPrinterStatus(eTrayState jobStatus)
        {
            switch (jobStatus)
            {
                case eTrayState.Error:
                    return ePrinterStatus.Error;
                case eTrayState.Completed:
                    return ePrinterStatus.Completed;
                case eTrayState.Paused:
                    return ePrinterStatus.Paused;
                case eTrayState.Aborted:
                    return ePrinterStatus.Aborted;
                case eTrayState.Printing:
                    return ePrinterStatus.Printing;
                case eTrayState.Opened:
                    return ePrinterStatus.Opened;
                case eTrayState.Prepared:
                    return ePrinterStatus.Prepared;
                case eTrayState.Prepareing:
                    return ePrinterStatus.Prepareing;
                case eTrayState.Pausing:
                    return ePrinterStatus.Pausing;
                case eTrayState.Aborting:
                    return ePrinterStatus.Aborting;
                case eTrayState.CompletionSuccessfulConditional:
                    return ePrinterStatus.CompletionSuccessfulConditional;
                case eTrayState.Completing:
                    return ePrinterStatus.Completing;
                default:
                    return ePrinterStatus.GettingConnectedToPrinter;
            }
        }

        private EmbeddedParameters ReadEmbeddedParameters(int jobType)
        {
            return _printerFactory.PrinterBridge.ReadEmbeddedParameters(jobType);
        }

        /// <summary>
        /// Reads modes and the resin and support lists from the bridge. The colour and display-name
        /// maps are filled only when the colour map is still empty, so later reads do not refresh
        /// them.
        /// </summary>
        private LicenseInfoClass ReadLicenseInfo()
        {
            _printerFactory.PrinterBridge.ReadLicenseInfoData(out var embeddedEnableModes, out var availableResins,
                out var availableSupports);
            var embeddedResins = availableResins.ToList();
            var supportResins = availableSupports.ToList();
            if (_availableResinsColorMap.Count == 0)
            {
                InitializeResinColorAndDisplayNameMap(embeddedResins, supportResins);
            }

            return new LicenseInfoClass
            {
                EmbeddedEnableModes = embeddedEnableModes, AvailableResins = embeddedResins,
                AvailableSupports = new List<SupportResin>(supportResins)
            };
        }

        /// <summary>
        /// `Dictionary.Add` throws on a repeated key, so names must be unique across the resin and
        /// support lists together.
        /// </summary>
        private void
            InitializeResinColorAndDisplayNameMap(IEnumerable<MaterialResin> availableResins,
                IEnumerable<SupportResin> availableSupports)
        {
            foreach (var currResin in availableResins)
            {
                _availableResinsColorMap.Add(currResin.Name, currResin.ResinColor);
                _resinNameToDisplayNameDic.Add(currResin.Name, currResin.DisplayName);
            }

            foreach (var currSupport in availableSupports)
            {
                _resinNameToDisplayNameDic.Add(currSupport.Name, currSupport.DisplayName);
                _availableResinsColorMap.Add(currSupport.Name, currSupport.ResinColor);
            }

        }


        private bool TrayStop()
        {
            return _printerFactory.PrinterBridge.Stop();
        }


        private bool TrayMoveUp(string trayId)
        {
            return true;
        }

        private bool TrayMoveDown(string trayId)
        {
            return true;
        }

        private bool TrayMoveTop(string trayId)
        {
            return true;
        }

        private bool TrayMoveBottom(string trayId)
        {
            return true;
        }

        /// <summary>
        /// For each job, checks whether its file is still on disk and fetches the material indexes
        /// for its print mode; both are passed along with the shared resin maps to build the
        /// outside view.
        /// </summary>
        private List<JobDescriptorExtern> GetJobsList(int? numberOfArchivedJobs, bool fetchSnapshots)
        {
            var jobsCopy = _jobSpoolerInstance.GetJobsSortedCopy(numberOfArchivedJobs);
            var result = new List<JobDescriptorExtern>();
            foreach (var currJob in jobsCopy)
            {
                var fileExist = _fileSystem.FileExists(GetAbsoluteJobPath(currJob.FileToken));
                var indexes = _printerFactory.PrinterBridge.GetPrinterMaterialIndexesData(currJob.PrintModeTypeId);
                result.Add(new JobDescriptorExtern(currJob, fetchSnapshots, this._availableResinsColorMap, indexes, this._resinNameToDisplayNameDic, fileExist));
            }

            return result;
        }

        // if trayId is Empty return the current status
        private JobStatusExtern GetJobStatus(string trayId)
        {
            // An empty or null id asks the spooler for the current job, otherwise for that job's
            // state; an unknown job gives null.
            JobDescriptor jobDescriptor;

            if (string.IsNullOrEmpty(trayId))
            {
                jobDescriptor = _jobSpoolerInstance.GetCurrentJob(false);
            }
            else
            {
                jobDescriptor = _jobSpoolerInstance.GetJobState(trayId);
            }

            if (jobDescriptor == null)
            {
                return null;
            }

            return new JobStatusExtern(jobDescriptor);
        }


        private JobSnapshotStream GetJobSnapshot(string trayId)
        {
            var snapshot = _jobSpoolerInstance.GetJobSnapshot(trayId);
            return new JobSnapshotStream(snapshot);
        }

        private eErrorCode ClearQueue(string macAddress)
        {
            eErrorCode result;
            // Stop and tray deletion run only after the spooler clears the queue, and their own
            // results are ignored.
            result = _jobSpoolerInstance.Execute(JobOpCode.DeleteAll, "", macAddress);
            if (result == eErrorCode.Success)
            {
                TrayStop();
                DeleteTray();
            }
            return result;
        }

        private int GetPrinterTypeIdIfAvailable()
        {
            return _printerFactory.PrinterBridge.GetPrinterTypeId();
        }

        private string GetAbsoluteJobPath(string fileToken)
        {
            // Every job file token resolves under the upload root, so tokens are file names
            // relative to it.
            return SecurePath.Combine(MacAddressPath, fileToken);
        }

        /// <summary>
        /// Returns grams used since the last baseline for one merged tank and moves the baseline.
        /// Drops of more than 5% of tank capacity, or rises of more than 2%, are treated as tank
        /// swaps or refills: the baseline resets and 0 is returned. Flush tanks are handled with
        /// the sign inverted.
        /// </summary>
        private float CalcMaterialUsageDelta(Dictionary<string, int> prevTankQty, ResinTank currentResinTank)
        {
            var materialName = currentResinTank.Name;
            var currentQtyInGrams = currentResinTank.QuantityInGrams;

            if (!prevTankQty.ContainsKey(currentResinTank.Name))
            {
                // First sighting of a material records its level as the baseline and reports no
                // use.
                prevTankQty.Add(materialName, currentQtyInGrams);
                return 0;
            }

            int prevQuantityInGrams = prevTankQty[materialName];
            // Integer grams are subtracted and then widened to float: previous 1,000 g and current
            // 950 g give 50.
            float actualMaterialUseInGrams = prevQuantityInGrams - currentQtyInGrams;
            // For flush tanks the sign is flipped, so a level going up (previous 200, current 260,
            // raw −60) is checked below as +60.
            if (currentResinTank.Type == eTankType.Flush)
            {
                actualMaterialUseInGrams *= -1;
            }

            _logger.Info("CalcMaterialUsageDelta() Material name: " + materialName + ", prevQuantityInGrams: " + prevQuantityInGrams + ", currentQtyInGrams: " + currentQtyInGrams);

            // Use is expressed as a percentage of the tank's maximum: 50 g of a 3,600 g tank is
            // about 1.39%.
            float actualMaterialUsageInPercentages = (actualMaterialUseInGrams * 100) / currentResinTank.MaxQuantityInGrams;

            if (actualMaterialUseInGrams <= 0)
            {
                // A rise of more than 2% of capacity counts as a refill and moves the baseline; a
                // smaller rise, such as 30 g in 3,600 g (−0.83%), returns 0 and keeps the old
                // baseline.
                if (actualMaterialUsageInPercentages < -2)
                {
                    _logger.Info("CalcMaterialUsageDelta() Material tank: " + materialName + " was refilled or replaced");
                    prevTankQty[materialName] = currentQtyInGrams;
                }

                return 0;
            }

            // A drop above 5% in one step counts as a swap for an emptier tank: previous 3,000 g,
            // current 2,000 g, maximum 3,600 g gives 27.8%, so the baseline resets and 0 is
            // returned.
            if (actualMaterialUsageInPercentages > 5)
            {
                _logger.Info("CalcMaterialUsageDelta() Material tank: " + materialName + " was replaced with an emptier one");
                prevTankQty[materialName] = currentQtyInGrams;
                return 0;
            }

            prevTankQty[materialName] = currentQtyInGrams;
            // Flipping the sign back means a flush tank gaining 60 g within the limits reports
            // −60, while a model tank using 50 g reports +50.
            if (currentResinTank.Type == eTankType.Flush)
            {
                actualMaterialUseInGrams *= -1;
            }

            return actualMaterialUseInGrams;
        }

        /// <summary>
        /// Replaces each span from "/&lt;" through the next "&gt;/" with "&lt;omitted&gt;", editing
        /// the error objects in place and returning the same list; "size /&lt;42&gt;/ mm" becomes
        /// "size &lt;omitted&gt; mm".
        /// </summary>
        private List<RaygunError> SanitizeRaygunErrors(List<RaygunError> errors)
        {
            // Replace error params (marked as /<Error_param>/) in the error message with a placeholder.
            foreach (var error in errors)
            {
                int start = error.ErrorStr.IndexOf("/<");
                while (start >= 0)
                {
                    int end = error.ErrorStr.IndexOf(">/", start);
                    // Since the character at `start` is '/', the closing marker cannot be found at
                    // `start` itself, so this test catches only a missing ">/"; the rest of the
                    // message is then left as it is.
                    if (end <= start)
                    {
                        break;
                    }
                    end += 2;
                    error.ErrorStr = error.ErrorStr.Substring(0, start) + "<omitted>" + error.ErrorStr.Substring(end);
                    // The next search starts after the inserted placeholder, so a new "/<" formed
                    // by the placeholder's text and what follows it is not matched again.
                    start = error.ErrorStr.IndexOf("/<", start + "<omitted>".Length);
                }
            }

            return errors;
        }

        #endregion
    }
}
