/*
 * Connects PJ printers to the printer service by finding them through a shared device discovery
 * service, by probing a host, or by rebuilding them from cached data. StartDiscovery subscribes to
 * the discovery singleton and starts it, and each device it reports is wrapped in a PrinterPJ and
 * announced through PrinterDiscovered. DiscoverPrinterByUrl announces a probed printer through the
 * same event and also returns it. The DisablePJDiscovery app setting is read again on each call
 * and decides whether discovery is started, stopped or reported as running.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PrinterService;
using PrinterService.Exceptions;
using PrinterService.Facade;
using PrinterServiceProxy.SvcPrinter;

namespace PrinterDriverPJ
{
    public class PrinterDriverPJ : IPrinterDriver
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        public const string DRIVER_NAME = "PJ";
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event PrinterDiscoveredHandler PrinterDiscovered = delegate { };
        public event PrinterOfflineHandler PrinterOffline = delegate { };
        public string Name => DRIVER_NAME;

        public bool StartDiscovery()
        {
            var isDiscoveryDisabled = IsDiscoveryDisabled();
            if (!isDiscoveryDisabled)
            {
                PJDeviceDicovery.Instance.DeviceAdded += DeviceDiscovery_DeviceAdded;
                PJDeviceDicovery.Instance.Start();
            }
            return !isDiscoveryDisabled;
        }

        public bool IsDiscoveryDisabled()
        {
            // A missing or unparsable setting leaves discovery enabled; TryParse accepts "true" or
            // "false" in any letter case.
            if (!bool.TryParse(ConfigurationManager.AppSettings["DisablePJDiscovery"], out var discoveryDisabled))
            {
                discoveryDisabled = false;
            }
            return discoveryDisabled;
        }

        private void DeviceDiscovery_DeviceAdded(object sender, PJDeviceDiscoveryEventArgs e)
        {
            // Only the device's IP address is passed on; its UID and name appear only in the log.
            var printer = (IPrinterRemote)new PrinterPJ(e.Device.IP);
            Logger.Info("PJ job manager discovered; UID: {0} IP: {1} Name: {2}", e.Device.UID, e.Device.IP, e.Device.Name);
            PrinterDiscovered(printer, this);
        }

        public void StopDiscovery()
        {
            if (!IsDiscoveryDisabled())
            {
                PJDeviceDicovery.Instance.Stop();
            }
        }

        public bool IsDiscoveryRunning()
        {
            // Follows the setting alone, so it is true whenever discovery is enabled, whether or
            // not StartDiscovery has run.
            return !IsDiscoveryDisabled();
        }

        public Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            // The token can only keep the probe from starting; once it is running, the blocking
            // IsAlive call is not interrupted by it.
            return Task.Run(() =>
            {
                try
                {
                    Logger.Info("DiscoverPrinterByUrl started at: {0}", url.Host);
                    // Only the URL's host is used; scheme, port and path play no part.
                    var client = new JobManagerClient(url.Host);
                    if (!client.IsAlive())
                    {
                        throw new PrinterOfflineException("IsAlive returned false for address: " + url.Host);
                    }
                    Logger.Info("PJ printer reachable at: {0}", url.Host);
                    var printer = (IPrinterRemote)new PrinterPJ(client);
                    Logger.Info("Calling PrinterDiscovered at: {0}", url.Host);
                    PrinterDiscovered(printer, this);
                    Logger.Info("PrinterDiscovered finished, returning the printer object at: {0}", url.Host);
                    return printer;
                }
                catch(Exception exception) when (exception is PrinterOfflineException || exception is NullReferenceException || exception is System.ServiceModel.EndpointNotFoundException)
                {
                    // Reached only for the three exception types in the filter; the bare throw
                    // keeps the original exception, so the returned task faults with it, while
                    // other exceptions fault the task without this log line.
                    Logger.Info("No PJ printer reachable at address: {0}", url.Host);
                    throw;
                }
            }, cancellationToken);
        }

        public Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.FromResult<IPrinterRemote>(null);
        }

        public IPrinterRemote CreateFromCachedData(PrinterData printerData)
        {
            if (null == printerData)
            {
                return null;
            }
            if (IsRestrictedModel(printerData.Model))
            {
                return null;
            }
            return new PrinterPJ(printerData);
        }

        private static bool IsRestrictedModel(string model)
        {
            return false;
        }

        public Task<bool> UpdateAuth(string token, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }
    }
}
