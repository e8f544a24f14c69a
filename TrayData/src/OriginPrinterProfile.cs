/*
 * Adds calibration, travel and homing speed, acceleration and pixel-size fields to the common
 * printer profile.
 */
namespace TrayData
{
    public class OriginPrinterProfile : PrinterProfile
    {
        public double CalibrationOffset { get; set; }
        public double MaxTravelSpeed { get; set; }
        public double MaxHomingSpeed { get; set; }
        public double TravelAccelaration { get; set; }
        /// <summary>
        /// Pixel size is a float, while every other value in this profile is a double.
        /// </summary>
        public float PrinterPixelSizeMM { get; set; }

    }
}
