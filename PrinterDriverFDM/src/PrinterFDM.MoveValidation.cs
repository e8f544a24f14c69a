/*
 * Blocks job reordering while the printer is purging, exhausted or otherwise busy, by throwing
 * when _psi.Status matches a blocked state.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Timers;
using FDMStatusTypes;
using Metrics;
using NLog;
using Polly;
using Polly.CircuitBreaker;
using PrinterService;
using PrinterService.Exceptions;

namespace PrinterDriverFDM
{
    /// <remarks>
    /// PrinterFDM
    ///
    /// Implements <see cref="PrinterService.IPrinter">IPrinter</see>
    /// </remarks>
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// Returns normally when a move is allowed. A blocked state shows up only as an
        /// InvalidQueueReorderException, so it must run before the queue is changed.
        /// </summary>
        private void ValidatePrinterStateForMove()
        {
            // Picks which list of states to check by the runtime type of Status, because the two
            // state sets are separate types.
            if (_psi.Status.GetType() == typeof(MultiExtruderPrinterStates))
            {
                // Four states block moves here. Starting and the consumable-wait states are not
                // checked for this state type.
                if (_psi.Status == MultiExtruderPrinterStates.Purging ||
                    _psi.Status == MultiExtruderPrinterStates.Purged ||
                    _psi.Status == MultiExtruderPrinterStates.Exhausted ||
                    _psi.Status == MultiExtruderPrinterStates.Exhausting)
                {
                    throw new InvalidQueueReorderException(
                        "Invalid ReorderQueue() Operation - cannot move job given current printer state.");
                }
            }
            else
            {
                // Seven states block moves here, including Starting and the consumable and
                // cleaning waits.
                if (_psi.Status == FDMStatusTypes.PrinterStates.WaitingForConsumableReplacementRemoval ||
                    _psi.Status == FDMStatusTypes.PrinterStates.WaitingForConsumableInstallation ||
                    _psi.Status == FDMStatusTypes.PrinterStates.Exhausted ||
                    _psi.Status == FDMStatusTypes.PrinterStates.WaitingForCleaningCompletion ||
                    _psi.Status == FDMStatusTypes.PrinterStates.Purging ||
                    _psi.Status == FDMStatusTypes.PrinterStates.Purged ||
                    _psi.Status == FDMStatusTypes.PrinterStates.Starting)
                {
                    throw new InvalidQueueReorderException(
                        "Invalid ReorderQueue() Operation - cannot move job given current printer state.");
                }
            }
        }
    }
}
