/*
 * Declares the vendor-neutral asynchronous printer operations, each addressing a printer by its ID
 * string. Queue and job operations return the resulting IPrinterQueue. Setup, firmware and license
 * operations return a PrinterStatus. Pause, standby and history deletion return a bool paired with
 * a status. Every method except DeleteQueuedJob takes a CancellationToken.
 */
using PrinterService.Protobuf;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterService
{
    /// <summary>
    /// Defines a provider-independent core set of printer control functions.
    /// </summary>
    public interface IPrinterApi
    {
        Task<bool> AuthenticatePrinter(string printerId, CancellationToken cancellationToken);

        Task<string> GetJobLog(string printerId, CancellationToken cancellationToken);

        Task<string> GetJobHistoryFile(string printerId, string jobDetailedHistoryId, CancellationToken cancellationToken);

        Task<string> GetSupportFiles(string printerId, CancellationToken cancellationToken);

        /// <summary>
        /// Takes a job count limit and a watermark string. The IPrinterHistory it returns carries
        /// its own watermark.
        /// </summary>
        Task<IPrinterHistory> GetHistory(string printerId, int maxJobCount, string watermark, CancellationToken cancellationToken);

        Task<string> GetCameraImage(string printerId, CancellationToken cancellationToken);
        Task<string[]> GetCameraImages(string printerId, CancellationToken cancellationToken);

        Task<string> GetConfig(string printerId, string filePath, CancellationToken cancellationToken);

        /// <summary>
        /// The overload with requestType passes one more selector string. Otherwise both take the
        /// same printer ID and watermark.
        /// </summary>
        Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerId, string watermark, CancellationToken cancellationToken);

        Task<ISanitizedLogs> GetSanitizedPrinterFiles(string printerId, string watermark, string requestType, CancellationToken cancellationToken);

        Task<string> GetStatusFile(string printerId, string filePath, CancellationToken cancellationToken);

        Task<PrinterStatus> GetPrinterStatus(string printerId, CancellationToken cancellationToken);

        /// <summary>
        /// Options are free-form string pairs, and the result describes the submitted job.
        /// </summary>
        Task<PrintJob> SubmitPrintJob(string printerId, string filePath, string owner, string jobName,
           Dictionary<string, string> options, CancellationToken cancellationToken);

        /// <summary>
        /// Moves a job from oldPosition to newPosition and returns the queue as it stands
        /// afterwards.
        /// </summary>
        Task<IPrinterQueue> ReorderPrinterQueue(
           string printerId, string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken);

        /// <summary>
        /// Takes no CancellationToken, so a caller cannot cancel this request through a token.
        /// </summary>
        Task<IPrinterQueue> DeleteQueuedJob(string printerId, string jobId);

        Task<PrinterStatus> SendFirmwareFile(string printerId, string filePath, string username,
           string backOfficeKey, CancellationToken cancellationToken);

        Task<bool> UploadFile(string printerId, string filePath,
           string backOfficeKey, CancellationToken cancellationToken);

        Task<bool> SetLicenseStatus(string printerId, string licenseName, bool licenseStatus, CancellationToken cancellationToken);

        Task<PrinterStatus> SendLicenseFile(string printerId,
           string filePath, string username, string backOfficeKey, CancellationToken cancellationToken);

        Task<PrinterStatus> SendSetupCode(string printerId, string setupCode, string username,
           string backOfficeKey, CancellationToken cancellationToken);

        Task<IPrinterQueue> PauseJob(string printerId, string jobId, CancellationToken cancellationToken);
        Task<IPrinterQueue> ResumeJob(string printerId, string jobId, uint sliceNumber, CancellationToken cancellationToken);
        Task<IPrinterQueue> SetNewJobStartDelay(string printerId, string jobId, int startDelayInSeconds, CancellationToken cancellationToken);
        Task<IPrinterQueue> RestartJob(string printerId, string jobId, string owner, CancellationToken cancellationToken);

        Task<IPrinterQueue> ClearQueue(string printerId, CancellationToken cancellationToken);
        /// <summary>
        /// Each of these three returns a bool together with a PrinterStatus.
        /// </summary>
        Task<System.Tuple<bool, PrinterStatus>> DeleteJobHistory(string printerId, string username, CancellationToken cancellationToken);
        Task<System.Tuple<bool, PrinterStatus>> Pause(string printerId, string username, CancellationToken cancellationToken);
        Task<System.Tuple<bool, PrinterStatus>> SetStandByMode(string printerId, string username, StandByMode mode, CancellationToken cancellationToken);
    }
}
