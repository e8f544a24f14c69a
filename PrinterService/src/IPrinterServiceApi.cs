using AlveRia;
using PrinterService.HealthChecks;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterService
{
    /// <summary>The PrinterServiceApi interface includes methods
    /// wrapping the protobuf messages used to send request to the PrinterService.
    /// Each method in this interface is called by the printerServiceProxy to send a
    /// message with the same name defined in the protobuf file.</summary>
    public interface IPrinterServiceApi : IPrinterApi, IServiceApi
    {
        /// <summary>
        /// Each plugin name gets its own health check; plugin names come from GetPlugins.
        /// </summary>
        IPluginHealthCheck CreatePluginCheck(string plugin);

        List<string> GetPlugins();

        /// <summary>
        /// Returns the printer as IPrinter, not IPrinterRemote, so callers cast before using remote
        /// operations.
        /// </summary>
        Task<IPrinter> AddPrinter(string url, string driver, CancellationToken cancellationToken);

        Task<bool> RemoveOfflinePrinter(string printerId);

        /// <summary>
        /// Upper bound callers use when waiting on GetPrinterList.
        /// </summary>
        TimeSpan PrinterListTimeout { get; }

        /// <summary>
        /// With includeOffline false, printers currently offline are left out of the list.
        /// </summary>
        Task<List<IPrinterRemote>> GetPrinterList(string driver, bool includeOffline, CancellationToken cancellationToken);

        Task<string> GetProtocolVersion(CancellationToken cancellationToken);

        Task<string> DumpStats(CancellationToken cancellation);

        Task<string> GetVersion(CancellationToken cancellation);

        Task<string> GetJobImage(string printerId, string jobId, CancellationToken cancellationToken);

        Task<bool> SendVendorAuth(string userAuth, CancellationToken cancellationToken);

        /// <summary>
        /// Takes a url and driver instead of a printer, so firmware can be sent to a printer not
        /// yet in the printer list.
        /// </summary>
        Task<bool> SendNeutralPrinterFirmwareFile(string url, string driver, string filePath, string username, string backOfficeKey, CancellationToken cancellationToken);
    }
}
