using PrinterService;
using System.Threading.Tasks;

namespace PrinterDriverORIGIN.Interfaces
{
    /// <summary>
    /// Adds on-demand refreshes alongside the regular printer contract.
    /// </summary>
    public interface IOriginPrinter : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// Manual trigger to call the API for updated jobs
        /// </summary>
        /// <returns></returns>
        Task RefreshJobs();

        /// <summary>
        /// Manual trigger to call the API for updated print history
        /// </summary>
        /// <returns></returns>
        Task RefreshHistory();
    }
}
