using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using NLog;

using FDMStatusTypes;
using FDMStatusTypes.FileIO;
using FDMStatusTypes.StatusParsing;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Parsers;
using FDMStatusTypes.StatusParsing.Utility;

using NORVEVEX.Utils;

using CommServerClient.Rpc;
using CommServerClient.Utility;
using PrinterService.NetworkUtilities;
using PrinterService.Protobuf;

namespace CommServerClient
{
    /// <summary>
    /// API to the FDM Printer.
    /// </summary>
    [Guid("B10A861B-3926-4231-BD7F-FF49C577D397")]
    public static class FDMPrinterAPI
    {
        #region Private Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constant variables

        public static readonly char[] AllowedUsernameCharacters = { '-', '\\' };

        ///<summary>
        /// Default timeout for socket connections in seconds
        ///</summary>
        public const int DefaultSocketTimeout = 30;

        /// <summary>
        /// Long timeout for any printer ops (e.g. status) in seconds.
        /// </summary>
        public const int DefaultLongSocketTimeout = 60;

        private static volatile bool statusRecording;
        private const string RecordingSubdir = "Recording";

        // Constant variables to replace the magical strings
        private const string UPGFileExtension = ".upg";
        private const string OMLFileExtension = ".oml";
        private const string LicenseFileExtension = ".lic";
        private const string SendLicenseFileJobName = "license";
        private const string SetupCodeFileName = "setup.code";
        private const string SetupCodeJobName = "software";
        private const string JobReportRequestFileExtension = ".sjr";
        private const string JobReportFileExtension = ".xml";
        private const string JobReportFileExtensionPDF = ".pdf";

        #endregion

        #region Lazy Init Values

        /// <summary>
        /// Factory that produces request parsers that can extract an XML or STS record from the status stream.
        /// </summary>
        private static readonly Lazy<RegExContentParserFactory> OridinalContentParserFactory =
            new Lazy<RegExContentParserFactory>(() => new RegExContentParserFactory(), LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Alternate factory that produces request parsers that can extract an XML or STS record from the status stream.
        /// </summary>
        private static readonly Lazy<RegExContentAltParserFactory> AltContentParserFactory =
            new Lazy<RegExContentAltParserFactory>(() => new RegExContentAltParserFactory(), LazyThreadSafetyMode.ExecutionAndPublication);

        #endregion

        #region Constructor

        static FDMPrinterAPI()
        {
            // Settings come from the config file next to this assembly, not the host executable's
            // config, so the library keeps its own settings when loaded by another application.
            AppSettings.TheConfig = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
        }

        #endregion

        #region Client-side API Functions

        /// <summary>
        /// Determines whether this is a valid ip address and if it can be reached.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <returns></returns>
        public static bool CouldBeReached(string ipAddress)
        {
            return NetworkUtility.CouldBeReached(ValidateIPAddress(ipAddress));
        }

        /// <summary>
        /// Parser factory that generates <c>IContentParser</c> instances for the original regular expression set.
        /// </summary>
        public static IContentParserFactory OriginalParserFactory { get { return OridinalContentParserFactory.Value; } }

        /// <summary>
        /// Parser factory that generates <c>IContentParser</c> instances for an alternate regular expression set.
        /// </summary>
        public static IContentParserFactory ReplacementParserFactory { get { return AltContentParserFactory.Value; } }

        /// <summary>
        /// Deletes job history.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="user">The user name.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void DeleteJobHistory(string ipAddress, string user, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            SendCommand(ValidateIPAddress(ipAddress), "Purge", "purge", user, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Pauses a job at a command.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="user">The user name.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void Pause(string ipAddress, string user, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            SendCommand(ValidateIPAddress(ipAddress), "Pause", "pause", user, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        ///  Sets the stand by mode
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="user">The user name.</param>
        /// <param name="mode">The mode to set</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void SetStandByMode(string ipAddress, string user, StandByMode mode, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            // The mode is translated by ToPrinterModeMode into the token the printer command
            // expects.
            string tclCommand = string.Format("setStandbyMode {0}", mode.ToPrinterModeMode());
            SendCommand(ipAddr, "SetStandByMode", tclCommand, user, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets the job log.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="jobFile">The target job log file.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetJobLog(string ipAddress, IOutputFile jobFile, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            IRpcRequest request = new ClientRequestInfo(RequestInfoType.JobLog, jobFile);

            ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets the job log.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="jobFileName">The filename to save incoming data into.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetJobLog(string ipAddress, string jobFileName, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetJobLog(ipAddress, new InputOutputFile(jobFileName), receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets the config file.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="configFile">The target configuration file.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetConfig(string ipAddress, IOutputFile configFile, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            IRpcRequest request = new ClientRequestInfo(RequestInfoType.Config, configFile);

            ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets the config file.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="configFileName">The filename to save incoming data into.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetConfig(string ipAddress, string configFileName, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetConfig(ipAddress, new InputOutputFile(configFileName), receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets a camera image.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="imageFile">The receiving image file.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetCameraImage(string ipAddress, IOutputFile imageFile, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            IRpcRequest request = new ClientRequestInfo(RequestInfoType.CameraImage, imageFile);

            ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets a specific interior camera image.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="imageFile">The receiving image file.</param>
        /// <param name="camera">0 or 1</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetCameraImage(string ipAddress, IOutputFile imageFile, int camera, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            // Camera numbers other than 0 and 1 are silently ignored: no request is sent and no
            // error is raised.
            switch (camera)
            {
                case 0:
                    IRpcRequest request = new ClientRequestInfo(RequestInfoType.MultiCameraImage0, imageFile);
                    ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);
                    break;

                case 1:
                    request = new ClientRequestInfo(RequestInfoType.MultiCameraImage1, imageFile);
                    ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);
                    break;
            }
        }

        /// <summary>
        /// Gets a camera image.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="imageFileName">The filename to save incoming data into.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetCameraImage(string ipAddress, string imageFileName, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetCameraImage(ipAddress, new InputOutputFile(imageFileName), receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Gets a specific interior camera image.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="imageFileName">The filename to save incoming data into.</param>
        /// <param name="camera">0 or 1</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void GetCameraImage(string ipAddress, string imageFileName, int camera, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetCameraImage(ipAddress, new InputOutputFile(imageFileName), camera, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Get the job history file PDF or XML.
        /// </summary> 
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="jobDetailedHistoryId">The id in detailedhistory.csv (retrieved from status xml)</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static string GetJobHistoryFile(string ipAddress, string jobDetailedHistoryId, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            // Path.GetTempFileName creates an empty file on disk, and this method appends ".xml"
            // to that name. The request writes to the suffixed path, so the empty file is deleted
            // at once. The returned report file is owned by the caller, who must delete it.
            string tempFilePath = Path.GetTempFileName();
            File.Delete(tempFilePath);
            string jobReportFileName = tempFilePath + JobReportFileExtension;
            IPAddress ipAddr = ValidateIPAddress(ipAddress);

            if (string.IsNullOrWhiteSpace(jobDetailedHistoryId))
            {
                // An empty or blank id is reported as FileNotFoundException, the same exception
                // thrown when the printer sends no report, so callers cannot tell the two cases
                // apart by exception type.
                throw new FileNotFoundException();
            }
            // EndsWith here uses the current culture and is case sensitive, so ".SJR" is rejected.
            if (!jobDetailedHistoryId.EndsWith(JobReportRequestFileExtension))
            {
                throw new Exception("Unknown extension for " + jobDetailedHistoryId + ". Expected .sjr");
            }
            IRpcRequest request = new ClientRequestInfo(RequestInfoType.JobHistory, jobDetailedHistoryId, new InputOutputFile(jobReportFileName));

            ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);

            // A request can succeed without producing a file; this check turns that into an
            // exception instead of returning a path that does not exist.
            if (!File.Exists(jobReportFileName))
            {
                throw new FileNotFoundException();
            }

            // Only the first two bytes are examined below; a shorter or empty report leaves the
            // rest of the buffer at zero, so a report under two bytes is treated as XML.
            byte[] contents = new byte[8];
            using (FileStream fileStream = new FileStream(jobReportFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fileStream.Position = 0;
                fileStream.Read(contents, 0, contents.Length);
                fileStream.Flush();
                fileStream.Close();
            }

            //PDF file
            if (contents[0] == 0x25 && contents[1] == 0x50)
            {
                string pdfFile = Path.ChangeExtension(jobReportFileName, JobReportFileExtensionPDF);
                File.Move(jobReportFileName, pdfFile);
                jobReportFileName = pdfFile;
            }

            return jobReportFileName;
        }

        /// <summary>
        /// Receives and saves raw status file
        /// </summary>
        /// <param name="ipAddress">The remote ip address.</param>
        /// <param name="statusFile">The target resulting status file</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        /// <returns></returns>
        public static void GetStatusRaw(string ipAddress, IInputOutputFile statusFile, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            try
            {
                IPAddress ipAddr = ValidateIPAddress(ipAddress);
                IRpcRequest request = new ClientRequestInfo(RequestInfoType.Status, statusFile);

                ExecuteRequest(ipAddr, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);

                // Recording happens only after a successful fetch of valid data. The flag is
                // volatile so a toggle from another thread is seen on the next status call without
                // locking.
                if (statusFile.Valid && statusRecording)
                {
                    try
                    {
                        // The relative "Recording" path resolves against the current working
                        // directory at call time, which can differ from the directory
                        // StartStatusRecording created if the working directory changed in
                        // between. The raw ipAddress string becomes a folder name; an IPv6 address
                        // contains ':', which is invalid in a Windows path, and the resulting
                        // exception is not an ArgumentException and so propagates uncaught.
                        string tempDir = Path.Combine(RecordingSubdir, ipAddress);
                        if (!Directory.Exists(tempDir))
                        {
                            Directory.CreateDirectory(tempDir);
                        }
                        // The timestamp has one-second resolution, for example
                        // "240105-134502_status.sts". Two fetches for the same printer within one
                        // second produce the same name.
                        var subFname = string.Format("{0}_{1}", DateTime.Now.ToString("yyMMdd-HHmmss", CultureInfo.InvariantCulture), Path.GetFileName(statusFile.Name));
                        statusFile.Copy(Path.Combine(tempDir, subFname));
                    }
                    catch (ArgumentException ex)
                    {
                        Logger.Error("Status file is invalid: " + statusFile.ToString());
                        // "throw ex" resets the stack trace to this line. The outer catch below
                        // also catches this rethrow and logs it a second time.
                        throw ex;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                Logger.Error("Failed to recieve status file: " + ex);
                throw ex;
            }
        }

        /// <summary>
        /// Saves the raw status data into a file.
        /// </summary>
        /// <param name="ipAddress">The remote ip address.</param>
        /// <param name="statusFileName">The target resulting status file</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        /// <returns></returns>
        public static void SaveStatusRawIntoFile(string ipAddress, string statusFileName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetStatusRaw(ipAddress, new InputOutputFile(statusFileName), receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Retrieve status from the printer with the specified IP address, deserialize the data into
        /// XML file and save it to the specified file.
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">The remote ip address.</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added to FDM Monitor.</param>
        /// <param name="statusFileName">Name of file in which resulting XML-based status data will be saved.</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        /// <returns></returns>
        public static void SaveStatusXmlIntoFile(IContentParserFactory parserFactory, string ipAddress, string printerName, string statusFileName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            string tempStsFile = null;

            try
            {
                tempStsFile = Path.GetTempFileName();
                GetStatusViaXml(parserFactory, ipAddress, tempStsFile, statusFileName, printerName, receiveTimeoutInSec, sendTimeoutInSec, retry);
            }
            finally
            {
                // Path.GetTempFileName creates a real file, so it is removed even when the status
                // fetch throws. A failure to delete is only logged, so it never hides the original
                // exception.
                if (tempStsFile != null && File.Exists(tempStsFile) && !FileUtility.TryDelete(tempStsFile))
                {
                    Logger.Error("Failed to delete temp file:" + tempStsFile);
                }
            }
        }

        /// <summary>
        /// Retrieves status from the printer with the specified IP address, and deserializes the data into a status file source.
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">Remote client's IP address.</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static IStatusDataSetSource GetStatus(IContentParserFactory parserFactory, string ipAddress, string printerName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            // The in-memory name is built from the sanitized address so that concurrent requests
            // to different printers get distinct names.
            IInputOutputFile rawStatusFile = new MemoryFile(SanitizerUtil.SanitizeString(ipAddress, "_") + "status.sts");

            return GetStatus(parserFactory, ipAddress, rawStatusFile, printerName, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Retrieve status from the printer with the specified IP address, deserialize the
        /// data into XML and save it into the specified files.
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">Remote IP address.</param>
        /// <param name="rawStatusFile">Raw Status File Target</param>
        /// <param name="statusfilename">The target resulting status file</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static IStatusDataSetSource GetStatusViaXml(IContentParserFactory parserFactory, string ipAddress, IInputOutputFile rawStatusFile, string statusFilename, string printerName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetStatusRaw(ipAddress, rawStatusFile, receiveTimeoutInSec, sendTimeoutInSec, retry);
            return ReadStatusIntoXml(parserFactory, ipAddress, rawStatusFile, statusFilename, printerName);
        }

        /// <summary>
        /// Retrieve status from the printer with the specified IP address, deserialize the
        /// data into XML and save it into the specified files.
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">The remote ip address.</param>
        /// <param name="rawStatusFileName">Raw Status Filename Target</param>
        /// <param name="statusfilename">The target resulting status file</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static IStatusDataSetSource GetStatusViaXml(IContentParserFactory parserFactory, string ipAddress, string rawStatusFileName, string statusFilename, string printerName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            return GetStatusViaXml(parserFactory, ipAddress, new InputOutputFile(rawStatusFileName), statusFilename, printerName, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Retrieve status from the printer with the specified IP address, deserialize the
        /// data into XML and save it in a temporary file.
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">The remote ip address.</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static IStatusDataSetSource GetStatusViaXml(IContentParserFactory parserFactory, string ipAddress, string printerName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            string tempFile = null;
            string tempStsFile = null;

            try
            {
                tempFile = Path.GetTempFileName();
                // The XML output path is derived from the temp name by adding ".xml", for example
                // "tmp1A2B.tmp" becomes "tmp1A2B.tmp.xml". Both files are deleted in the finally
                // block, so the returned data source points at a file that no longer exists once
                // this method returns.
                tempStsFile = tempFile + JobReportFileExtension;

                return GetStatusViaXml(parserFactory, ipAddress, tempFile, tempStsFile, printerName, receiveTimeoutInSec, sendTimeoutInSec, retry);
            }
            finally
            {
                if (tempFile != null && File.Exists(tempFile) && !FileUtility.TryDelete(tempFile))
                {
                    Logger.Error("Failed to delete temp file:" + tempFile);
                }
                if (tempStsFile != null && File.Exists(tempStsFile) && !FileUtility.TryDelete(tempStsFile))
                {
                    Logger.Error("Failed to delete temp file:" + tempStsFile);
                }
            }
        }
        
        /// <summary>
        /// Retrieve status from the printer with the specified IP address, and deserializes the data into a status file source
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">Remote IP address.</param>
        /// <param name="rawStatusFileName">Raw Status Target</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <param name="receiveTimeoutInSec">The long socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static IStatusDataSetSource GetStatus(IContentParserFactory parserFactory, string ipAddress, IInputOutputFile rawStatusFile, string printerName, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            GetStatusRaw(ipAddress, rawStatusFile, receiveTimeoutInSec, sendTimeoutInSec, retry);
            return ReadStatus(parserFactory, ipAddress, rawStatusFile, printerName);
        }

        /// <summary>
        /// Reads the raw status data and deserialize the data into XML and save it into the specified file.
        /// </summary>
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">The printer's IP address.</param>
        /// <param name="rawStatusFile">Raw Status data file</param>
        /// <param name="statusfilename">The target resulting status file</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added to FDM Monitor.</param>
        /// <returns></returns>
        public static IStatusDataSetSource ReadStatusIntoXml(IContentParserFactory parserFactory, string ipAddress, IInputFile rawStatusdata, string statusFilename, string printerName)
        {
            string printTypeStr = StatusFileUtility.PrinterTypeFromRawStatus(rawStatusdata);
            Exception ex;

            //Factory printer
            if (SpdqUtils.IsModelerTarponClass(printTypeStr))
            {
                StatusFileReaderMulti multiStatus = new StatusFileReaderMulti(parserFactory, rawStatusdata, statusFilename, ipAddress, printerName, printTypeStr);
                StsFileStatus status = multiStatus.SaveXML(statusFilename, out ex);
                // Only Disconnected and GarbledOrInvalid are treated as failures; every other
                // StsFileStatus value falls through as success.
                if (status == StsFileStatus.Disconnected)
                {
                    throw new StatusProcessingException(string.Format("Unable to get XML-based status from printer at {0}. Printer is disconnected", ipAddress), status, ex);
                }
                if (status == StsFileStatus.GarbledOrInvalid)
                {
                    throw new StatusProcessingException(string.Format("Unable to get XML-based status from printer at {0}. Parsing error occurred.", ipAddress), status, ex);
                }
                return new XmlFileDataSource(statusFilename, ipAddress, printerName, printTypeStr, multiStatus.Status);
            }

            StatusFileReader statusFile = new StatusFileReader(parserFactory, rawStatusdata, ipAddress, printerName, printTypeStr);
            StsFileStatus statusSts = statusFile.SaveXML(statusFilename, out ex);
            if (statusSts == StsFileStatus.Disconnected)
            {
                throw new StatusProcessingException(string.Format("Unable to get XML-based status from printer at {0}. Printer is disconnected", ipAddress), statusSts, ex);
            }
            if (statusSts == StsFileStatus.GarbledOrInvalid)
            {
                throw new StatusProcessingException(string.Format("Unable to get XML-based status from printer at {0}. Parsing error occurred.", ipAddress), statusSts, ex);
            }
            return new XmlFileDataSource(statusFilename, ipAddress, printerName, printTypeStr);
        }

        /// <summary>
        /// Reads the raw status data and deserialize the data into XML and save it into the specified file.
        /// </summary>    
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>  
        /// <param name="ipAddress">The printer's IP address.</param>
        /// <param name="statusfilename">The target resulting status file</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added to FDM Monitor.</param>
        /// <returns></returns>
        public static IStatusDataSetSource ReadStatusIntoXml(IContentParserFactory parserFactory, string ipAddress, string rawStatusFileName, string statusFilename, string printerName)
        {
            IInputFile rawStatusdata = new InputOutputFile(rawStatusFileName);
            return ReadStatusIntoXml(parserFactory, ipAddress, rawStatusdata, statusFilename, printerName);
        }

        /// <summary>
        /// Reads the raw status data
        /// </summary>       
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>
        /// <param name="ipAddress">The printer's IP address.</param>
        /// <param name="rawStatusFile">Raw Status data file</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <returns></returns>
        public static IStatusDataSetSource ReadStatus(IContentParserFactory parserFactory, string ipAddress, IInputFile rawStatusFile, string printerName)
        {
            string printerType = StatusFileUtility.PrinterTypeFromRawStatus(rawStatusFile);
            Exception ex;

            //Factory printer
            if (SpdqUtils.IsModelerTarponClass(printerType))
            {
                // For the multi-record reader the XML is written over the raw status file's own
                // FullName. With a MemoryFile source that name is not a real disk path.
                StatusFileReaderMulti multiStatus = new StatusFileReaderMulti(parserFactory, rawStatusFile, rawStatusFile.FullName, ipAddress, printerName, printerType);
                StsFileStatus status = multiStatus.SaveXML(rawStatusFile.FullName, out ex);
                if (status == StsFileStatus.Disconnected)
                {
                    throw new StatusProcessingException(string.Format("Unable to get xml-based status from printer at {0}. Printer is disconnected", ipAddress), status, ex);
                }
                if (status == StsFileStatus.GarbledOrInvalid)
                {
                    throw new StatusProcessingException(string.Format("Unable to get xml-based status from printer at {0}. Parsing error occurred.", ipAddress), status, ex);
                }
                return new XmlFileDataSource(rawStatusFile.FullName, ipAddress, printerName, printerType, multiStatus.Status);
            }

            StatusFileReader statusFile = new StatusFileReader(parserFactory, rawStatusFile, ipAddress, printerName, printerType);
            // The single-record path only validates and returns the reader itself as the data
            // source; no XML file is written.
            StsFileStatus statusSts = statusFile.Validate(out ex);
            if (statusSts == StsFileStatus.Disconnected)
            {
                throw new StatusProcessingException(string.Format("Unable to get sts-based status from printer at {0}. Printer is disconnected", ipAddress), statusSts, ex);
            }
            if (statusSts == StsFileStatus.GarbledOrInvalid)
            {
                throw new StatusProcessingException(string.Format("Unable to get sts-based status from printer at {0}. Parsing error occurred.", ipAddress), statusSts, ex);
            }
            return statusFile;
        }

        /// <summary>
        /// Reads the raw status
        /// </summary>    
        /// <param name="parserFactory">Factory that produces request parsers that can extract an XML or STS record from the status stream. (See GetStatusViaXml).</param>      
        /// <param name="ipAddress">The printer's IP address.</param>
        /// <param name="rawStatusFileName">Raw Status filename file</param>
        /// <param name="printerName">Name of request printer as specified by the user when the printer was added in Insight.</param>
        /// <returns></returns>
        public static IStatusDataSetSource ReadStatus(IContentParserFactory parserFactory, string ipAddress, string rawStatusFileName, string printerName)
        {
            IInputFile rawStatusFile = new InputOutputFile(rawStatusFileName);
            return ReadStatus(parserFactory, ipAddress, rawStatusFile, printerName);
        }

        /// <summary>
        /// Sends the CMB file to the remote printer.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="CMBFilename">The file name.</param>
        /// <param name="username">The user name.</param>
        /// <param name="jobname">The job name.</param>
        /// <param name="callback">The client callback.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        /// <exception cref="System.ArgumentException">CMBFilename argument is missing</exception>
        public static void SendCMB(string ipAddress, string CMBFilename, string username, string jobname, RpcClientCallback callback = null, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultLongSocketTimeout, bool retry = false)
        {
            if (string.IsNullOrEmpty(CMBFilename))
            {
                throw new ArgumentException("CMBFilename argument is missing");
            }
            var zipFile = new InputOutputFile(CMBFilename);
            var fileName = zipFile.FullName;
            if (!zipFile.Valid)
            {
                throw new ArgumentException(string.Format("CMB data [{0}] is not valid", fileName));
            }
            //Old printers use .cmb files and firmware>=v6 use .cmb.gz files
            if (!zipFile.FullName.ToLowerInvariant().EndsWith(".cmb.gz", StringComparison.InvariantCultureIgnoreCase)
                && !zipFile.Extension.ToLowerInvariant().Equals(".cmb", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException(string.Format("CMB File [{0}] is the wrong type, expecting .cmb or .cmb.gz", fileName));
            }

            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            string safeUsername = SanitizerUtil.SanitizeString(username, AllowedUsernameCharacters, "_");
            string safeJobname = SanitizerUtil.SanitizeString(jobname, "_");
            IRpcRequest request = new ClientSendFile(zipFile, safeUsername, safeJobname);

            ExecuteRequest(ipAddr, request, callback, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Sends the UPG file to the remote printer.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="upgFilename">The file name.</param>
        /// <param name="username">The user name.</param>
        /// /// <param name="callback">The client callback.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        /// <exception cref="System.ArgumentException">UPG Filename argument is missing
        /// or
        /// UPG data [ + fullPath + ] is not valid.
        /// or
        /// UPG Data [ + fullPath + ] is the wrong type, expecting .upg</exception>
        public static void SendUPG(string ipAddress, string upgFilename, string username, RpcClientCallback callback = null, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultLongSocketTimeout, bool retry = false)
        {
            if (string.IsNullOrEmpty(upgFilename))
            {
                throw new ArgumentException("UPG Filename argument is missing");
            }
            var upgInputFile = new InputOutputFile(upgFilename);
            var fullPath = upgInputFile.FullName;
            if (!upgInputFile.Valid)
            {
                throw new ArgumentException(string.Format("UPG data [{0}] is not valid.", fullPath));
            }
            // ".oml" is accepted too, although the error message names only ".upg". The full local
            // path is sent as the job name.
            if (upgInputFile.Extension.ToLowerInvariant() != UPGFileExtension && upgInputFile.Extension.ToLowerInvariant() != OMLFileExtension)
            {
                throw new ArgumentException(string.Format("UPG Data [{0}] is the wrong type, expecting {1}", fullPath, UPGFileExtension));
            }

            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            string safeUsername = SanitizerUtil.SanitizeString(username, AllowedUsernameCharacters, "_");
            IRpcRequest request = new ClientSendFile(upgInputFile, safeUsername, fullPath);

            ExecuteRequest(ipAddr, request, callback, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Sends the LIC file to the remote printer.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="licFilename">The file name.</param>
        /// <param name="username">The user name.</param>
        /// /// <param name="callback">The client callback.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void SendLicenseFile(string ipAddress, string licFilename, string username, RpcClientCallback callback = null, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultLongSocketTimeout, bool retry = false)
        {
            if (string.IsNullOrEmpty(licFilename))
            {
                throw new ArgumentException("License Filename argument is missing");
            }
            var licenseInputFile = new InputOutputFile(licFilename);
            if (!licenseInputFile.Valid)
            {
                throw new ArgumentException(string.Format("License data [{0}] is not valid.", licenseInputFile.FullName));
            }
            // ToLowerInvariant makes the check case-insensitive, so "KEY.LIC" passes.
            if (licenseInputFile.Extension.ToLowerInvariant() != LicenseFileExtension)
            {
                throw new ArgumentException(string.Format("License Data [{0}] is the wrong type, expecting {1}", licenseInputFile.FullName, LicenseFileExtension));
            }

            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            string safeUsername = SanitizerUtil.SanitizeString(username, AllowedUsernameCharacters, "_");
            IRpcRequest request = new ClientSendFile(licenseInputFile, safeUsername, SendLicenseFileJobName);

            ExecuteRequest(ipAddr, request, callback, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Sends the Setup Code to the remote printer.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="strSetupCode">The Setup Code.</param>
        /// <param name="username">The user name.</param>
        /// <param name="callback">The client callback.</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void SendSetupCode(string ipAddress, string strSetupCode, string username, RpcClientCallback callback = null, int receiveTimeoutInSec = DefaultLongSocketTimeout, int sendTimeoutInSec = DefaultLongSocketTimeout, bool retry = false)
        {
            if (string.IsNullOrEmpty(strSetupCode))
            {
                // The message names a license file even though this check is on the setup code.
                throw new ArgumentException("License Filename argument is missing");
            }

            // The path is fixed, so two concurrent SendSetupCode calls share and overwrite the
            // same temp file, and one call's finally block can delete it while the other is still
            // sending.
            var path = string.Join("\\", new string[] { Path.GetTempPath(), SetupCodeFileName });

            try
            {
                // WriteAllText writes UTF-8 without a BOM.
                File.WriteAllText(path, strSetupCode);

                var setupCodeInputFile = new InputOutputFile(path);
                if (!setupCodeInputFile.Valid)
                {
                    throw new ArgumentException(string.Format("Setup code data [{0}] is not valid.", setupCodeInputFile.FullName));
                }

                IPAddress ipAddr = ValidateIPAddress(ipAddress);
                string safeUsername = SanitizerUtil.SanitizeString(username, AllowedUsernameCharacters, "_");
                IRpcRequest request = new ClientSendFile(setupCodeInputFile, safeUsername, SetupCodeJobName);

                ExecuteRequest(ipAddr, request, callback, receiveTimeoutInSec, sendTimeoutInSec, retry);
            }
            finally
            {
                // The finally block runs even when validation or the send fails, so the plain-text
                // code does not stay on disk. File.Delete does not throw if the file is already
                // gone.
                File.Delete(path);
            }
        }

        /// <summary>
        /// Reorders the queue item.
        ///</summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="jobOwner">User who initially submitted the reorder job - this is NOT the user requesting this reorder.</param>
        /// <param name="jobID">The job queue ID maintained by the printer.</param>
        /// <param name="newIndex">The new position.</param>
        /// <param name="modCount">Modification count of the job queue</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void ReorderQueue(string ipAddress, string jobOwner, string jobID, int newIndex, int modCount, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            // The job id is parsed to an int before formatting, so only digits, with an optional
            // sign, reach the command text. This blocks extra tokens from being injected into the
            // printer command.
            int jobIdNum = ValidateJobID(jobID);
            // For example, ReorderQueue(ip, "bob", "42", 0, 7) sends "ReorderQueue 42 0 7".
            // modCount lets the printer reject the change if the queue was modified since it was
            // read.
            string strParam = string.Format("ReorderQueue {0} {1} {2}", jobIdNum, newIndex, modCount);

            SendCommand(ipAddr, "Reorder", strParam, jobOwner, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        /// <summary>
        /// Deletes the job item from the queue.
        /// </summary>
        /// <param name="ipAddress">The remote IP address.</param>
        /// <param name="jobOwner">User who initially submitted the job - this is NOT the user who is requesting this deletion.</param>
        /// <param name="jobID">The job queue ID</param>
        /// <param name="modCount">Modification count of the job queue</param>
        /// <param name="receiveTimeoutInSec">The longer socket response timeout in seconds.  Applies to "status" command.</param>
        /// <param name="sendTimeoutInSec">The default socket response timeout in seconds.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        public static void DeleteFromQueue(string ipAddress, string jobOwner, string jobID, int modCount, int receiveTimeoutInSec = DefaultSocketTimeout, int sendTimeoutInSec = DefaultSocketTimeout, bool retry = false)
        {
            IPAddress ipAddr = ValidateIPAddress(ipAddress);
            int jobIdNum = ValidateJobID(jobID);
            string strParam = string.Format("DeleteFromQueue {0} {1}", jobIdNum, modCount);

            SendCommand(ipAddr, "Delete", strParam, jobOwner, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        #endregion

        #region Private Utility Functions

        private static void SendCommand(IPAddress ipAddress, string commandName, string commandContents, string jobOwner, int receiveTimeoutInSec, int sendTimeoutInSec, bool retry)
        {
            // The command travels as a small in-memory file named "command.tcl". The local name
            // gets the command name as a prefix, for example "Pausecommand.tcl". BytesNoBOM keeps
            // a byte-order mark out of the script text.
            IRpcRequest request = new ClientSendCommand(new MemoryFile(string.Format("{0}{1}", commandName, "command.tcl"), FileUtils.BytesNoBOM(commandContents)), jobOwner, "command.tcl");
            ExecuteRequest(ipAddress, request, null, receiveTimeoutInSec, sendTimeoutInSec, retry);
        }

        private static int ValidateJobID(string jobID)
        {
            int jobIdNum;

            // int.TryParse uses the current culture and accepts surrounding whitespace. A null id
            // fails parsing and is reported as invalid rather than throwing ArgumentNullException.
            if (!int.TryParse(jobID, out jobIdNum))
            {
                throw new ArgumentException(string.Format("ERROR: Invalid jobid [{0}]", jobID));
            }

            return jobIdNum;
        }

        private static IPAddress ValidateIPAddress(string ipAddress)
        {
            IPAddress ipAddr;
            if (!IPAddress.TryParse(ipAddress, out ipAddr))
            {
                throw new ArgumentException(string.Format("ERROR: Invalid IP address [{0}]", ipAddress));
            }

            return ipAddr;
        }

        private static void ExecuteRequest(IPAddress ipAddr, IRpcRequest clientOperation, RpcClientCallback callback, int receiveTimeoutInSec, int sendTimeoutInSec, bool retry)
        {
            Exception exception;
            // A false result from the operation, with or without a captured exception, becomes an
            // RpcRequestException. Callers therefore see a single failure type, and the inner
            // exception is null when the request failed without throwing.
            if (!PerformOperation(ipAddr, clientOperation, callback, out exception, receiveTimeoutInSec, sendTimeoutInSec, retry))
            {
                string message = string.Format("Client operation {0} failure, see SocketClient trace output for details.", clientOperation);
                if (exception != null)
                {
                    Logger.Error(exception, message);
                }
                else
                {
                    Logger.Error(message);
                }

                //Throws exception to let user know error has happened.
                throw new RpcRequestException(message, exception);
            }
        }

        private static IRpcClient CreateClient(IPAddress ipAddr, int receiveTimeoutInSec, int sendTimeoutInSec, bool retry)
        {
            // The final delegate decides whether the socket client may try again. It retries only
            // when the caller asked for retry and the printer still answers a reachability check,
            // which avoids repeated timeouts against a host that is down. The 128 is passed
            // straight to RpcSocketClient.
            return new RpcSocketClient(ipAddr, receiveTimeoutInSec, sendTimeoutInSec, 128, (client) => 
            {
                return retry && NetworkUtility.CouldBeReached(ipAddr);
            });
        }

        private static bool PerformOperation(IPAddress ipAddr, IRpcRequest request, RpcClientCallback callback, out Exception exception,
            int receiveTimeoutInSec, int sendTimeoutInSec, bool retry)
        {
            // Disposable.Using disposes the client after the lambda returns, so each operation
            // opens and closes its own connection.
            var result = Disposable.Using(() => CreateClient(ipAddr, receiveTimeoutInSec, sendTimeoutInSec, retry), 
                (client) =>
                {
                    // Timeouts are given in seconds and converted to milliseconds, for example 60
                    // becomes 60000. Values above int.MaxValue / 1000 overflow.
                    client.ReceiveTimeout = receiveTimeoutInSec * 1000;
                    client.SendTimeout = sendTimeoutInSec * 1000;
                    // A failed Connect is not treated as an error here. The request still runs and
                    // reports its own failure through its result.
                    if (client.Connect())
                    {
                        Logger.Trace("CSC: Client connected = {0}", client);
                    }
                    Exception ex = null;
                    var pfrResult = request.ProcessRequest(client, callback, out ex);
                    Logger.Trace("CSC: (ProcessRequest) PFR result = {0}", pfrResult);
                    return new Tuple<bool, Exception>(pfrResult, ex);
                }
            );
            exception = result.Item2;

            return result.Item1;
        }

        #endregion

        public static void StartStatusRecording()
        {
            // The directory is created before the flag is set so the first recorded status finds
            // it.
            var fullPath = Path.GetFullPath(RecordingSubdir);
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }
            statusRecording = true;
        }

        public static void StopStatusRecording()
        {
            statusRecording = false;
        }
    }
}
