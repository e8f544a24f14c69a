/*
 * Plain record that APIClient.GetPrinterInfo fills from Neo information and
 * SLAPrinter.InitializePrinter copies into its own properties.
 */
namespace PrinterDriverSLA.API
{
    public class SLAPrinterInfo
    {
        public string SerialNumber { get; set; }
        public string ApiVersion { get; set; }
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// APIClient sets this to "Brisavia " followed by the reported model name.
        /// </summary>
        public string Model { get; set; }
        public string IpAddress { get; set; }
        public string Name { get; set; }
        public double BuildLimitX { get; set; }
        public double BuildLimitY { get; set; }
        public double BuildLimitZ { get; set; }
    }
}
