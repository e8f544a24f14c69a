using System.Collections.Generic;

namespace PrinterService
{
    /// <summary>
    /// Provides access to printer status data
    /// </summary>
    public class PrinterStatus
    {
        /// <summary>
        /// Printer state. Example IDLE/BUSY
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// GenericPrinterState. Example: Error/Idle/PrintingLocally/OfflineOrUnavailable
        /// </summary>
        public GenericPrinterState GenericState { get; set; }

        /// <summary>
        /// CurrentPrintJob
        /// </summary>
        public PrintJob CurrentPrintJob { get; set; }

        /// <summary>
        /// DetailedStatus
        /// </summary>
        public string DetailedStatus { get; set; }

        /// <summary>
        /// Material info
        /// </summary>
        public MaterialInfo MaterialInfo { get; set; }

        /// <summary>
        /// Get list of warnings.
        /// </summary>
        public List<Warning> Warnings { get; set; }

        /// <summary>
        /// Current OS time that is built into actual printers
        /// </summary>
        public ulong SystemTime { get; set; }
    }
}
