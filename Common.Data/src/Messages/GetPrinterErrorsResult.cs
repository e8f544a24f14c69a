using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Printer errors result
    /// </summary>
    [MessageContract]
    public class GetPrinterErrorsResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPrinterErrorsResult"/> class.
        /// </summary>
        public GetPrinterErrorsResult() { PrinterErrors = new List<Helpers.ServerError>(); }

        /// <summary>
        /// Gets/sets the printer errors
        /// </summary>
        [MessageBodyMember(Name = "printerErrors")]
        public List<Helpers.ServerError> PrinterErrors { get; set; }
    }
}
