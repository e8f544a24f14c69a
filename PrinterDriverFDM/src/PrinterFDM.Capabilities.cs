/*
 * Builds the read-only set of capability flags reported for this printer. It starts from a fixed
 * set of always-true capabilities, then adds flags taken from the status item passed in, from
 * whether that item is a multi-extruder status, from the printer's Model string, and from the
 * license-file and setup-code checks.
 */
using CommServerClient;
using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using PrinterService;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        #region Private Fields

        /// <summary>
        /// Because psi is dynamic, each property read here is resolved at runtime, so whatever
        /// status object is passed must expose HasCamera, CameraEnabled, SupportsPause,
        /// SupportsPowerManagement, SupportsLockedCmbs and, for non-multi-extruder items,
        /// SupportsVariableWidth.
        /// </summary>
        private ReadOnlyDictionary<PrinterCapability, bool> PrinterCapabilities(dynamic psi)
        {
            Dictionary<PrinterCapability, bool> capDict = new Dictionary<PrinterCapability, bool>
            {
                { PrinterCapability.Status, true },
                { PrinterCapability.LoadModel, true },
                { PrinterCapability.SupportsFilament, true },
                { PrinterCapability.SupportsLightControl, true },
                { PrinterCapability.Ethernet, true },
                { PrinterCapability.SupportsIdScan, true },
                { PrinterCapability.SupportsOdometerInfo, true },
                { PrinterCapability.SupportsToolheadTemperature, true },
                { PrinterCapability.SupportsStatisticsInfo, true }
            };
            if (psi.HasCamera)
            {
                // The confidentiality check reads the _psi field rather than the psi parameter.
                capDict.Add(PrinterCapability.CanDisplayCameraImage, psi.CameraEnabled && !_psi.Confidential);
            }
            //Multi extruder printers status are different
            if (psi.GetType() == typeof(MultiExtruderPrinterStatusItem))
            {
                // This branch runs only when the runtime type is exactly
                // MultiExtruderPrinterStatusItem, so a derived type falls to the else branch.
                capDict.Add(PrinterCapability.SupportsLeft, true);
                capDict.Add(PrinterCapability.SupportsRight, true);
                capDict.Add(PrinterCapability.CanHaveVariableWidth, true);

                if (psi.HasCamera == true)
                {
                    capDict.Add(PrinterCapability.SupportsChamberStatus, true);
                }
            }
            else
            {
                // Every key is added exactly once across both branches, because Dictionary.Add
                // throws on a duplicate key.
                capDict.Add(PrinterCapability.SupportsLeft, false);
                capDict.Add(PrinterCapability.SupportsRight, false);
                capDict.Add(PrinterCapability.CanHaveVariableWidth, psi.SupportsVariableWidth);
            }
            capDict.Add(PrinterCapability.CanPause, psi.SupportsPause);
            capDict.Add(PrinterCapability.CanSupportPowerManagement, psi.SupportsPowerManagement);
            capDict.Add(PrinterCapability.CanHaveLockedJobs, psi.SupportsLockedCmbs);
            capDict.Add(PrinterCapability.SupportsDualZAxis, true);

            // These are exact, case-sensitive comparisons. "lffs" or "f900" adds only RGBColor,
            // while "FDM F3300" also adds SupportsPositionRefresh.
            if (Model.Equals("lffs") || Model.Equals("f900"))
            {
                capDict.Add(PrinterCapability.RGBColor, true);
            }
            if (Model.Equals("FDM F3300"))
            {
                capDict.Add(PrinterCapability.RGBColor, true);
                capDict.Add(PrinterCapability.SupportsPositionRefresh, true);
            }

            if (CanAcceptLicenseFiles())
            {
                capDict.Add(PrinterCapability.CanAcceptLicenseFiles, true);
            }

            if (CanAcceptSetupCodes())
            {
                capDict.Add(PrinterCapability.CanAcceptSetupCodes, true);
            }

            // The wrapper blocks callers from adding, removing or changing entries.
            return new ReadOnlyDictionary<PrinterCapability, bool>(capDict);
        }
        #endregion
    }
}
