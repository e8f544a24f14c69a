using PrinterService.Cache;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace PrinterService
{
    /// <summary>
    /// A collection of remote printers.
    /// </summary>
    public interface IPrinterList : IEnumerable<IPrinterRemote>
    {
        /// <summary>
        /// For logging purposes.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Gets the number of printers that are in the list.
        /// </summary>
        int Count
        {
            get;
        }

        /// <summary>
        /// Gets the list of printers.
        /// </summary>
        /// <param name="includeOffline">True to include printers that are offline, or false to exclude them.</param>
        /// <param name="token">A cancellation token used to abort the process.</param>
        /// <returns>The list of printers.</returns>
        Task<List<IPrinterRemote>> GetPrinters(bool includeOffline, CancellationToken token);
        /// <summary>
        /// Asynchronous twin of GetPrintersList(bool); it can be cancelled through the token.
        /// </summary>
        Task<List<IPrinterRemote>> GetPrintersList(bool includeOffline, CancellationToken token);
        /// <summary>
        /// Gets the list of printers that are online.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token used to abort the process.</param>
        /// <returns>The list of printers that are online.</returns>
        Task<List<IPrinterRemote>> GetOnlinePrinters(CancellationToken cancellationToken);
        /// <summary>
        /// Gets the list of printers that are offline.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token used to abort the process.</param>
        /// <returns>The list of printers that are offline.</returns>
        Task<List<IPrinterRemote>> GetOfflinePrinters(CancellationToken cancellationToken);
        /// <summary>
        /// Updates a printer (useful for updating printer status)
        /// </summary>
        /// <param name="remote">The printer to update</param>
        /// <param name="online">Whether the printer is online</param>
        /// <returns></returns>
        bool UpdatePrinter(IPrinterRemote remote, bool online);
        /// <summary>
        /// Returns the printer with the corresponding ID.
        /// </summary>
        /// <param name="printerId">A printer ID.</param>
        /// <param name="online">Whether the printer is currently online.</param>
        /// <returns>The printer, or null if it is not found.</returns>
        IPrinterRemote GetPrinter(string printerId, out bool online);

        /// <summary>
        /// Returns the printer at the corresponding IP address.
        /// </summary>
        /// <param name="ipAddress">An IP address.</param>
        /// <param name="online">Whether the printer is currently online.</param>
        /// <returns>The printer, or null if it is not found.</returns>
        IPrinterRemote GetPrinterByIp(string ipAddress, out bool online);

        /// <summary>
        /// Adds or updates a printer, depending on if it is already in the list.
        /// </summary>
        /// <param name="remote">The printer to set.</param>
        /// <param name="online">True if the printer is online.</param>
        /// <param name="replaced">Set to the printer that was replaced if there was one, or null if no printer was replaced.</param>
        /// <param name="added">Set to true if the printer was added.</param>
        /// <returns>The current printer that was added or updated.</returns>
        IPrinterRemote AddOrUpdate(IPrinterRemote remote, bool online, out IPrinterRemote replaced,
           out bool added);

        /// <summary>
        /// Adds or updates a printer, depending on if it is already in the list.
        /// </summary>
        /// <param name="remote">The printer to set.</param>
        /// <param name="online">True if the printer is online.</param>
        /// <returns>The current printer that was added or updated.</returns>
        IPrinterRemote AddOrUpdate(IPrinterRemote remote, bool online);

        /// <summary>
        /// Removes an offline printer with the corresponding ID.
        /// </summary>
        /// <param name="key">The ID of the printer to be removed.</param>
        /// <param name="remote">The printer that was removed, or null if none were removed.</param>
        /// <returns>True if a printer was removed.</returns>
        bool RemoveOfflinePrinter(string key, out IPrinterRemote remote);

        /// <summary>
        /// Gets the status of a printer.
        /// </summary>
        /// <param name="key">The printer ID.</param>
        /// <returns>The printer status, or null if the printer does not have a status or the printer wasn't found.</returns>
        PrinterStatus GetPrinterStatus(string key);

        /// <summary>
        /// Gets the list of printers.
        /// </summary>
        /// <param name="includeOffline">True to include printers that are offline, or false to exclude them.</param>
        /// <returns>The list of printers.</returns>
        List<IPrinterRemote> GetPrintersList(bool includeOffline);

        /// <summary>
        /// Gets the list of printers.
        /// </summary>
        /// <param name="includeOffline">True to include printers that are offline, or false to exclude them.</param>
        /// <returns>The list of printers.</returns>
        List<IPrinterRemote> GetPrinters(bool includeOffline);

        /// <summary>
        /// Gets the list of printers that are online.
        /// </summary>
        /// <returns>The list of printers that are online.</returns>
        List<IPrinterRemote> GetOnlinePrinters();
        /// <summary>
        /// Gets the list of printers that are offline.
        /// </summary>
        /// <returns>The list of printers that are offline.</returns>
        List<IPrinterRemote> GetOfflinePrinters();

        /// <summary>
        /// Determines if the printer is already known; if so, return true.
        /// </summary>
        /// <param name="printerId"></param>
        /// <returns></returns>
        bool IsPrinterAlreadyKnown(string printerId);

        /// <summary>
        /// The action receives the printers as an array and is awaited, so it can run asynchronous
        /// work over them.
        /// </summary>
        Task IteratePrinters(Func<IPrinterRemote[], Task> action);
    }
}
