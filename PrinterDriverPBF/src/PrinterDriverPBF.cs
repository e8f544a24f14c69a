/*
 * Acts as the driver entry point for PBF printers and turns either cached PrinterData or a URL
 * into a PrinterPBF. URL discovery first probes the address with PrinterPBF.isPBFPrinter, then
 * builds a fully refreshed printer and raises PrinterDiscovered before returning it. Cached
 * creation only normalizes the stored address and passes the data to PrinterPBF.CreateFromCache,
 * which makes no refresh call. Network discovery, neutral-URL discovery and auth updates are
 * unsupported and return fixed values.
 */
using NLog;
using PrinterService;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterDriverPBF
{
    public class PrinterDriverPBF : IPrinterDriver
    {
        public const string DRIVER_NAME = "PBF";

        public string Name => DRIVER_NAME;

        /// <summary>
        /// Starting with an empty handler keeps the event non-null, so the bare Invoke in
        /// DiscoverPrinterByUrl works even with no subscribers.
        /// </summary>
        public event PrinterDiscoveredHandler PrinterDiscovered = (IPrinterRemote e, IPrinterDriver p) => { };

        public event PrinterOfflineHandler PrinterOffline = (IPrinterRemote e) => { };

        // Create a new printer instance from any previously serialized data object (call from deserialize followed by call to serializedata) of
        // any printer type that this driver is capable of creating.  Elements that are not recognized should be ignored.
        public IPrinterRemote CreateFromCachedData(PrinterData printerData)
        {
            if (printerData == null)
            {
                return null;
            }
            string ip_address = printerData.IpAddress;
            if (!String.IsNullOrEmpty(ip_address))
            {
                ip_address = ip_address.TrimEnd('/').Replace("ip://", "");
            }

            printerData.IpAddress = ip_address;
            // Nothing catches here, so the DataException that CreateFromCache throws for a missing
            // Model reaches the caller.
            return PrinterPBF.CreateFromCache(printerData);
        }

        /// <summary>
        /// Discover a PBF printer using its full URL.
        /// </summary>
        /// <param name="url">Url to reach a printer</param>
        public async Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            try
            {
                string ip_address = "";
                if (url.Port != -1)
                {
                    ip_address = url.Host + ":" + url.Port;
                }
                else
                {
                    ip_address = url.Host;
                }
                if (await PrinterPBF.isPBFPrinter(ip_address))
                {
                    // CreateFromIpAddress rethrows refresh failures. The empty catch below turns
                    // those failures, like a failed probe, into a null result.
                    PrinterPBF printer = await PrinterPBF.CreateFromIpAddress(ip_address);
                    PrinterDiscovered.Invoke(printer, this);
                    Logger.Info("Created PBF printer at url: {0}", url);
                    return printer;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Neutral URLs are never matched by this driver, so this returns an already completed null
        /// task.
        /// </summary>
        public Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.FromResult((IPrinterRemote)null);
        }

        public bool IsDiscoveryDisabled()
        {
            return false;
        }

        public bool IsDiscoveryRunning()
        {
            return false;
        }

        public bool StartDiscovery()
        {
            return false;
        }

        public void StopDiscovery()
        {
        }

        public Task<bool> UpdateAuth(string token, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
