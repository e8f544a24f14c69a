/*
 * Refreshes this driver's cached printer state from the status snapshot held in _psi, so _psi must
 * be set before it runs. A clock offset and a material calculator are derived from the snapshot
 * first and shared by the status object and the rebuilt print queue. Identity fields are then
 * copied across, and the property collection is rebuilt from scratch, taking a multi-extruder
 * branch when the snapshot's exact runtime type is MultiExtruderPrinterStatusItem and a
 * single-extruder branch otherwise. Finally the last-seen time, capabilities and firmware-update
 * details are updated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using NLog;
using PrinterService;
using PrinterService.PSUtil;

namespace PrinterDriverFDM
{
    /// <summary>
    /// A <see cref="PrinterService.IPrinter"/> implementation for FDM printers.
    /// </summary>
    public partial class PrinterFDM : IPrinterRemote
    {
        #region GetPrinterStatus support functions
        /// <summary>
        /// Query printers status and update the printer info.
        /// </summary>
        private void UpdatePrinterInfoFromStatus()
        {
            #region init variables

            // The offset is computed before anything else because both BuildPrinterStatus and
            // BuildPrintQueue take it, so status and queue times are adjusted by the same amount.
            _printerTimeOffset = DateTimeUtil.GetTimeOffset(_psi.PrinterSystemTime);
            // One calculator instance feeds both the status and the queue, so remaining-material
            // figures come from the same converted material data.
            MaterialRemainingCalculator materialRemainingCalculator = new MaterialRemainingCalculator(MaterialConverter.Convert(_psi));

            _currentStatus = BuildPrinterStatus(_psi, materialRemainingCalculator, _printerTimeOffset);

            IpAddress   = _psi.Printer.IPAddress;

            // Name still holds the value from the previous refresh here, because it is only
            // reassigned from UniqueID below, so the warning shows the earlier name.
            if (string.IsNullOrEmpty(_psi.Printer.SerialNumber))    {
                Logger.Warn("Printer is missing serial number: " + Name);
            }

            Name        = _psi.Printer.UniqueID;
            Model       = _psi.Printer.Gender.TypeLabel;
            ModelType   = _psi.Printer.Gender.Type;

            // Chained assignment sets both flags to true on every refresh.
            Authenticated     =
            ConnectedLocally  = true;
            // A null controller version becomes an empty string, and Version mirrors whatever this
            // produces.
            FirmwareVersion = _psi.CurrentControllerVersion != null ? _psi.CurrentControllerVersion.Trim() : "";
            Version           = FirmwareVersion;
            ApiVersion        = _psi.ControllerCmbVersion;
            UniqueId          = _psi.Printer.UniqueID;
            SerialNumber      = _psi.Printer.SerialNumber;
            #endregion

            #region printer status container

            // The comparison is on the exact runtime type, so a type derived from
            // MultiExtruderPrinterStatusItem falls through to the single-extruder branch.
            if (_psi.GetType() == typeof(MultiExtruderPrinterStatusItem))
            {
                MultiExtruderPrinterStatusItem meStatus = _psi;

                #region extruders queue

                // The queue is rebuilt rather than updated, replacing the previous PrinterQueueFDM
                // on each call.
                _currentQueue = new PrinterQueueFDM(BuildPrintQueue(
                    meStatus.Printer.UniqueID,
                    meStatus.Queue, materialRemainingCalculator, _printerTimeOffset));

                #endregion

                #region compose ME properties collection

                // A new collection is created each time, so keys set by an earlier refresh
                // disappear unless added again; gender_type and cmb_version are added without
                // going through AddIfValid.
                PrinterProperties = new PropertyCollection { { "gender_type", meStatus.Printer.Gender.Type.ToPrinterTypeString() }, { "cmb_version", meStatus.ControllerCmbVersion } };

                // Material selections
                PrinterProperties.AddIfValid("model_active_material", meStatus.ModelMaterialType);
                PrinterProperties.AddIfValid("support_active_material", meStatus.SupportMaterialType);

                // The extruder count is only recorded when the list exists, matching the null
                // guard on the loop below.
                if (meStatus.ExtruderItems != null) PrinterProperties.AddIfValid("num_extruders", meStatus.ExtruderItems.Count);

                // On this branch the displayable set stays empty; only the single-extruder branch
                // fills it.
                CustomDisplayableProperties = new Dictionary <string, string>();

                // Insitu camera
                if (meStatus.InSituCamera != null)
                {
                    PrinterProperties.AddIfValid("in_situ_camera_type", meStatus.InSituCamera.CameraType);
                    PrinterProperties.AddIfValid("in_situ_camera_model_number", meStatus.InSituCamera.ModelNumber);
                    PrinterProperties.AddIfValid("in_situ_camera_rack_location", meStatus.InSituCamera.RackLocation);
                    PrinterProperties.AddIfValid("in_situ_camera_serial_number", meStatus.InSituCamera.SerialNumber);
                    PrinterProperties.AddIfValid("in_situ_camera_tool_type", meStatus.InSituCamera.ToolType);
                }

                // extruder stuff
                if (meStatus.ExtruderItems != null)
                {
                    foreach (ExtruderItem extruder in meStatus.ExtruderItems)
                    {
                        // Keys are built from each extruder's rack location, so an extruder whose
                        // RackLocation renders as 2 produces extruder_2_nozzle,
                        // extruder_2_odometer, extruder_2_temp1 and extruder_2_temp2.
                        PrinterProperties.AddIfValid($"extruder_{extruder.RackLocation}_nozzle", extruder.ExtruderHotEndName);
                        PrinterProperties.AddIfValid($"extruder_{extruder.RackLocation}_odometer", extruder.TipOdometer);
                        PrinterProperties.AddIfValid($"extruder_{extruder.RackLocation}_temp1", extruder.ExtruderCurrentTemp1);
                        PrinterProperties.AddIfValid($"extruder_{extruder.RackLocation}_temp2", extruder.ExtruderCurrentTemp2);
                    }
                }

                // Temperatures
                PrinterProperties.AddIfValid("temp_envelope_1", meStatus.OvenZone1Temp);
                // Multi-extruder printers report two envelope zones, hence the numbered keys,
                // unlike the single temp_envelope key on the other branch.
                PrinterProperties.AddIfValid("temp_envelope_2", meStatus.OvenZone2Temp);

                PrinterProperties.AddIfValid("setpt_envelope1", meStatus.OvenZone1SetTemp);
                PrinterProperties.AddIfValid("setpt_envelope2", meStatus.OvenZone2SetTemp);

                // Materials
                PrinterProperties.AddIfValid("supported_materials", meStatus.Printer.Materials);

                // add time if valid
                if (meStatus.PrinterSystemTime != null)
                    PrinterProperties["system_time"] = meStatus.PrinterSystemTime.Value.ToString("O");
                // The "O" round-trip format keeps the offset and full precision; the indexer
                // assignment overwrites any existing system_time entry instead of failing.
                if (meStatus.StandByMode != null)
                    PrinterProperties["stand_by_mode"] = meStatus.StandByMode.Value.Name().ToLowerInvariant();
                #endregion
            }
            else // single extruder printer
            {
                PrinterStatusItem seStatus = _psi;

                #region extruders queue

                _currentQueue = new PrinterQueueFDM(BuildPrintQueue(
                    seStatus.Printer.UniqueID,
                    seStatus.Queue, materialRemainingCalculator, _printerTimeOffset));

                #endregion                

                #region compose SE properties collection

                // Same base keys as the multi-extruder branch, followed by per-tip fields instead
                // of per-extruder entries.
                PrinterProperties = new PropertyCollection { { "gender_type", seStatus.Printer.Gender.Type.ToPrinterTypeString() }, { "cmb_version", seStatus.ControllerCmbVersion } };

                // Material selections
                PrinterProperties.AddIfValid("model_active_material", seStatus.ModelMaterialType);
                PrinterProperties.AddIfValid("support_active_material", seStatus.SupportMaterialType);

                // Tip serials
                PrinterProperties.AddIfValid("model_tip", seStatus.ModelTip);
                PrinterProperties.AddIfValid("support_tip", seStatus.SupportTip);

                // Odometers
                PrinterProperties.AddIfValid("model_odometer", seStatus.ModelTipOdometer);
                PrinterProperties.AddIfValid("support_odometer", seStatus.SupportTipOdometer);
                PrinterProperties.AddIfValid("build_odometer", seStatus.BuildTimeOdometer);
                PrinterProperties.AddIfValid("tip_odometer", seStatus.TipOdometer);

                // Temperatures
                PrinterProperties.AddIfValid("temp_envelope", seStatus.EnvelopeTemp);
                PrinterProperties.AddIfValid("temp_model_tip", seStatus.ModelHeadTemp);
                PrinterProperties.AddIfValid("temp_support_tip", seStatus.SupportHeadTemp);

                // Temp setpoints
                PrinterProperties.AddIfValid("setpt_envelope", seStatus.EnvelopeSetpoint);
                PrinterProperties.AddIfValid("setpt_model_tip", seStatus.ModelHeadSetpoint);
                PrinterProperties.AddIfValid("setpt_support_tip", seStatus.SupportHeadSetpoint);

                // Materials
                PrinterProperties.AddIfValid("supported_materials", seStatus.Printer.Materials);

                // add time if valid
                if (seStatus.PrinterSystemTime != null)
                    PrinterProperties["system_time"] = seStatus.PrinterSystemTime.Value.ToString("O");
                if (seStatus.StandByMode != null)
                    PrinterProperties["stand_by_mode"] = seStatus.StandByMode.Value.Name().ToLowerInvariant();

                // These entries are added directly, so a null tip value is stored as-is rather
                // than filtered; _psi here is the same object as seStatus.
                Dictionary <string, string> dict = new Dictionary<string, string>()
                {
                    { "model_tip", _psi.ModelTip},
                    { "support_tip", _psi.SupportTip}
                };
                CustomDisplayableProperties = dict;
                #endregion
            }

            #endregion
            // Recorded in UTC after all state above is rebuilt.
            LastSeenOnline = DateTime.UtcNow;

            // Capabilities are recomputed from the snapshot on every refresh.
            Capabilities = PrinterCapabilities(_psi);

            string build_mode = null;
            // The call fills build_mode through its out parameter, and that value is stored as
            // update_action on the next line.
            PrinterProperties.AddIfValid("firmware_update", _printerDriverFdm.FirmwareUpdateManager.GetLatestVersionInfo(this, out build_mode));
            PrinterProperties.AddIfValid("update_action", build_mode);
        }
        #endregion
    }
}
