/*
 * Every IPrinterRemote member in this part of SLAPrinter throws at once instead of talking to the
 * printer. None of these methods is marked async, so the exception is raised when the method is
 * called, before any Task is returned. A caller that only awaits inside a try block still catches
 * it, but code that stores the Task and awaits it later sees the throw at the call site.
 * UploadFile throws NotSupportedException, while the other methods shown here throw
 * NotImplementedException, so a caller that filters on one exception type will not catch both.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PrinterService;

namespace PrinterDriverSLA
{
    /// <summary>
    /// The IPrinterRemote operations the Neo API (V1) does not offer: it only answers GET requests
    /// for the printer's information, status, current job, queue and job list, and refuses every
    /// POST, so nothing can be sent to or changed on the printer through it.
    /// </summary>
    public partial class SLAPrinter
    {
        #region IPrinterRemote Methods

        /// <summary>
        /// Job, camera and configuration reads are left out here because the only reads this
        /// printer answers are listed in the class summary above.
        /// </summary>
        public Task<string> GetJobLog(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetCameraImage(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetConfig(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Neither overload of GetSanitizedPrinterFiles reads its watermark or requestType
        /// argument; both throw before any argument is used.
        /// </summary>
        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, string requestType, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Submitting a job would need a POST, so this throws before the file path, owner, job name
        /// or options are looked at.
        /// </summary>
        public Task<PrintJob> SubmitPrintJob(string filePath, string owner, string jobName, Dictionary<string, string> options, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> ReorderPrinterQueue(string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DeleteQueuedJob takes no CancellationToken, unlike its neighbours, and throws just the
        /// same.
        /// </summary>
        public Task<IPrinterQueue> DeleteQueuedJob(string jobId)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendFirmwareFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only this method throws NotSupportedException; code that handles NotImplementedException
        /// to mark features as unavailable will let this one through.
        /// </summary>
        public Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The licence, setup-code and firmware senders throw before their username or key
        /// arguments are read.
        /// </summary>
        public Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendLicenseFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PrinterStatus> SendSetupCode(string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetJobImage(string jobId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each queue action here (pause, resume, start delay, restart, clear) would return an
        /// IPrinterQueue on success; none returns at all.
        /// </summary>
        public Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> SetNewJobStartDelay(string jobId, int startDelayInSeconds, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetSupportFiles(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DeleteJobHistory, Pause and SetStandByMode would return a success flag paired with a
        /// PrinterStatus, but here they throw instead of returning a false flag.
        /// </summary>
        public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<Tuple<bool, PrinterStatus>> Pause(string userName, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string userName, PrinterService.Protobuf.StandByMode mode, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
