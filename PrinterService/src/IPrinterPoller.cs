using AlveRia;
using Metrics;
using NLog;
using PrinterService.Cache;
using PrinterService.Config;

namespace PrinterService
{
    /// <summary>
    /// Start and Stop are called manually by the service and are not tied to object construction.
    /// </summary>
    public interface IPrinterPoller
    {
        /// <summary>
        /// Manually start the poller.
        /// </summary>
        void Start();

        /// <summary>
        /// Manually stop the poller.
        /// </summary>
        void Stop();
    }
}
