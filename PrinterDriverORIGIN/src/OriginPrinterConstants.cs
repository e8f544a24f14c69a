namespace PrinterDriverORIGIN
{
    /// <summary>
    /// Contants used to map datasheet Pixel Size to printer models
    /// does not track exact revisions of Origin printers, only the type(s)
    /// </summary>
    public static class OriginPrinterConstants
    {
        // Datasheet pixel sizes from printer.config.format
        public const string PIXEL_SIZE_100 = "100";
        /// <summary>
        /// These match the third part of config.format, the pixel size in microns.
        /// </summary>
        public const string PIXEL_SIZE_75 = "75";
        public const string PIXEL_SIZE_65 = "65";
        public const string PIXEL_SIZE_50 = "50";

        // Printer types returned from printer.printerType.Model
        public const string PRINTER_ORIGIN_ONE = "Origin One";
        /// <summary>
        /// Compare against OriginPrinterType.Model, which comes from the printerType field.
        /// </summary>
        public const string PRINTER_ORIGIN_MDK75 = "MDK75";
        public const string PRINTER_ORIGIN_MDK65 = "MDK65";
        public const string PRINTER_ORIGIN_MDK50 = "MDK50";

        // Projector resolution strings e.g. 1920x1080
        public const string PRINTER_RESOLUTION_HD = "1920x1080";
        /// <summary>
        /// Written "WxH" with no spaces, unlike the "W x H" text from
        /// OpriginPrinterResolution.Format.
        /// </summary>
        public const string PRINTER_RESOLUTION_UHD = "3840x2160";

        public const string PRINTER_RESOLUTION_1600x1040 = "1600x1040";
        public const string PRINTER_RESOLUTION_1231x693 = "1231x693";
    }
}
