/*
 * Declares the per-printer remote operations layered on IPrinter: two connection-state events and
 * asynchronous calls for authentication, job queue control, history, files, camera images and
 * printer settings. Almost every method takes a CancellationToken, and the queue-changing calls
 * return an IPrinterQueue, so a caller gets the queue state after the change.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterService
{
    public interface IPrinterRemote : IPrinter
    {
        /// <summary>
        /// Both events pass the affected IPrinterRemote itself to their handlers, as the
        /// PrinterOfflineHandler and PrinterBackOnlineHandler delegates declare.
        /// </summary>
        event PrinterOfflineHandler PrinterOffline;

        event PrinterBackOnlineHandler PrinterBackOnline;

        Task<bool> Authenticate(CancellationToken cancellationToken);

        Task<string> GetJobLog(CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other methods, this one takes the token first, before maxJobCount and the
        /// watermark string.
        /// </summary>
        Task<IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken, int maxJobCount, string watermark);

        Task<string> GetCameraImage(CancellationToken cancellationToken);

        Task<string[]> GetCameraImages(CancellationToken cancellationToken);

        Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken);

        Task<string> GetConfig(string filePath, CancellationToken cancellationToken);

        Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, CancellationToken cancellationToken);

        /// <summary>
        /// This overload adds a requestType string to the call above. Both return ISanitizedLogs,
        /// which exposes the log list through GetLogs and a watermark through
        /// GetWatermark(prevWatermark).
        /// </summary>
        Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, string requestType, CancellationToken cancellationToken);

        Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken);

        Task<PrintJob> SubmitPrintJob(string filePath, string owner, string jobName, Dictionary<string, string> options, CancellationToken cancellationToken);

        Task<IPrinterQueue> ReorderPrinterQueue(string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken);

        /// <summary>
        /// This is the only method here without a CancellationToken, so a caller cannot cancel it
        /// through this interface.
        /// </summary>
        Task<IPrinterQueue> DeleteQueuedJob(string jobId);

        Task<bool> Ping(CancellationToken cancellationToken);

        Task<PrinterStatus> SendFirmwareFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken);

        Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken);

        Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken);

        Task<PrinterStatus> SendLicenseFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken);

        Task<PrinterStatus> SendSetupCode(string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken);

        Task<string> GetJobImage(string jobId, CancellationToken cancellationToken);

        Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken);

        Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken);

        Task<IPrinterQueue> SetNewJobStartDelay(string jobId, int startDelayInSeconds, CancellationToken cancellationToken);

        Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken);

        Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken);

        Task<string> GetSupportFiles(CancellationToken cancellationToken);

        /// <summary>
        /// These three return a success flag paired with a PrinterStatus in a Tuple, read as Item1
        /// and Item2.
        /// </summary>
        Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken);

        Task<Tuple<bool, PrinterStatus>> Pause(string userName, CancellationToken cancellationToken);

        /// <summary>
        /// Protobuf.StandByMode has members only at 1 and 2, so default(StandByMode), which is 0,
        /// matches no named mode.
        /// </summary>
        Task<Tuple<bool, PrinterStatus>> SetStandByMode(string userName, Protobuf.StandByMode mode, CancellationToken cancellationToken);
    }
}
