/*
 * Plugs SLA printers into the printer service as a driver. Printers are found either by the shared
 * beacon discovery or by probing a given URL, and in both cases an SLAPrinter is built and
 * announced through PrinterDiscovered. StartDiscovery, StopDiscovery and IsDiscoveryRunning all
 * answer from the DisableDiscovery setting, which is read once. Cached printers are rebuilt from
 * PrinterData without contacting the device. Neutral URL discovery and auth updates complete at
 * once with null and false.
 */
using System;
using System.ServiceModel;
using PrinterService;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PrinterDriverSLA.API;
using PrinterService.Exceptions;

namespace PrinterDriverSLA
{
    public class PrinterDriverSLA : IPrinterDriver
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public string Name => SLADriverSettings.Vendor;

        /// <summary>
        /// When discovery is disabled, nothing is subscribed or started and false is returned.
        /// </summary>
        public bool StartDiscovery()
        {
            var discoveryEnabled = !IsDiscoveryDisabled();
            if (discoveryEnabled)
            {
                // The handler is subscribed before Start, so a beacon reported right after the
                // probe starts is not missed.
                SLADeviceDiscovery.Instance.DeviceAdded += DeviceDiscovery_DeviceAdded;
                SLADeviceDiscovery.Instance.Start();
            }

            return discoveryEnabled;
        }

        public void StopDiscovery()
        {
            if (!IsDiscoveryDisabled())
            {
                SLADeviceDiscovery.Instance.Stop();
            }
        }

        public bool IsDiscoveryDisabled()
        {
            return SLADriverSettings.DisableDiscovery;
        }

        public bool IsDiscoveryRunning()
        {
            return !IsDiscoveryDisabled();
        }

        /// <summary>
        /// Runs for each beacon UID that SLADeviceDiscovery reports as new; the printer is built
        /// from the beacon's IP alone.
        /// </summary>
        private void DeviceDiscovery_DeviceAdded(object sender, SLADeviceDiscoveryEventArgs e)
        {
            IPrinterRemote printer = new SLAPrinter(e.Device.IP);
            _logger.Info("SLA printer discovered; UID: {0} IP: {1} Name: {2}", e.Device.UID, e.Device.IP, e.Device.Name);
            PrinterDiscovered(printer, this);
        }

        public IPrinterRemote CreateFromCachedData(PrinterData printerData)
        {
            return new SLAPrinter(printerData);
        }

        public Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.FromResult<IPrinterRemote>(null);
        }

        /// <summary>
        /// Probes the URL on a thread-pool task: it builds a client, requires IsAlive, then creates
        /// and announces the printer. Failures are logged and rethrown to the awaiting caller. The
        /// token only stops the task if it is cancelled before the task starts.
        /// </summary>
        public Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                try
                {
                    _logger.Info("DiscoverPrinterByUrl started at: {0}", url.Host);

                    // Host and port, so a printer serving its API on a port other than 80 can be added.
                    var neoSDK = new APIClient(url.Authority);

                    // A host that answers but is not alive is reported as PrinterOfflineException,
                    // which the catch below logs as unreachable.
                    if (!neoSDK.IsAlive())
                    {
                        throw new PrinterOfflineException($"IsAlive returned false for address: {url.Host}");
                    }

                    _logger.Info("SLA printer reachable at: {0}", url.Host);

                    IPrinterRemote printer = new SLAPrinter(neoSDK);

                    _logger.Info("Calling PrinterDiscovered at: {0}", url.Host);
                    // Subscribers see the printer before the caller of this method receives it.
                    PrinterDiscovered(printer, this);
                    _logger.Info("PrinterDiscovered finished, returning the printer object at: {0}", url.Host);

                    return printer;
                }
                catch (Exception ex)
                {
                    if (ex is PrinterOfflineException || ex is NullReferenceException || ex is EndpointNotFoundException)
                    {
                        _logger.Info("No SLA printer reachable at address: {0}", url.Host);
                    }

                    throw;
                }
            }, cancellationToken);
        }

        public Task<bool> UpdateAuth(string token, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Starting with an empty delegate lets the event be raised without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event PrinterDiscoveredHandler PrinterDiscovered = delegate {};
        public event PrinterOfflineHandler PrinterOffline = delegate {};
    }
}
