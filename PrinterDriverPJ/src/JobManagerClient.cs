/*
 * Gives the printer driver a client for one job manager address. Each method forwards to the Data,
 * Queue, Connectivity or General part of a PrinterServiceWrapper, and most pass the local MAC
 * address. Remote calls run under one shared lock. Many read methods log failures and return a
 * placeholder, null or an empty list, while queue commands turn a non-success error code into an
 * exception. Submitting a job uploads the file first and then builds a tray from the returned
 * token. Download methods copy returned streams to temporary .zip files, and some features are
 * gated on the installed job manager version.
 */
namespace PrinterDriverPJ
{
    using NLog;
    using PrinterServiceProxy;
    using PrinterServiceProxy.SvcPrinter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;
    using System.Web.Script.Serialization;
    using Org.BouncyCastle.Crypto.Digests;
    using PrinterService.Exceptions;

    public class JobManagerClient : IJobManagerClient
    {
        /// <summary>
        /// Sent as the local MAC when no interface that is up reports a non-blank physical address.
        /// </summary>
        private const string MacAddressPlaceholder = "mac_address";
        /// <summary>
        /// Substituted when the job manager reports an empty serial code, both in
        /// GetEmbeddedSerialCode and in GetPrinetrProperties.
        /// </summary>
        private const string defaultEmbeddedSerialCode = "pjserialnumber";
        /// <summary>
        /// Returned by several string getters when the remote read fails, so callers get text
        /// instead of an exception.
        /// </summary>
        private const string placeHolder = "Unknown";
        /// <summary>
        /// File type key that SubmitPrintJob sends with the job file upload.
        /// </summary>
        private const string OBJZF_FILE = "objzf_file";
        /// <summary>
        /// Job managers older than this require a print_mode option, and GetPrintModeOptionValue
        /// throws when it is missing on them.
        /// </summary>
        public static readonly Version PrintModeNotRequiredVersion = new Version(31, 9);
        /// <summary>
        /// GetPrinterErrors logs a failure only when the installed version is strictly above this,
        /// so failures on older job managers pass silently.
        /// </summary>
        private static readonly Version ReadPrinterErrorRequiredVersion = new Version(31, 14);
        /// <summary>
        /// Minimum installed version for GetPrinterFilesZipped; below it that method throws a
        /// UserException.
        /// </summary>
        private static readonly Version GetZippedPrinterFileVersion = new Version(31, 19);
        /// <summary>
        /// Job type passed to every ReadEmbeddedParameters call in this class.
        /// </summary>
        private const int DefaultJobType = -1;
        private readonly PrinterServiceProxy.PrinterServiceWrapper _printerServiceWrapper;
        private readonly string _ipAddress;
        /// <summary>
        /// Computed once at construction and sent with most requests.
        /// </summary>
        private readonly string _localMacAddress;
        /// <summary>
        /// Tags log entries from this client with its job manager address.
        /// </summary>
        private readonly PjLogger _logger;
        // Mono's WCF client does not match a reply to its request on a shared net.tcp session, so the
        // poller's and the requests' calls to the job manager are made one at a time.
        private readonly object _callLock = new object();

        public JobManagerClient(string ipAddress)
        {
            _printerServiceWrapper = new PrinterServiceProxy.PrinterServiceWrapper(ipAddress);
            _ipAddress = ipAddress;
            // Takes the first interface found when the client is built, so the value stays fixed
            // for the client's lifetime even if interfaces change.
            _localMacAddress = GetLocalMacAddress();
            _logger = new PjLogger(LogManager.GetLogger(typeof(JobManagerClient).FullName), ipAddress);
        }

        /// <summary>
        /// The watermark is passed by ref so the service can hand back a new value for the next
        /// call; failures reach the caller unhandled.
        /// </summary>
        public PrinterServiceProxy.SvcPrinter.PrinterHistoryParameters GetPrinterHistory(int maxJobCount, ref string watermark)
        {
            lock (_callLock)
                return _printerServiceWrapper.Data.ReadPrinterHistoryData(ref watermark, maxJobCount, _localMacAddress);
        }

        public string GetPrinterUniqueId()
        {
            try
            {
                lock (_callLock)
                    return _printerServiceWrapper.Data.GetPrinterUniqueId();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't get printer unique Id");
                return placeHolder;
            }
        }

        /// <summary>
        /// Gives callers one copy of the embedded parameters that they can pass to the embedded
        /// getters below to avoid repeated remote reads; returns null on failure.
        /// </summary>
        public EmbeddedParameters GetEmbParams()
        {
            try
            {
                lock (_callLock)
                    return _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to get EM parameters");
                return null;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the call fails.
        /// </summary>
        public IEnumerable<string> GetPrinterErrors()
        {
            List<string> errorMessages = null;

            try
            {
                lock (_callLock)
                    errorMessages = JobConverter.ConvertPrinterErrors(_printerServiceWrapper.Connectivity.GetPrinterErrors());
            }
            catch (Exception ex)
            {
                // This version call takes the lock again but runs after the first lock is
                // released; if it fails it returns 0.0, which never passes the check.
                if (GetJobManagerInstalledVersion() > ReadPrinterErrorRequiredVersion)
                {
                    _logger.Debug(ex, "Failed to get list of printer errors");
                }
            }

            return errorMessages;
        }

        /// <summary>
        /// The embedded getters share one pattern: with no parameters passed they read them from
        /// the job manager, otherwise they use the caller's copy without a remote call.
        /// </summary>
        public string GetFirmwareVersion(EmbeddedParameters embeddedParams = null)
        {
            try
            {
                if (embeddedParams == null)
                {
                    lock (_callLock)
                        embeddedParams = _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
                }

                // Any failure in the read or the formatting falls back to the placeholder.
                return embeddedParams.Version.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't get printer firmware version");
                return placeHolder;
            }
        }

        public string GetEmbeddedSerialCode(EmbeddedParameters embeddedParams = null)
        {
            try
            {
                if (embeddedParams == null)
                {
                    lock (_callLock)
                        embeddedParams = _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
                }
                // An empty serial code maps to the fixed default, while "Unknown" is kept for
                // failed reads.
                if (String.IsNullOrEmpty(embeddedParams.SerialCode))
                    return defaultEmbeddedSerialCode;
                return embeddedParams.SerialCode.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't get EM serial code " + ex.Message);
                return placeHolder;
            }
        }

        public string GetEmbeddedHaspSerialCode(EmbeddedParameters embeddedParams = null)
        {
            try
            {
                if (embeddedParams == null)
                {
                    lock (_callLock)
                        embeddedParams = _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
                }

                // Unlike the serial code, an empty HASP serial comes back as an empty string.
                if (String.IsNullOrEmpty(embeddedParams.PrinterHaspSerial))
                    return String.Empty;
                return embeddedParams.PrinterHaspSerial.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't get EM HASP serial code");
                return placeHolder;
            }
        }

        /// <summary>
        /// Unlike the getters above, this one and the next two catch nothing, so a failed read
        /// reaches the caller.
        /// </summary>
        public string GetEmbeddedIpAddress(EmbeddedParameters embeddedParams = null)
        {
            if (embeddedParams == null)
            {
                lock (_callLock)
                    embeddedParams = _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
            }

            return embeddedParams.EmbeddedIpAddress.ToString(CultureInfo.CurrentCulture);
        }

        public DeadZoneParams GetEmbeddedDeadzoneParams(EmbeddedParameters embeddedParams = null)
        {
            if (embeddedParams == null)
            {
                lock (_callLock)
                    embeddedParams = _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
            }

            return embeddedParams.DeadZoneParams;
        }

        public ThreeDimensionsPlatterSize GetEmbeddedPlatterSize(EmbeddedParameters embeddedParams = null)
        {
            if (embeddedParams == null)
            {
                lock (_callLock)
                    embeddedParams = _printerServiceWrapper.Data.ReadEmbeddedParameters(_localMacAddress, DefaultJobType);
            }

            return embeddedParams.TrayDimensions;
        }

        public void GetPrinterName(out string name, out string displayName)
        {
            try
            {
                lock (_callLock)
                    _printerServiceWrapper.Data.GetPrinterName(out name, out displayName);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't get printer name");
                // Both out parameters must be assigned on every path, so a failure yields null for
                // each.
                name = displayName = null;
            }
        }

        /// <summary>
        /// Read from the proxy's configured endpoint, so no remote call and no lock are needed.
        /// </summary>
        public string GetIpAddress()
        {
            return _printerServiceWrapper.Connectivity.Endpoint.Address.Uri.Host;
        }

        public bool IsAlive()
        {
            lock (_callLock)
                return _printerServiceWrapper.Connectivity.IsAlive();
        }

        public Task<bool> IsAliveAsync()
        {
            // Mono's WCF client names a Task operation after its method (IsAliveAsync), which the
            // job manager does not serve; there the call is made on a task instead.
            if (AlveRia.Util.Util.IsRunningOnMono())
            {
                // Runs the locked synchronous call on the thread pool, so it still waits its turn
                // behind other calls.
                return Task.Run(() => IsAlive());
            }
            return _printerServiceWrapper.Connectivity.IsAliveAsync();
        }

        public IEnumerable<ResinTank> GetResinTanksStatus()
        {
            try
            {
                lock (_callLock)
                    return _printerServiceWrapper.Connectivity.GetResinTanksStatus(_localMacAddress);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't get resin tank status");
                // An empty list on failure lets callers enumerate the result without a null check.
                return new List<ResinTank>();
            }
        }

        /// <summary>
        /// Two remote steps, upload then tray build, each holding the lock separately, so other
        /// calls can run between them.
        /// </summary>
        public bool SubmitPrintJob(
            string filePath,
            string owner,
            string jobName,
            Dictionary<string, string> options,
            out string jobId,
            out string message)
        {
            bool submitResult;
            // The token returned by the upload, not the local checksum, is what BuildTrayFromFile
            // receives.
            var fileCheckSum = UploadFileToJobManager(filePath, OBJZF_FILE, out submitResult, out PrinterServiceProxy.SvcPrinter.eUploadFileError errorCode);
            // After a failed upload no tray is built, and the message carries the upload error
            // code.
            if (!submitResult)
            {
                jobId = String.Empty;
                message = "Failed to upload job. Error code: " + errorCode;
                return submitResult;
            }

            // Fixed job type sent with every submitted tray.
            var jobType = 5;
            // The option getters run inside the lock; GetPrintModeOptionValue may call
            // GetJobManagerInstalledVersion, which re-enters the same lock on this thread, and C#
            // locks allow that.
            lock (_callLock)
                submitResult = _printerServiceWrapper.Connectivity.BuildTrayFromFile(
                    _localMacAddress,
                    fileCheckSum,
                    GetPrintModeOptionValue(options),
                    owner,
                    jobName,
                    jobType,
                    GetStartTimeDelay(options),
                    GetEstimatedWasteInGrams(options),
                    GetNumberOfCopies(options),
                    out jobId,
                    out message);

            return submitResult;
        }

        public JobStatusExtern GetJobStatus(string jobId)
        {
            lock (_callLock)
                return _printerServiceWrapper.Queue.GetJobStatus(jobId, _localMacAddress);
        }

        public ePrinterStatus GetPrinterStatus()
        {
            lock (_callLock)
                return _printerServiceWrapper.Connectivity.GetPrinterStatus();
        }

        public IEnumerable<JobDescriptorExtern> GetJobList(int archivedJobsToRetrieve)
        {
            // Starts as an empty list so that a failed call returns it instead of null.
            var result = new List<JobDescriptorExtern>();
            try
            {
                lock (_callLock)
                    result = _printerServiceWrapper.Queue.GetJobList(_localMacAddress, archivedJobsToRetrieve, false);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Can't Get Job List");
            }
            return result;
        }

        /// <summary>
        /// The queue commands below all pass the returned code to ParseError, so any result other
        /// than Success becomes an exception.
        /// </summary>
        public void JobMoveDown(string jobId)
        {
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobMoveDown(jobId, _localMacAddress));
        }

        public void JobMoveUp(string jobId)
        {
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobMoveUp(jobId, _localMacAddress));
        }

        public void JobDelete(string jobId)
        {
            // JobDelete takes the MAC first and the job id second, unlike JobMoveUp and
            // JobMoveDown.
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobDelete(_localMacAddress, jobId));
        }

        public void ClearQueue()
        {
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.ClearQueue(_localMacAddress));
        }

        public string GetJobManagerApiVersion()
        {
            lock (_callLock)
                return _printerServiceWrapper.General.GetApiVersion();
        }

        /// <summary>
        /// Parses the server's version string; on any failure, including a string that will not
        /// parse, it logs and returns 0.0, which is below every version gate in this class.
        /// </summary>
        public Version GetJobManagerInstalledVersion()
        {
            try
            {
                lock (_callLock)
                    return new Version(_printerServiceWrapper.General.GetServerInstalledVersion());
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to GetJobManagerInstalledVersion");
            }
            return new Version();
        }

        public int GetPrinterTypeId()
        {
            lock (_callLock)
                return _printerServiceWrapper.General.GetPrinterTypeId();
        }

        public LicenseInfoClass GetLicenseInfo()
        {
            lock (_callLock)
                return _printerServiceWrapper.Data.ReadLicenseInfo(_localMacAddress);
        }

        public OnlineMachine GetMachineOnlineData(string printerUniqueId, string apiServiceVersion, string serverInstalledVersion)
        {
            // Static wrapper call made without the lock, using the address given at construction.
            return PrinterServiceWrapper.GetMachineOnlineData(_ipAddress, printerUniqueId, apiServiceVersion, serverInstalledVersion);
        }

        public bool KeepPrinterAlive()
        {
            lock (_callLock)
                return _printerServiceWrapper.General.KeepAlive(_localMacAddress);
        }

        public IEnumerable<CustomValuesTable> GetPrinterCustomValues(out string valuesZipJSON)
        {
            var result = new List<CustomValuesTable>();
            // Set to empty first so the out parameter is assigned even when the call throws and
            // the empty list is returned.
            valuesZipJSON = string.Empty;

            try
            {
                lock (_callLock)
                    result = _printerServiceWrapper.Data.GetPrinterCustomValues(out valuesZipJSON);
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "failed to get printer custom values");
            }

            return result;
        }

        public JobSnapshotStream GetJobSnapshot(string jobId)
        {
            lock (_callLock)
                return this._printerServiceWrapper.Queue.GetJobSnapshot(jobId, _localMacAddress);
        }

        public void PauseJob(string jobId)
        {
            // Pausing is sent to the job manager as JobStop.
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobStop(jobId, _localMacAddress));
        }

        public void ResumeJob(string jobId, uint sliceNumber)
        {
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobResume(jobId, sliceNumber, _localMacAddress));
        }

        public void SetNewJobStartDelay(string jobId, int startDelayInSeconds)
        {
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobSetNewStartDelay(jobId, startDelayInSeconds, _localMacAddress));
        }

        public void RestartJob(string jobId, string owner)
        {
            // JobRestart takes the owner ahead of the job id.
            lock (_callLock)
                ParseError(_printerServiceWrapper.Queue.JobRestart(owner, jobId, _localMacAddress));
        }

        public void UpgradeJobManager(string fileToken)
        {
            lock (_callLock)
                _printerServiceWrapper.Connectivity.UpgradeJMVersion(fileToken);
        }

        public void SetTimedLicense(bool isTimedLicense)
        {
            lock (_callLock)
                _printerServiceWrapper.Connectivity.SetTimedLicense(isTimedLicense);
        }

        /// <summary>
        /// Copies the returned stream into a temp .zip file and returns its path; nothing here
        /// deletes that file.
        /// </summary>
        public string GetSupportFiles()
        {
            Stream fileStream;
            lock (_callLock)
                fileStream = _printerServiceWrapper.General.GetSupportFiles();
            return CreateFileFromStream(fileStream);
        }

        /// <summary>
        /// Paths relative to the printer, requested by GetPrinterFilesZipped; the first two name
        /// folders, the rest single files, all with backslash separators.
        /// </summary>
        private static IEnumerable<string> GetCollectablePrinterFiles()
        {
            yield return @"Configs\";
            yield return @"Modes\";
            yield return @"ServiceTools\Head Optimization Wizard\Head Optimization Wizard.txt";
            yield return @"ServiceTools\UV Lamps\UV Lamps History.txt";
            yield return @"ServiceTools\Material Replacement Wizard\Material Replacement Wizard.txt";
            yield return @"ServiceTools\Recent Maintenance Actions Performed\RecentActions.htm";
        }

        public string GetPrinterFilesZipped(ulong unixTimestamp)
        {
            string filePath;
            var jmVersion = GetJobManagerInstalledVersion();
            // Example: an installed 31.18 gets the exception, 31.19 or later proceeds, and a
            // failed version read gives 0.0 and also throws.
            if (jmVersion >= GetZippedPrinterFileVersion)
            {
                List<string> printerRelativePaths = GetCollectablePrinterFiles().ToList();
                Stream fileStream;
                lock (_callLock)
                    fileStream = _printerServiceWrapper.General.GetPrinterFilesZipped(printerRelativePaths, unixTimestamp);
                filePath = CreateFileFromStream(fileStream);
            }
            else
            {
                throw new UserException("The printer JM version does not support getting printer zipped files, JM version: " + jmVersion);
            }

            return filePath;
        }

        public string GetEmbeddedBackupFilesZippedPath(int numOfFiles, ulong unixTimestamp)
        {
            _logger.Info("Sending request GetEmbeddedBackupFilesZippedPath to Job manager");
            Stream zippedStream;
            lock (_callLock)
                zippedStream = _printerServiceWrapper.General.GetEmbeddedParametersFilesZipped(numOfFiles, unixTimestamp);

            // A null stream yields an empty path instead of an exception, and so does a failure
            // while writing the temp file.
            if (zippedStream == null)
            {
                _logger.Warn("No stream file got in GetEmbeddedBackupFilesZippedPath");
                return String.Empty;
            }

            try
            {
                _logger.Info("Creating temp file in GetEmbeddedBackupFilesZippedPath");
                string filePath = CreateFileFromStream(zippedStream);
                _logger.Info("Temp file save in " + filePath + " : method GetEmbeddedBackupFilesZippedPath");
                return filePath;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to zip stream in GetEmbeddedBackupFilesZippedPath");
                return String.Empty;
            }
        }

        /// <summary>
        /// Sends the file's MD5 checksum as the upload's unique id, together with its name, length,
        /// type key, the MAC and an open stream; returns the job manager's token and exposes the
        /// success flag and error code.
        /// </summary>
        public string UploadFileToJobManager(string fullFileName, string jobManagerFileTypeKey, out bool operationSucceeded, out PrinterServiceProxy.SvcPrinter.eUploadFileError errorCode)
        {
            FileInfo fileInfo = new FileInfo(fullFileName);
            // The file is read twice, once in full for the checksum and again as the upload
            // stream.
            string jobUniqueId = CalculateFileCheckSum(fileInfo);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException("Cannot find file: ", fileInfo.FullName);
            }
            // The using block closes the file once UploadFile returns.
            using (FileStream stream = fileInfo.OpenRead())
            {
                string jmToken;
                lock (_callLock)
                    errorCode = _printerServiceWrapper.Connectivity.UploadFile(jobUniqueId, Path.GetFileName(fullFileName), fileInfo.Length,
                                                                                jobManagerFileTypeKey, _localMacAddress,
                                                                                stream, out jmToken, out operationSucceeded);

                return jmToken;
            }
        }

        /// <summary>
        /// Same upload as above, but the success flag and error code are discarded, leaving the
        /// caller only the returned token.
        /// </summary>
        public string UploadFileToJobManager(string fullFileName, string jobManagerFileTypeKey)
        {
            FileInfo fileInfo = new FileInfo(fullFileName);
            string jobUniqueId = CalculateFileCheckSum(fileInfo);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException("Cannot find file: ", fileInfo.FullName);
            }
            using (FileStream stream = fileInfo.OpenRead())
            {
                string jmToken;
                bool unused;
                lock (_callLock)
                    _printerServiceWrapper.Connectivity.UploadFile(jobUniqueId, Path.GetFileName(fullFileName), fileInfo.Length,
                                                                                jobManagerFileTypeKey, _localMacAddress,
                                                                                stream, out jmToken, out unused);

                return jmToken;
            }
        }


        /// <summary>
        /// Complete assert printer properties from Job Manager
        /// </summary>
        /// <returns>the printer properties</returns>
        public PrinterServiceProxy.SvcPrinter.PrinetrPropertiesClass GetPrinetrProperties()
        {
            PrinterServiceProxy.SvcPrinter.PrinetrPropertiesClass result = new PrinterServiceProxy.SvcPrinter.PrinetrPropertiesClass();
            string errorMsg = String.Empty;
            bool read;
            lock (_callLock)
                read = _printerServiceWrapper.Data.ReadPrinetrProperties(out errorMsg, out result);
            // A false result throws a plain Exception carrying the service's error message.
            if (!read)
            {
                throw new Exception(errorMsg);
            }

            // Empty serials are normalised as in GetEmbeddedSerialCode and
            // GetEmbeddedHaspSerialCode, so both paths give callers matching values.
            if (string.IsNullOrEmpty(result.PrinterEmbeddedParameters.SerialCode))
            {
                result.PrinterEmbeddedParameters.SerialCode = defaultEmbeddedSerialCode;
            }
            if (string.IsNullOrEmpty(result.PrinterEmbeddedParameters.PrinterHaspSerial))
            {
                result.PrinterEmbeddedParameters.PrinterHaspSerial = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Names the file with a new GUID in the temp folder, copies the whole stream, then closes
        /// both streams, so the source stream cannot be reused afterwards.
        /// </summary>
        private string CreateFileFromStream(Stream fileStream)
        {
            string filePath = Path.GetTempPath() + Guid.NewGuid() + ".zip";
            Stream outputStream = File.Create(filePath);
            fileStream.CopyTo(outputStream);
            fileStream.Close();
            outputStream.Flush();
            outputStream.Close();

            return filePath;
        }

        /// <summary>
        /// Shared by the queue commands; the exception message is the enum value's name.
        /// </summary>
        private static void ParseError(eErrorCode errorCode)
        {
            if (errorCode != eErrorCode.Success)
            {
                throw new Exception(errorCode.ToString());
            }
        }

        /// <summary>
        /// Feeds the file in 8000-byte chunks into a BouncyCastle MD5 digest and returns 32
        /// uppercase hex characters, since BitConverter writes dash-separated pairs and the dashes
        /// are removed.
        /// </summary>
        private static string CalculateFileCheckSum(FileInfo fileInfo)
        {
            using (var fileStream = fileInfo.OpenRead())
            {
                var md5 = new MD5Digest();
                int readBytes;
                var buffer = new byte[8000];
                do
                {
                    readBytes = fileStream.Read(buffer, 0, 8000);
                    if (readBytes > 0)
                    {
                        md5.BlockUpdate(buffer, 0, readBytes);
                    }
                } while (readBytes > 0);

                var calculatedHash = new byte[md5.GetDigestSize()];
                md5.DoFinal(calculatedHash, 0);
                var md5Checksum = BitConverter.ToString(calculatedHash).Replace("-", String.Empty);
                return md5Checksum;
            }
        }

        /// <summary>
        /// Example: {"print_mode":"2"} gives 2. A missing or non-integer value gives 0 on 31.9 or
        /// later, and throws on older versions or when the version read fails and returns 0.0.
        /// </summary>
        private int GetPrintModeOptionValue(Dictionary<string, string> jobOptions)
        {
            string printModeSting;
            int printMode;
            if (jobOptions.TryGetValue("print_mode", out printModeSting) && int.TryParse(printModeSting, out printMode))
            {
                return printMode;
            }

            if (GetJobManagerInstalledVersion() < PrintModeNotRequiredVersion)
            {
                throw new Exception("No print mode specified for job");
            }

            return 0; // 0 is default print mode
        }

        /// <summary>
        /// A missing or non-integer job_start_delay is sent as 0.
        /// </summary>
        private int GetStartTimeDelay(Dictionary<string, string> jobOptions)
        {
            string startTimeDelaySting;
            int startDelay;
            if (jobOptions.TryGetValue("job_start_delay", out startTimeDelaySting) && int.TryParse(startTimeDelaySting, out startDelay))
            {
                return startDelay;
            }

            return 0;
        }

        /// <summary>
        /// A missing or unparsable number_of_job_copies is sent as 0, not 1.
        /// </summary>
        private int GetNumberOfCopies(Dictionary<string, string> jobOptions)
        {
            string numberOfCopiesSting;
            int numberOfCopies;
            if (jobOptions.TryGetValue("number_of_job_copies", out numberOfCopiesSting) && int.TryParse(numberOfCopiesSting, out numberOfCopies))
            {
                return numberOfCopies;
            }

            return 0;
        }

        /// <summary>
        /// Parses with the current culture's number format; a missing or unparsable value is sent
        /// as 0.
        /// </summary>
        private float GetEstimatedWasteInGrams(Dictionary<string, string> jobOptions)
        {
            string estimatedWasteString;
            float estimatedWaste;
            if (jobOptions.TryGetValue("waste_estimation", out estimatedWasteString) && float.TryParse(estimatedWasteString, out estimatedWaste))
            {
                return estimatedWaste;
            }

            return 0f;
        }

        /// <summary>
        /// Takes the first operational interface, in enumeration order, whose physical address text
        /// is not blank; PhysicalAddress.ToString gives hex digits without separators.
        /// </summary>
        private static string GetLocalMacAddress()
        {
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netInterface.OperationalStatus == OperationalStatus.Up && !String.IsNullOrWhiteSpace(netInterface.GetPhysicalAddress().ToString()))
                {
                    return netInterface.GetPhysicalAddress().ToString();
                }
            }

            return MacAddressPlaceholder;
        }

        /// <summary>
        /// One locked round trip returns the jobs, and writes errors, status, raygun errors and
        /// resin tanks through out parameters directly into the result object's fields.
        /// </summary>
        public PrinterStatusAndQueueResult GetPrinterStatusAndQueue(int archivedJobsToRetrieve)
        {
            PrinterStatusAndQueueResult rc = new PrinterStatusAndQueueResult();

            lock (_callLock)
                rc.jobs = _printerServiceWrapper.Connectivity.GetPrinterStatusAndQueue(
                    _localMacAddress,
                    archivedJobsToRetrieve,
                    false,
                    out rc.printerErrors,
                    out rc.printerStatus,
                    out rc.raygunErrors,
                    out rc.resinTanks);

            return rc;
        }
    }
}
