using System;
using System.Collections.Generic;
using Gatherer.Model;
using GathererRefactor.Models;

namespace Gatherer {
    /// <summary>
    /// A disposable session with the printer service; dispose it after each batch of calls.
    /// </summary>
    public interface IPrinterServiceConnection : IDisposable {
        List<GathererPrinter> GetPrinters();
        string GetJobLog(string printerId);
        /// <summary>
        /// The default maxJobCount of int.MaxValue means the history is not capped by job count.
        /// </summary>
        GathererPrinterHistory GetPrinterHistory(string printerId, string watermark,
            int maxJobCount = int.MaxValue);
        string GetPrinterStatusFile(string printerId);

        /// <summary>
        /// Retrieves the job logs of a printer given its printer id and a watermark
        /// </summary>
        /// <param name="printerId">printer.PrinterId</param>
        /// <param name="watermark">watermark (file or logs) for which, the file must be retrieved from</param>
        GathererSanitizedLogsResponse GetSanitizedLogs(string printerId, string watermark);
        /// <summary>
        /// This overload also chooses what kind of logs are fetched through requestType.
        /// </summary>
        GathererSanitizedLogsResponse GetSanitizedLogs(string printerId, string watermark, PrinterServiceModels.RequestType requestType);
        string GetPrinterServiceVersion();
    }
}
