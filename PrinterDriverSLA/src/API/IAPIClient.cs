using System.Collections.Generic;
using PrinterService;

namespace PrinterDriverSLA.API
{
    /// <summary>
    /// API Client Interface to communicate with the target printers - in During Mocking scenario.
    /// </summary>
    public interface IAPIClient
    {
        /// <summary>
        /// Gets the status of the printer.
        /// </summary>
        /// <returns>Printer status</returns>
        PrinterStatus GetPrinterStatus();

        /// <summary>
        /// Gets the current build.
        /// </summary>
        /// <returns>PrintJob Related Info</returns>
        PrintJob GetCurrentJob();

        /// <summary>
        /// Returns the printer model information for Job Service
        /// </summary>
        /// <returns>SLA Printer Info Entity</returns>
        SLAPrinterInfo GetPrinterInfo();

        /// <summary>
        /// Gets the printer ip address
        /// </summary>
        /// <returns>Printer ip address</returns>
        string GetIpAddress();

        /// <summary>
        /// Gets the current build queue.
        /// </summary>
        /// <returns>Print Job in Queue mode</returns>
        List<PrintJob> GetQueue();

        /// <summary>
        /// Gets a list of print jobs history.
        /// </summary>
        /// <param name="maxJobCount">Max amount of jobs to get.</param>
        /// <returns>List of jobs history.</returns>
        List<PrintJob> GetHistory(int maxJobCount);

        /// <summary>
        /// Verifies if the printer is alive.
        /// </summary>
        /// <returns>true if the printer is alive, false otherwise</returns>
        bool IsAlive();
    }
}
