/*
 * Material settings shared by printer-specific profiles, plus per-layer override entries. The
 * System import provides the Double type used by those entries.
 */
using System;

namespace TrayData
{
    public class MaterialProfile
    {
        /// <summary>
        /// Material name.
        /// </summary>
        public string Name { get; set; }
        public string Color { get; set; }
        public MaterialProfile()
        {
            // Slice thickness is the only value set here. Separation and margin distances start at
            // 0.
            SliceThickness = 0.1;
        }

        // Printed thickness. 
        public double SliceThickness { get; set; }

        /// <summary>
        /// Separation distance in millimeters 
        /// </summary>
        public double SeparationMM { get; set; }

        /// <summary>
        /// Vertical counterpart of SeparationMM. It starts at 0 because the constructor does not
        /// set it.
        /// </summary>
        public double SeparationVerticalMM { get; set; }

        public double TrayMarginMM { get; set; }

    };

    /// <summary>
    /// Called by separation movement description
    /// </summary>
    public class OverrideLayers
    {
        /// <summary>
        /// Only the layer index is required. Every other setting is nullable, so an entry can carry
        /// just some values and leave the rest null.
        /// </summary>
        public int LayerIndex { get; set; }
        public Double? Acceleration { get; set; }
        public Double? AdvancementDelay { get; set; }
        /// <summary>
        /// There are no JsonProperty names here, so Json.NET uses property names as spelled, e.g.
        /// "ApprochTaliDistance".
        /// </summary>
        public Double? ApprochTaliDistance { get; set; }
        public Double? ApprochTaliSpeed { get; set; }
        public Double? ExposureDelay { get; set; }
        public Double? ExposureDuration { get; set; }
        public Double? LayerTickness { get; set; }
        public Double? PresureDuration { get; set; }
        public int? PrintMode { get; set; } 
        public Double? SeperationAcceleration { get; set; }
        public Double? SeperationDelay { get; set; }
        public Double? SeperationDistance { get; set; }
        public Double? SeperationHeadDistance { get; set; }
        public Double? SeperationHeadSpeed { get; set; }
        public Double? SeperationSpeed { get; set; }
        public Double? Speed { get; set; }

    }
}
