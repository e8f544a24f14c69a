using PrinterService.Protobuf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using PrinterService.Config;
using AlveRia;
using PrinterService.Cache;

namespace PrinterService
{
    /// <summary>
    /// This interface class defines what core functions a Plugin should expose to allow it to 
    /// work with the printer service.
    /// 
    /// PrinterService will instantiate an implementing concrete class once for every manufacturer plugin
    /// it discovers.
    /// </summary>
    /// 
    public interface IPluginPrinterManager : IPrinterApi
    {
        /// <summary>
        /// Raised when the manager's printer data changes, so listeners can persist or refresh it.
        /// </summary>
        event ManagerDataChangedHandler
              ManagerDataChanged;

        /// <summary>
        /// Defines the friendly name of the plugin, for logging and other debugging purposes. This will not be
        /// exposed to client or app.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// The driver that does the main work
        /// </summary>
        IPrinterDriver Driver { get; }

        /// <summary>
        /// Adds a printer 
        /// </summary>
        /// <param name="printerData"></param>
        bool AddPrinterFromData(PrinterData printerData);

        /// <summary>
        /// Creates <see cref="PrinterData"/> from an <see cref="IPrinter"/>
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        PrinterData ToPrinterData(IPrinter printer);

        /// <summary>
        /// Returns a printer corresponding to the provided IP address in addition to its online status
        /// </summary>
        /// <param name="ipAddress">An IP address</param>
        /// <returns></returns>
        IPrinterRemote FindPrinterByIp(string ipAddress, out bool online);

        /// <summary>
        /// Returns a printer corresponding to the provided IP address
        /// </summary>
        /// <param name="ipAddress">An IP address</param>
        IPrinterRemote FindPrinterByIp(string ipAddress);

        /// <summary>
        /// Returns a printer corresponding to the provided printer ID, in addition to its online status.
        /// </summary>
        /// <param name="printerId"></param>
        /// <returns></returns>
        IPrinterRemote FindPrinter(string printerId, out bool online);

        /// <summary>
        /// Returns a printer corresponding to the provided printer ID.
        /// </summary>
        /// <param name="printerId"></param>
        /// <returns></returns>
        IPrinterRemote FindPrinter(string printerId);

        /// <summary>
        /// Returns the list of printers this plugin manages.
        /// </summary>
        /// <param name="includeOffline"></param>
        /// <returns></returns>
        List<IPrinterRemote> GetPrinterList(bool includeOffline);

        /// <summary>
        /// Tries to discover a printer by URL.
        /// </summary>
        /// Format of the URL is defined by the plugin, but it should be parseable by a Uri object
        /// Returns null if the URL could not be authenticated against or the plugin does not recognize it
        /// <param name="uri"></param>
        /// <param name="driverName"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IPrinterRemote> DiscoverPrinterTask(Uri uri, string driverName, CancellationToken cancellationToken);

        /// <summary>
        /// Tries to discover a printer by URL.
        /// </summary>
        /// Format of the URL is defined by the plugin, but it should be parseable by a Uri object
        /// Returns null if the URL could not be authenticated against or the plugin does not recognize it
        /// <param name="uri"></param>
        /// <param name="driverName"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IPrinterRemote> DiscoverNeutralPrinterTask(Uri uri, string driverName, CancellationToken cancellationToken);

        /// <summary>
        /// Manually add a printer to the plugin's list of managed printers. Performed by the printer service
        /// when loading the printers it discovered in a previous session from disk. Not a method that should be overriden.
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        bool AddPrinter(IPrinterRemote printer);

        /// <summary>
        /// Manually add a printer to the plugin's list of managed printers. Performed by the printer service
        /// when loading the printers it discovered in a previous session from disk. Not a method that should be overriden.
        /// </summary>
        /// <param name="printer"></param>
        /// <param name="online"></param>
        /// <returns></returns>
        bool AddPrinter(IPrinterRemote printer, bool online);

        /// <summary>
        /// Returns false when the printer is unknown or still online.
        /// </summary>
        bool RemoveOfflinePrinter(string printerId);

        /// <summary>
        /// This is called before any of the API methods are called; it should perform any
        /// setup, such as loading data files, or setting up state variables. Not a method that should be overriden.
        /// </summary>
        void Start();
        /// <summary>
        /// This is called when the print service is shutting down; use this to deallocate any memory structures
        /// or save data files. Is not guaranteed to be called before system shutdown. Not a method that should be overriden.
        /// </summary>
        void Stop();

        /// <summary>
        /// Returns the image for one job as a string.
        /// </summary>
        Task<string> GetJobImage(string printerId, string jobId, CancellationToken cancellationToken);
        /// <summary>
        /// Passes a vendor token on to the driver; the result reports whether the update was
        /// accepted.
        /// </summary>
        Task<bool> UpdateVendorAuth(string token, CancellationToken cancellationToken);
    }
}
