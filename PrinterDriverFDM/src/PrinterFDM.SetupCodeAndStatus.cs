/*
 * Sends a setup code to an FDM printer and turns a cached status item into a PrinterStatus.
 * SendSetupCode refreshes the cache, checks that the printer accepts setup codes, is in its
 * upgrade state and was given a non-empty code, then hands the code to the driver.
 * BuildPrinterStatus picks the multi-extruder or single-status conversion from the item's runtime
 * type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using PrinterService;
using PrinterService.Exceptions;
using NLog;
using PrinterDriverFDM.Facade;
using Polly;
using System.Collections.Concurrent;

namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        #region More Remote Methods

        public Task<PrinterStatus> SendSetupCode(string setupCode, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            // The token only stops the task from starting if it is already cancelled; the work
            // inside never checks it.
            return Task.Run(() =>
            {
                // Refreshing first makes the checks below read current state rather than stale
                // cached values.
                UpdateCache(true);

                try
                {
                    if (!CanAcceptSetupCodes())
                    {
                        throw new SetupCodeUnacceptedException($"FDM printer {Name} does not accept setup codes.");
                    }

                    // The exact type is compared, so a type derived from
                    // MultiExtruderPrinterStatusItem falls into the second branch and is cast to
                    // PrinterStatusItem.
                    var isNotInUpgradeState = (_psi.GetType().Equals(typeof(MultiExtruderPrinterStatusItem)) &&
                                               ((MultiExtruderPrinterStatusItem) _psi).Status !=
                                               MultiExtruderPrinterStates.MULTIEXTRUDERUPGRADE) ||
                                              (!_psi.GetType().Equals(typeof(MultiExtruderPrinterStatusItem)) &&
                                               ((PrinterStatusItem)_psi).Status != PrinterStates.UPGRADE);

                    if (isNotInUpgradeState)
                    {
                        throw new PrinterNotInUpgradeStateException($"FDM printer {Name} is not in upgrade mode");
                    }

                    if (string.IsNullOrEmpty(setupCode))
                    {
                        throw new ArgumentException("Input setup code string is empty");
                    }

                    _printerDriverFdm.SendSetupCode(this, setupCode, username);

                    // The return value is read before the finally block's refresh runs.
                    return _currentStatus;
                }
                catch (Exception e)
                {
                    // Every failure, including the three checks above, is rewrapped as a plain
                    // Exception, so callers find the specific type only in InnerException.
                    var msg = $"request to send setup code failed for printer serial={SerialNumber} and model={Model} with message: {e.Message}";
                    Logger.Error(e, msg);
                    throw new Exception(msg, e);
                }
                finally
                {
                    // Runs on success and failure alike, so the cache reflects whatever the driver
                    // call changed.
                    UpdateCache(true);
                }
            }, cancellationToken);
        }

        #endregion

        #region Private Methods

        private static PrinterStatus BuildPrinterStatus(dynamic statusItem, IMaterialRemainingCalculator materialRemainingCalculator, TimeSpan printerTimeoffset)
        {
            var printJob = JobConverter.ConvertCurrentJob(statusItem.Printer.UniqueID, statusItem.CurrentJob, materialRemainingCalculator, printerTimeoffset);

            // When a job exists its warnings take over the list, and the list is emptied so each
            // warning appears once; for example, two warnings go to the job and the status gets
            // none.
            var warnings = CreatePrinterWarnings(statusItem);
            if (printJob != null)
            {
                printJob.Warnings.AddRange(warnings);
                warnings.Clear();
            }
            
            if (statusItem.GetType().Equals(typeof(MultiExtruderPrinterStatusItem)))
            {
                var statusOut = (MultiExtruderPrinterStatusItem)statusItem;
                return new PrinterStatus
                {
                    State = StateConverter.ConvertMulti(statusOut.Status),
                    GenericState = StateConverter.MultiExtruderConvertToGenericStatus(statusOut),
                    CurrentPrintJob = printJob,
                    MaterialInfo = MaterialConverter.Convert(statusOut),
                    SystemTime = DateTimeUtil.DateTimeToUnixTimestamp(statusOut.PrinterSystemTime.GetValueOrDefault()),
                    Warnings = warnings
                };
            }

            var old = (PrinterStatusItem)statusItem;
            return new PrinterStatus
            {
                State = StateConverter.Convert(old.Status),
                GenericState = StateConverter.ConvertToGenericStatus(old),
                CurrentPrintJob = printJob,
                MaterialInfo = MaterialConverter.Convert(old),
                SystemTime = DateTimeUtil.DateTimeToUnixTimestamp(old.PrinterSystemTime.GetValueOrDefault()),
                Warnings = warnings
            };
        }

        #endregion
    }
}
