/*
 * Sends pause and standby requests for one printer through the shared Run helper, and exposes the
 * cached job queue and status. Each request passes Run a driver call, a test on the printer info,
 * a test for the target state, and the driver's status update delay. IsStale compares the time
 * since the printer was last seen online with MinRefreshRate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FDMStatusTypes;
using PrinterDriverFDM.Facade;
using PrinterService;
using PrinterService.Protobuf;
using StandByMode = PrinterService.Protobuf.StandByMode;
using PrinterStatus = PrinterService.PrinterStatus;

namespace PrinterDriverFDM
{
    /// <summary>
    /// Class for managing a FDM Printer.
    /// </summary>
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        #region IPrinter methods

        public Task<Tuple<bool, PrinterStatus>> Pause(string userName, CancellationToken cancellationToken)
        {
            // The first test needs pause support and an active print. The second is met once the
            // status reads Pausing.
            return Run
            (
                () => _printerDriverFdm.Pause(this, userName),
                psi => psi.SupportsPause && psi.IsPrinting(),
                psi => psi.Status == PrinterStates.Pausing,
                _printerDriverFdm.PrinterStatusUpdateDelay);
        }

        public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string userName, StandByMode mode, CancellationToken cancellationToken)
        {
            // Needs power management support. The mode counts as applied once the reported
            // StandByMode equals the requested one.
            return Run
            (
                () => _printerDriverFdm.SetStandByMode(this, userName, mode),
                psi => psi.SupportsPowerManagement,
                psi => psi.StandByMode == mode,
                _printerDriverFdm.PrinterStatusUpdateDelay
            );
        }

        #endregion

        #region IPrinterRemote methods

        public object SerializeData()
        {
            return null;
        }

        public void DeserializeData(object serializedData)
        {
            return;
        }

        #endregion

        #region IPrinterRemote methods

        public IPrinterQueue JobQueue()
        {
            return _currentQueue;
        }

        public PrinterStatus Status()
        {
            return _currentStatus;
        }

        #endregion

        #region Private methods

        private bool IsStale()
        {
            // UtcNow avoids local clock shifts. For example, last seen 5000 ms ago with
            // MinRefreshRate 3000 gives true.
            return DateTime.UtcNow.Subtract(LastSeenOnline).TotalMilliseconds > MinRefreshRate;
        }

        #endregion
    }
}
