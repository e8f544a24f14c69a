/*
 * Declares the calls made to a printer's job manager service. They cover identity and embedded
 * hardware parameters, job submission and queue control, status and job queries, licensing, file
 * transfers and diagnostics. Most members are synchronous; IsAliveAsync is the only one that
 * returns a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PrinterServiceProxy;
using PrinterServiceProxy.SvcPrinter;

namespace PrinterDriverPJ
{
    public interface IJobManagerClient
    {
        /// <summary>
        /// The watermark is passed by ref, so the implementation can hand back a new value for the
        /// caller to pass on its next call.
        /// </summary>
        PrinterHistoryParameters GetPrinterHistory(int maxJobCount, ref string watermark);

        string GetPrinterUniqueId();

        string GetIpAddress();

        EmbeddedParameters GetEmbParams();

        /// <summary>
        /// These embedded getters take an optional EmbeddedParameters, such as one returned by
        /// GetEmbParams; it defaults to null.
        /// </summary>
        string GetFirmwareVersion(EmbeddedParameters embeddedParams = null);

        string GetEmbeddedSerialCode(EmbeddedParameters embeddedParams = null);

        string GetEmbeddedHaspSerialCode(EmbeddedParameters embeddedParams = null);

        string GetEmbeddedIpAddress(EmbeddedParameters embeddedParams = null);

        DeadZoneParams GetEmbeddedDeadzoneParams(EmbeddedParameters embeddedParams = null);

        ThreeDimensionsPlatterSize GetEmbeddedPlatterSize(EmbeddedParameters embeddedParams = null); 

        /// <summary>
        /// Returns both names through out parameters instead of a return value.
        /// </summary>
        void GetPrinterName(out string name, out string displayName);

        /// <summary>
        /// Reports success as the bool and returns the new job id and a message through out
        /// parameters.
        /// </summary>
        bool SubmitPrintJob(string filePath, string owner, string jobName, Dictionary<string, string> options, out string jobId, out string message);

        void JobMoveDown(string jobId);

        void JobMoveUp(string jobId);

        void JobDelete(string jobId);

        void ClearQueue();

        bool IsAlive();

        /// <summary>
        /// Task-based counterpart of IsAlive.
        /// </summary>
        Task<bool> IsAliveAsync();

        /// <summary>
        /// Get-ResinTanksStatus
        /// </summary>
        IEnumerable<ResinTank> GetResinTanksStatus();

        /// <summary>
        /// Get-PrinterStatus
        /// </summary>
        ePrinterStatus GetPrinterStatus();

        /// <summary>
        /// Returns either the most recently asked status, or a combination of requests result within a short time period
        /// </summary>
        PrinterStatusAndQueueResult GetPrinterStatusAndQueue(int archivedJobsToRetrieve);

        JobStatusExtern GetJobStatus(string currentJobJobId);

        IEnumerable<JobDescriptorExtern> GetJobList(int archivedJobsToRetrieve);

        string GetJobManagerApiVersion();

        System.Version GetJobManagerInstalledVersion();

        int GetPrinterTypeId();

        LicenseInfoClass GetLicenseInfo();

        OnlineMachine GetMachineOnlineData(string printerUniqueId, string apiServiceVersion, string serverInstalledVersion);

        bool KeepPrinterAlive();

        /// <summary>
        /// Returns formatted table of custom values
        /// </summary>
        /// <param name="valuesZipJSON">(optional) If exists, returns link to zip object with file data</param>
        IEnumerable<CustomValuesTable> GetPrinterCustomValues(out string valuesZipJSON);

        JobSnapshotStream GetJobSnapshot(string jobId);

        void PauseJob(string jobId);
        /// <summary>
        /// Resuming takes a slice number as well as the job id.
        /// </summary>
        void ResumeJob(string jobId, uint sliceNumber);

        void SetNewJobStartDelay(string jobId, int startDelayInSeconds);

        void RestartJob(string job, string owner);

        void UpgradeJobManager(string fileToken);

        void SetTimedLicense(bool isTimedLicense);

        string GetSupportFiles();

        /// <summary>
        /// Both zipped-file getters take a Unix timestamp, and the embedded variant also takes a
        /// file count.
        /// </summary>
        string GetPrinterFilesZipped(ulong unixTimestamp);

        string GetEmbeddedBackupFilesZippedPath(int numOfFiles, ulong unixTimestamp);
        
        IEnumerable<string> GetPrinterErrors();

        string UploadFileToJobManager(string filePath, string jobManagerFileTypeKey);
        /// <summary>
        /// This overload also reports success and an eUploadFileError code through out parameters.
        /// </summary>
        string UploadFileToJobManager(string fullFileName, string jobManagerFileTypeKey, out bool operationSucceeded, out eUploadFileError errorCode);

        PrinetrPropertiesClass GetPrinetrProperties();
    }
}
