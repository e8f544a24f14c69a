using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FDMStatusTypes;
using NLog;
using PrinterDriverFDM.Facade;
using PrinterService;
using PrinterService.Exceptions;
using Metrics;
using MemberInfo = System.Reflection.MemberInfo;
using Type = System.Type;

namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        private IEnumerable<PrintJob> BuildPrintQueue(string printerIdentifier, dynamic queue, IMaterialRemainingCalculator calculator, TimeSpan printerTimeOffset)
        {
            var printJobsList = new List<PrintJob>();
            // A null queue yields an empty list rather than null, so callers can always enumerate
            // the result.
            if (queue != null)
            {
                var position = 0;
                foreach (var q in queue)
                {
                    // Only the first queued job (position == 0) gets the calculator, so the material
                    // estimate is attached to the head of the queue and later jobs are converted
                    // with null.
                    printJobsList.Add(JobConverter.ConvertQueuedJob(printerIdentifier, q, position < 1 ? calculator : null, printerTimeOffset));
                    position++;
                }
            }

            return printJobsList;
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static Random _random = new Random();
        
        public Task<PrinterStatus> Upgrade(string filePath, string username)
        {
			return Task.Run(async () => 
			{
                // Force printer cache update to make sure that we are working with the latest active printer state
                UpdateCache(true);
                
                // The printer status type decides which state enum applies: the multi-extruder
                // item is compared against MultiExtruderPrinterStates, any other item against
                // PrinterStates.
                if ((bool) (_psi.GetType() == typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem) && _psi.Status != MultiExtruderPrinterStates.PrinterInUpgradeMode) || 
                    (_psi.GetType() != typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem) && _psi.Status != PrinterStates.PrinterInUpgradeMode))
                {
                    throw new PrinterNotInUpgradeStateException($"FDM printer {Name} is not in upgrade mode");
                }

                try
                {
                    // This block has been keep for backward compatibility
                    // Because it is not possible to know the actual version a received from the printer at the location
                    // where it is initially sent if filepath is missing
                    // we can not check the actual version of the firmware
                    if (string.IsNullOrEmpty(filePath))
                    {
                        // With no file path given, the firmware is downloaded first and SendUPG is
                        // only called from the callback with the downloaded path.
                        await _printerDriverFdm.FirmwareUpdateManager
                            .DownloadAndUpdate(this, (path) =>
                            {
                                _printerDriverFdm.SendUPG(this, path, username);
                            });
                    }
                    else
                    {
                        _printerDriverFdm.SendUPG(this, filePath, username);
                    }

                    // This is the status as cached before the final refresh in the finally block.
                    return _currentStatus;
                }
                catch (Exception e)
                {
                    var errorMessage = "request to send firmware file failed for printer serial=" + SerialNumber +
                                       " and model=" + Model + " with message: " + e.Message;
                    Logger.Error(e, errorMessage);
                    // An ArgumentException from the download or send is reported as a missing
                    // firmware file; every other failure is wrapped in a plain Exception carrying
                    // the same message.
                    if (e is ArgumentException)
                    {
                        throw new FirmwareFileNotFoundException(errorMessage, e);
                    }
                    else
                    {
                        throw new Exception(errorMessage, e);
                    }
                }
                finally
                {
                    // Runs on success and on failure, so the cached state reflects whatever the
                    // printer did after the upgrade attempt.
                    UpdateCache(true);
                }
            });
        }
        
        /// <summary>
        /// Runs a firmware file operation with this printer as its executor.
        /// </summary>
        private PrinterStatus ExecuteUpdateFileOperation(Func<PrinterFDM, PrinterStatus> operation)
        {
            return operation(this);
        }

        /// <summary>
        /// Sends the firmware file through Upgrade, which checks the upgrade mode and downloads the
        /// firmware when no file is given.
        /// </summary>
        private void SendFirmwareFile(PrinterFDM printer, string filePath, string username)
        {
            printer.Upgrade(filePath, username).GetAwaiter().GetResult();
        }

        /// <summary>
        /// This printer type does not support file upload or license changes; both calls always
        /// throw.
        /// </summary>
        public Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Job images, per-job control and on-demand log requests are not offered by FDM printers.
        /// </summary>
        public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, string requestType, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<string> GetJobImage(string jobId, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<IPrinterQueue> SetNewJobStartDelay(string jobId, int startDelayInSeconds, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
    }
}
