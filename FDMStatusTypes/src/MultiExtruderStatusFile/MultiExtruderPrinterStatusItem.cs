using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.MultiExtruderStatusFile
{
    /*
     * Overview
     * This "object" is used to store the status of a printer. It is returned 
     * by a StatusMonitor for any printer that has been discovered.
     * 
     * Relationships
     * Created/updated by one of several protocol-based StatusMonitor classes
     * 
     * Glossary
     * StatusDateTime [DateTime] - The time at which the status was last parsed
     * JobName [String] - The filename of a build part
     * ModelMaterialCapacity [Double] - The build chamber's canister max volume in mm^3
     * ModelMaterialRemaining [Double] - How much model material is remaining in cm3
     * ModelMaterialRemainingPart [Double] - How much model material remains to fabricate 
     *          the current part in cm3
     * ModelMaterialType [String] - The model material type: P400, PETG, ABS-M30, etc
     * 
     * PctComplete [Integer] -  The percentage of the current part completion (0-100)
     * 
     * Printer [Object] - An instance of PrinterItem used for caching by most status 
     *           displaying programs
     * 
     * Status [MultiExtruderPrinterStates] - The printer's current state of operation: Pause, Cooldown, 
     *          Building, Maintenance, Idle, WaitingForPart, PartDone, Error
     * 
     * StatusExplanation [String] - A human-readable explanation about the state
     * 
     * SupportMaterialCapacity [Double] - The build chamber's support material canister
     *           max volume in mm3
     * SupportMaterialRemaining [Double] - The amount of support material remaining in cm3
     * SupportMaterialType [String] - The model material type: P400, PETG, ABS-M30, etc 
     * SupportMaterialRemainingPart [Double] - How much support material is remaining for
     *           the current job in cm3 
     * TimeRemaining [TimeSpan] - Seconds remaining for the current job, or 0
     * UnitSystem [UnitSystems] - UnitSystems.Internal, UnitSystems.SI or UnitSystems.English
     * WillRunOut [Boolean] - True if the current job will use more material than 
     *           available in the printer
     * CurrentControllerVersion [String] - The firmware version for the printer. 
     *           For example VT2_0.1.0.123
     * ControllerCmbVersion [String] - The material tank (aka cartridge) 
     *           controller version. For example CMB_VER_01.02 
     * MaterialBayConfig [Enum] - The configuration of the bays in the printer. 
     *           See MaterialBayConfiguration enum for types.
     * PrinterSystemTime [DateTime] - The printer's local system time 
     * OfflineDateTime [DateTime] - The timestamp of when this printer went offline. 
     *           Null if online.
     * 
     * OvenZone1Temp [null | double] - Current temperature of first Oven zone
     * OvenZone2Temp [null | double] - Current temperature of second Oven zone [optional]
     * OvenZone1SetTemp [null | double] - Target temperature of first Oven zone
     * OvenZone2SetTemp [null | double] - Target temperature of second Oven zone [optional]
     * 
     * MaterialBays [ObservableCollection<MaterialBayItem>] - List of Material Banks with detailed info on each bay, removed Bank and Bay division.
     */

    public class MultiExtruderPrinterStatusItem
    {
        // Default constructor
        public MultiExtruderPrinterStatusItem()
        {
        }

        /// <summary>
        /// This is the only constructor that creates MaterialBays, Queue and
        /// MaterialAndTipsMapping. An item built with the parameterless constructor leaves them
        /// null, and ClearAndDefaultDisconnected and the queue extractor would then throw.
        /// </summary>
        public MultiExtruderPrinterStatusItem(PrinterTypes printerType, string name, string location, string ipAddress)
        {
            Printer = new PrinterItem(printerType, name, location, ipAddress);
            // An empty status string is passed in to get the initial state. The message text only
            // identifies the caller.
            Status = PrinterStatesExtensions.ToMultiPrinterState("", String.Format("from PrinterStatusItem constructor (empty status) with Printer=[{0}]", name));
            TimeRemaining = new TimeSpan(0);
            JobName = "";
            StatusExplanation = "";
            ExplanationType = "";
            MaterialBays = new ObservableCollection<MaterialBayItem>();
            Queue = new ObservableCollection<MultiExtruderJobItem>(); //USED WITH THE NEW M780 QUEUE
            MaterialAndTipsMapping = new ObservableCollection<MaterialExtruderInfo>();
            // A value of -1 marks an item that has not yet been filled from a status.
            ModCount = -1;
        }

        /* Common Status */
        public DateTime StatusDateTime { get; set; }
        public string JobName { get; set; }
        public ObservableCollection<MaterialExtruderInfo> MaterialAndTipsMapping { get; set; }
        public int ModCount { get; set; }
        public double ModelMaterialCapacity { get; set; }
        public double ModelMaterialRemaining { get; set; }
        public double ModelMaterialRemainingPart { get; set; }
        public string ModelMaterialType { get; set; }
        public int PctComplete { get; set; }
        public PrinterItem Printer { get; set; }
        public MultiExtruderPrinterStates Status { get; set; }
        public string StatusExplanation { get; set; }
        public string ExplanationType { get; set; }
        public double SupportMaterialCapacity { get; set; }
        public double SupportMaterialRemaining { get; set; }
        public string SupportMaterialType { get; set; }
        public double SupportMaterialRemainingPart { get; set; }
        public TimeSpan TimeRemaining { get; set; }
        public UnitSystems UnitSystem { get; set; }
        public bool WillRunOut { get; set; }
        public string CurrentControllerVersion { get; set; }
        public string ControllerCmbVersion { get; set; }
        public MaterialBayConfiguration MaterialBayConfig { get; set; }

        public DateTime? PrinterSystemTime { get; set; }
        public DateTime? OfflineDateTime { get; set; }

        // Oven status -- note that the lookahead FDM version removed Celsius
        public double? OvenZone1Temp { get; set; }
        public double? OvenZone2Temp { get; set; }
        public double? OvenZone1SetTemp { get; set; }
        public double? OvenZone2SetTemp { get; set; }

        // List of material bank objects
        public ObservableCollection<MaterialBayItem> MaterialBays { get; set; }
        public ObservableCollection<ExtruderItem> ExtruderItems { get; set; }

        /* Build Jobs
         * If the current job status is parseable (for Waikiki and Caesar) 
         * fill in these properties */
        public ObservableCollection<MultiExtruderJobItem> Queue { get; set; } //USED WITH THE NEW M780 QUEUE
        public MultiExtruderJobItem CurrentJob { get; set; }

        // Error states
        public DateTime? ErrorOrPauseTime { get; set; }

        /// <summary>
        /// Resets the parsed fields to defaults. The state is set to Disconnected only when asked,
        /// and capacities go to 100 rather than 0. ExtruderItems, MaterialAndTipsMapping,
        /// NumCameras, SupportsPause, StandByMode and SupportsPowerManagement are left as they are.
        /// </summary>
        public void ClearAndDefaultDisconnected(bool setDisconnected)
        {
            if (setDisconnected) Status = MultiExtruderPrinterStates.Disconnected;
            JobName = "";
            ModelMaterialCapacity = 100.0;
            SupportMaterialCapacity = 100.0;
            ModelMaterialRemaining = 0.0;
            SupportMaterialRemaining = 0.0;
            ModelMaterialRemainingPart = 0.0;
            SupportMaterialRemainingPart = 0.0;
            ModelMaterialType = "";
            SupportMaterialType = "";
            PctComplete = 0;
            StatusExplanation = "";
            ExplanationType = "";
            TimeRemaining = new TimeSpan(0);
            WillRunOut = false;
            CurrentControllerVersion = "";
            ControllerCmbVersion = "";
            PrinterSystemTime = null;
            // These collections are cleared in place rather than replaced, so anything bound to
            // them keeps the same instance. They must not be null here.
            MaterialBays.Clear();
            Queue.Clear();
            CurrentJob = null;
            ErrorOrPauseTime = null;
            OfflineDateTime = null;
            InSituCamera = null;
            HasCamera = false;
            // After a reset the camera counts as enabled even though HasCamera is false.
            CameraEnabled = true;
            Confidential = false;
            SupportsLockedCmbs = false;
            SupportsVariableWidth = false;
        }

        public bool CameraEnabled { get; set; }
        public InSituCameraInfo InSituCamera { get; set; }
        public bool HasCamera { get; set; }
        public int NumCameras { get; set; }
        public bool Confidential { get; set; }

        public bool SupportsLockedCmbs { get; set; }

        public bool SupportsVariableWidth { get; set; }

        public bool SupportsPause { get; set; }
        public PrinterService.Protobuf.StandByMode? StandByMode { get; set; }

        /* Not currently in a constructor or UpdateStatus. Standby mode isn't available from the status. */
        public bool SupportsPowerManagement { get; set; }

        public void SetStatus(string status)
        {
            // Throws if Printer is null, because its name is formatted into the message.
            Status = PrinterStatesExtensions.ToMultiPrinterState(status, String.Format("from PrinterStatusItem.SetStatus for Printer=[{0}]", Printer.Name));
        }

        /// <summary>
        /// PendingStart counts as idle, because no build is running yet.
        /// </summary>
        public bool IsIdle()
        {
            switch (Status)
            {
                case MultiExtruderPrinterStates.Idle:
                case MultiExtruderPrinterStates.WaitingForPart:
                case MultiExtruderPrinterStates.PendingStart:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Calibrating counts as printing together with Building.
        /// </summary>
        public bool IsPrinting()
        {
            switch (Status)
            {
                case MultiExtruderPrinterStates.Building:
                case MultiExtruderPrinterStates.Calibrating:
                    return true;
                default:
                    return false;
            }
        }
    }

    public class InSituCameraInfo
    {
        public string CameraType { get; set; }
        public string ModelNumber { get; set; }
        public string RackLocation { get; set; }
        public string SerialNumber { get; set; }
        public string ToolType { get; set; }
        public InSituCameraInfo() { }
    }
}
