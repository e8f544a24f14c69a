/*
 * Turns the state strings the printer reports into the service's fixed set of generic printer
 * states, with anything unrecognised reported as Unknown.
 */
using System.Collections.Generic;
using PrinterService;

namespace PrinterDriverORIGIN.Converters
{
    public static class StateConverter
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "Ready" would not match "ready".
        /// Several raw states share one generic state: homing and pausing count as Printing,
        /// breakpoint counts as Paused, and a cancelled job is reported as needing user action.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, GenericPrinterState> PrinterStatesToGenericPrinterStates = new Dictionary<string, GenericPrinterState>
        {
            {"ready", GenericPrinterState.Ready },
            {"selectPrint", GenericPrinterState.Ready},
            {"printing", GenericPrinterState.Printing },
            {"homing", GenericPrinterState.Printing },
            {"pausing", GenericPrinterState.Printing },
            {"paused", GenericPrinterState.Paused },
            {"breakpoint", GenericPrinterState.Paused },
            {"error", GenericPrinterState.Error },
            {"cancelled", GenericPrinterState.UserActionNeeded },
            {"sanitizing", GenericPrinterState.Maintenance },
            {"testPattern", GenericPrinterState.Maintenance },
            {"calibrating", GenericPrinterState.Maintenance },
            {"manualCalibration", GenericPrinterState.Maintenance },
            {"completed", GenericPrinterState.Completed}
        };

        /// <summary>
        /// Never throws on bad input: null, empty and unmapped strings all give Unknown. For
        /// example, "homing" gives Printing and "offline" gives Unknown.
        /// </summary>
        public static GenericPrinterState Convert(string printerState)
        {
            if (string.IsNullOrEmpty(printerState))
            {
                return GenericPrinterState.Unknown;
            }

            if (!PrinterStatesToGenericPrinterStates.ContainsKey(printerState))
            {
                return GenericPrinterState.Unknown;
            }

            return PrinterStatesToGenericPrinterStates[printerState];
        }
    }
}
