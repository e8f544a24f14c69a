using System;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;

namespace PrinterService
{
    /// <summary>
    /// The main driver of printer discovery.  The printer poller calls StartDiscovery on
    /// all of the drivers, and constantly listens for the PrinterDiscovered handler.
    /// </summary>
    public interface IPrinterDriver
    {
        /// <summary>
        /// The name of the driver.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Called when a printer is discovered by the driver.
        /// </summary>
        event PrinterDiscoveredHandler PrinterDiscovered;
        /// <summary>
        /// Called when the driver has noticed that a printer has gone offline.
        /// </summary>
        event PrinterOfflineHandler PrinterOffline;

        /// <summary>
        /// Starts the printer discovery process.
        /// </summary>
        /// <returns></returns>
        bool StartDiscovery();
        /// <summary>
        /// Stops the printer discovery process.
        /// </summary>
        void StopDiscovery();
        /// <summary>
        /// Checks if discovery is currently active.
        /// </summary>
        /// <returns>True if discovery is currently active, false otherwise.</returns>
        bool IsDiscoveryRunning();
        /// <summary>
        /// Checks if discovery is currently explicitly disabled.
        /// </summary>
        /// <returns>True if discovery is disabled, false otherwise.</returns>
        bool IsDiscoveryDisabled();

        /// <summary>
        /// Creates a printer from a URL, if the driver can open a proper connection to it.
        /// </summary>
        /// <param name="url">The url of the remote printer.</param>
        /// <param name="cancellationToken">A token used to cancel the transaction.</param>
        /// <returns>true if the connection is proper and we fond a printer; otherwise, false.</returns>
        Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken);

        /// <summary>
        /// Creates a printer from a URL, if the driver can open a proper connection to it that's meant to work with
        /// non-printer resources. Not used by all plugins.
        /// </summary>
        /// <param name="url">The url of the remote printer.</param>
        /// <param name="cancellationToken">A token used to cancel the transaction.</param>
        /// <returns>true if the connection is proper and we fond a directory-item; otherwise, false.</returns>
        Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken);

        /// <summary>
        /// Determines if a serialized printer is of the type from this driver, and can be used to reseed the
        /// driver with it.  If so, it is deserialized and returned.
        /// </summary>
        /// <param name="printerData">The serialized printer.</param>
        /// <returns>The deserialized printer.</returns>
        IPrinterRemote CreateFromCachedData(PrinterData printerData);

        /// <summary>
        /// Updates the authentication token for vendor
        /// </summary>
        /// <param name="token">Vendor authentication token</param>
        /// <param name="cancellationToken">A cancellation token used to abort the update process.</param>
        /// <returns>Returns whether the update was successful.</returns>
        Task<bool> UpdateAuth(string token, CancellationToken cancellationToken);
    }
}
