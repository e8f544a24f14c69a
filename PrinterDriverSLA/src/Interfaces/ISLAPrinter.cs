using System.Threading.Tasks;
using PrinterService;

namespace PrinterDriverSLA.Interfaces
{
    /// <summary>
    /// Interface defining the functionality of a SLA Printer
    /// </summary>
    internal interface ISLAPrinter : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// Updates the cached job information.
        /// </summary>
        /// <returns></returns>
        Task RefreshJobs();
        /// <summary>
        /// Updates the cached job history.
        /// </summary>
        /// <returns></returns>
        Task RefreshHistory();
    }
}
