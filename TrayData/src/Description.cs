using System.Collections.Generic;
using Newtonsoft.Json;

// Each prototyper model have its own profile
namespace TrayData
{
    /// <summary>
    /// ScaleX and ScaleY are applied before compensation; a value of zero means that axis is left
    /// as it is.
    /// </summary>
    public class PrinterProfile
    {
        public string PrinterUniqueId { get; set; } // For human use only
        public int PrinterType { get; set; } // To ensure correctness and set default properties
        public double PrinterTrayXSizeMM { get; set; }
        public double PrinterTrayYSizeMM { get; set; }
        public double PrinterTrayZSizeMM { get; set; }

        // Configured before compensation
        public double ScaleX { get; set; } // Zero means keep the X scale as is
        /// <summary>
        /// Zero here follows the X scale, so setting only ScaleX = 1.01 scales both X and Y by
        /// 1.01.
        /// </summary>
        public double ScaleY { get; set; } // Zero means keep the Y scale as is (equal to X)
    }

    /// <summary>
    /// Compensation values that belong to a print run, kept apart from the printer and material
    /// profiles.
    /// </summary>
    public class PrintProfile
    {
        public double BeamCompensation { get; set; }
        public double ZCompensation { get; set; }
        public double ZCompensationMinThickness { get; set; }
    }

    // Description of different parameters for 3D printer
    public class BlurringProperties
    {
        public int blurringExtent { get; set; }
        public string blurringType { get; set; }
    }

    // General class for DMP like slicing requests
    public class Description<PrinterProfileType, MaterialProfileType, PrintProfileType> : ITrayItemsContainer
        where PrinterProfileType : PrinterProfile
        where MaterialProfileType : MaterialProfile
        where PrintProfileType : PrintProfile 
    {
        public PrinterProfileType PrinterProperties { get; set; }
        public MaterialProfileType MaterialProperties { get; set; }
        public PrintProfileType PrintProfileProperties { get; set; }
        /// <summary>
        /// The items are also stored in the zip file, so this list has to stay in step with that
        /// copy.
        /// </summary>
        public IList<TrayItem> TrayItems { get; set; } // Keep it as a copy for backward compatibility, items will be stored also in the zip file with wrainings.

        public bool UseFullTrayPlacement { get; set; }

        public bool Do3DPacking { get; set; }

        public double Zelevation { get; set; }

        public bool FilterSharpTriangles { get; set; }

        /// <summary>
        /// Nullable, so an unset width can be told apart from an explicit zero.
        /// </summary>
        public double? FilterSharpTrianglesMaxWidth { get; set; }

        public double? FilterSharpTrianglesAngle { get; set; }
        public BlurringProperties naiveBlurringProperties { get; set; }
    }

    public class Description: Description<PrinterProfile, MaterialProfile, PrintProfile>
    {
    
    }
}
