using System.Collections.Generic;

namespace PrinterService
{
    /// <summary>
    /// Interface for sanitized logs.
    /// </summary>
    public interface ISanitizedLogs
    {
        List<SanitizedPrinterFile> GetLogs();
        /// <summary>
        /// Works out the watermark for the next request from the one used for this request.
        /// </summary>
        string GetWatermark(string prevWatermark);
    }
}
