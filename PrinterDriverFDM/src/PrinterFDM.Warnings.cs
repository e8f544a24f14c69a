/*
 * Turns a printer status object into operator-facing warnings about worn parts, and handles a
 * failed request by marking the printer offline. CreatePrinterWarnings checks each odometer
 * against its error limit first and its warning limit second, so each part yields at most one
 * warning. HandleOfflinePrinter swaps the cached status for a stopped placeholder, clears
 * Connected and raises PrinterOffline.
 */
using System;
using System.Collections.Generic;
using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using PrinterService;

namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        /// <summary>
        ///     Check printer status for items of concern that we may want to display to an operator.
        /// </summary>
        /// <param name="statusItem">PrinterStatusItem object</param>
        /// <returns>List of warnings at time status communication</returns>
        private static List<Warning> CreatePrinterWarnings(dynamic statusItem)
        {
            var warnings = new List<Warning>();

            // An exact type match is required, so any other runtime type, a subclass included,
            // falls to the else branch and must convert to MultiExtruderPrinterStatusItem.
            if (statusItem.GetType() == typeof(PrinterStatusItem))
            {
                // Model Odometer Checks
                var printerModelOdometer = statusItem.ModelTipOdometer;
                // The comparison is strict and the else-if means an error hides the warning: with
                // limits 100 and 80, an odometer of 90 gives a warning, 100 still gives only a
                // warning, and 101 gives an error.
                if (printerModelOdometer > statusItem.ModelTipOdometerErrorThershold)
                {
                    warnings.Add(new Warning("ModelTipEndOfLifeError"));
                }
                else if (printerModelOdometer > statusItem.ModelTipOdometerWarningThershold)
                {
                    warnings.Add(new Warning("ModelTipEndOfLifeWarning"));
                }
                // Support Odometer Checks
                var printerSupportOdometer = statusItem.SupportTipOdometer;
                if (printerSupportOdometer > statusItem.SupportTipOdometerErrorThershold)
                {
                    warnings.Add(new Warning("SupportTipEndOfLifeError"));
                }
                else if (printerSupportOdometer > statusItem.SupportTipOdometerWarningThershold)
                {
                    warnings.Add(new Warning("SupportTipEndOfLifeWarning"));
                }
            }
            else
            {
                // Multi-Extruder Checks
                var extruderStatusItem = (MultiExtruderPrinterStatusItem) statusItem;
                // A status with no extruder list returns an empty warning list rather than
                // failing.
                if (extruderStatusItem.ExtruderItems == null) return warnings;
                foreach (var extruder in extruderStatusItem.ExtruderItems)
                {
                    // The readings are copied into doubles so every comparison below runs on
                    // double values.
                    double tipOdometer = extruder.TipOdometer;
                    double motorOdometer = extruder.MotorOdometer;
                    double driveOdometer = extruder.DriveOdometer;

                    // tip odometer limit
                    if (tipOdometer > extruder.TipErrorLimit)
                    {
                        // The warning key embeds the rack location, so RackLocation 2 gives
                        // "Nozzle2EndOfLifeError"; each extruder produces its own keys.
                        var warning = "Nozzle" + extruder.RackLocation + "EndOfLifeError";
                        warnings.Add(new Warning(warning));
                    }
                    else if (tipOdometer > extruder.TipWarnLimit)
                    {
                        var warning = "Nozzle" + extruder.RackLocation + "EndOfLifeWarning";
                        warnings.Add(new Warning(warning));
                    }

                    // motor odometer limit
                    if (motorOdometer > extruder.MotorErrorLimit)
                    {
                        // Motor and drive use the same error-then-warning rule as the tip, so one
                        // extruder can add up to three warnings.
                        var warning = "Motor" + extruder.RackLocation + "EndOfLifeError";
                        warnings.Add(new Warning(warning));
                    }
                    else if (motorOdometer > extruder.MotorWarnLimit)
                    {
                        var warning = "Motor" + extruder.RackLocation + "EndOfLifeWarning";
                        warnings.Add(new Warning(warning));
                    }

                    // drive odometer limit
                    if (driveOdometer > extruder.DriveErrorLimit)
                    {
                        var warning = "Drive" + extruder.RackLocation + "EndOfLifeError";
                        warnings.Add(new Warning(warning));
                    }
                    else if (driveOdometer > extruder.DriveWarnLimit)
                    {
                        var warning = "Drive" + extruder.RackLocation + "EndOfLifeWarning";
                        warnings.Add(new Warning(warning));
                    }
                }
            }
            // The list may be empty when nothing is over a limit.
            return warnings;
        }

        private void HandleOfflinePrinter(Exception ex)
        {
            Logger.Warn("Exception when sending request to printer " + Name + " (" + IpAddress + ") : " + ex.Message);
            // Later status reads see this stopped placeholder, which keeps the printer's name and
            // address but carries an empty third argument.
            _psi = new PrinterStatusItem(PrinterTypes.molokai, Name, "", IpAddress)
            {
                Status = PrinterStates.Stopped
            };
            Connected = false;
            LastSeenOnline = DateTime.UtcNow;
            // The event fires only if a handler is attached, after Connected is already false.
            PrinterOffline?.Invoke(this);
        }
    }
}
