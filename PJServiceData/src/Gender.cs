using Common.Data.Enums;
using Common.Data.Helpers.Database;
using PJService.Data.Materials;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace PJService.Data
{
    public class Gender
    {
        public Gender() : this(0) { }

        /// <summary>
        /// numberOfSwathes only sets the starting capacity of the swath lists; both still start
        /// empty.
        /// </summary>
        public Gender(int numberOfSwathes)
        {
            CumulativeSwathWidth = new List<float>(numberOfSwathes);
            RadiusJumps = new List<int>(numberOfSwathes);
            PrintModesParameters = new List<PrintMode>();
            // Resins and Supports are hidden from JavaScriptSerializer by ScriptIgnore, so they
            // never reach JSON output.
            Resins = new Dictionary<int, Material>();
            Supports = new Dictionary<int, Support>();
            // Every collection starts empty, so a new Gender never hands out null lists.
            PrinterRules = new List<PrinterMaterialsRuleData>();
            DefaultMaterialNames = new List<string>();
            DefaultSupportNames = new List<string>();
            PrinterSpecialRules = new List<PrinterSpecialRuleData>();
            AvailableGridStyleIds = new List<int>();
        }

        /// <summary>
        /// Get or set the printer name
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// The printer type id
        /// </summary>
        public int PrinterTypeId { get; set; }

        /// <summary>
        /// The database printer id
        /// </summary>
        public int MachineId { get; set; }

        /// <summary>
        /// Get or set the display printer name
        /// </summary>
        public string PrinterDisplayName { get; set; }

        /// <summary>
        /// Indicates whether the tray is circular or not
        /// </summary>
        public bool IsTrayCircular { get; set; }

        /// <summary>
        /// Indicates whether the printer is a BETA type printer or not
        /// </summary>
        public bool IsBeta { get; set; }

        /// <summary>
        /// Indicates whether the printer is a released type printer or not
        /// </summary>
        public bool IsReleased { get; set; }

        /// <summary>
        /// Indicates whether the reseting of the halftone algorithm for a Katana printer is enforced
        /// </summary>
        public bool IsKatanaForced { get; set; }
        
        /// <summary>
        /// Get or set the default grid style of the printer
        /// </summary>
        public int MachineDefaultGridStyle { get; set; }

        /// <summary>
        /// The width of the (X axis) tray available for printing in mm
        /// </summary>
        public float PrinterTrayXSizeInMM { get; set; }

        /// <summary>
        /// The depth of the (Y axis) tray available for printing in mm
        /// </summary>
        public float PrinterTrayYSizeInMM { get; set; }

        /// <summary>
        /// The height of the (Z axis) tray available for printing in mm
        /// </summary>
        public float PrinterTrayZSizeInMM { get; set; }

        /// <summary>
        /// The cumulated swath widths of the print-heads of the gender in mm
        /// </summary>
        public ICollection<float> CumulativeSwathWidth { get; set; }

        /// <summary>
        /// The number of resins that a printer can print
        /// </summary>
        public int NumberOfPrintableResins { get; set; }

        /// <summary>
        /// The resins compatible with the gender. Key is material id. Note: caller must call InitMaterialsCompatibility with true if resins are needed
        /// </summary>
        [ScriptIgnore]
        public Dictionary<int, Material> Resins { get; set; }

        /// <summary>
        /// The supports compatible with the gender. Key is support id
        /// </summary>
        [ScriptIgnore]
        public Dictionary<int, Support> Supports { get; set; }

        /// <summary>
        /// The rules of the gender
        /// </summary>
        public ICollection<PrinterMaterialsRuleData> PrinterRules { get; set; }

        /// <summary>
        /// Resin span of the printing zone [mm]
        /// </summary>
        public float DefaultDeadZoneSpan { get; set; }

        /// <summary>
        /// Resin dead zone offset based on the center of the printing tray [mm]
        /// </summary>
        public float DefaultDeadZoneOffset { get; set; }

        /// <summary>
        /// Angle of the printing heads [degree]
        /// </summary>
        public float PrintHeadSpanAngle { get; set; }

        /// <summary>
        /// Minimum radius of the tray [mm]
        /// </summary>
        public float MinimumTrayRadius { get; set; }

        /// <summary>
        /// The radius jumps between adjacent swathes
        /// </summary>
        public ICollection<int> RadiusJumps { get; set; }

        /// <summary>
        /// The various print modes of the gender
        /// </summary>
        public ICollection<PrintMode> PrintModesParameters { get; set; }

        /// <summary>
        /// Get or set the dead zone slope coefficient of the smooth dead zone function in 1/mm
        /// </summary>
        public float DeadZoneSlopeCoef { get; set; }

        /// <summary>
        /// Get or set the dead zone intercept coefficient of the smooth dead zone function
        /// </summary>
        public float DeadZoneInterceptCoef { get; set; }

        /// <summary>
        /// The maximum height of pedestal in mm
        /// </summary>
        public float MaxPedestalHeight { get; set; }

        /// <summary>
        /// The default material manes
        /// </summary>
        public ICollection<string> DefaultMaterialNames { get; set; }

        /// <summary>
        /// The default support manes
        /// </summary>
        public ICollection<string> DefaultSupportNames { get; set; }

        /// <summary>
        /// Printer's special rules
        /// </summary>
        public IList<PrinterSpecialRuleData> PrinterSpecialRules { get; set; }

        /// <summary>
        /// Get or set the on board grid styles ids
        /// </summary>
        public IList<int> AvailableGridStyleIds { get; set; }

        /// <summary>
        /// Get or set the default print mode
        /// </summary>
        public int DefaultPrintMode { get; set; }

        /// <summary>
        /// Gets whether Safety can be turned off or not
        /// </summary>
        public bool CanTurnOffSafety { get; set; }

        /// <summary>
        /// Gets whether Pantone printing is possible or not
        /// </summary>
        public bool CanUsePantone { get; set; }

        /// <summary>
        /// These flags default to false and carry no further rule here.
        /// </summary>
        public bool IsDeadZoneActive { get; set; }

        public bool UseECP { get; set; }

        public bool UseHiResEstimation { get; set; }

        public bool UsePreciseDropWeight { get; set; }
    }
}
