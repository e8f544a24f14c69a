using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Printer status result
    /// </summary>
    [MessageContract]
    public class PrinterStatusResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterStatusResult"/> class.
        /// </summary>
        public PrinterStatusResult() { PrinterStatus = Enums.ePrinterStatus.Disconnected; }
        /// <summary>
        /// Gets/sets the printer status
        /// </summary>
        [MessageBodyMember(Name = "printerStatus")]
        public Enums.ePrinterStatus PrinterStatus { get; set; }
    }
}
