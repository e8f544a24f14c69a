using NLog;
using PrinterDriverORIGIN.Interfaces;
using PrinterDriverORIGIN.Models;
using PrinterDriverORIGIN.Services;
using PrinterService;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Timer = PrinterService.PSUtil.Timer;

namespace PrinterDriverORIGIN
{
    public class PrinterDriverORIGIN : IPrinterDriver
    {
        public const string DRIVER_NAME = "ORIGIN";
        public string Name => DRIVER_NAME;
        public event PrinterDiscoveredHandler PrinterDiscovered;
        public event PrinterOfflineHandler PrinterOffline;

        private readonly IOriginAPI originAPI;
        private readonly OriginLogger logger;

        /// <summary>
        /// Starts true so valid tokens trigger a fetch until one succeeds. It is set back to true
        /// only when an empty token arrives.
        /// </summary>
        private bool needsPrinterRefresh = true;

        public PrinterDriverORIGIN(IOriginAPI originAPI)
        {
            this.originAPI = originAPI;
            this.logger = new OriginLogger(LogManager.GetCurrentClassLogger());
        }

        public IPrinterRemote CreateFromCachedData(PrinterData printerData)
        {
            return null;
        }

        public Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.FromResult(default(IPrinterRemote));
        }

        public Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken)
        {
            return Task.FromResult(default(IPrinterRemote));
        }

        public bool IsDiscoveryDisabled()
        {
            return false;
        }

        /// <summary>
        /// Discovery is always reported as running, so printers arrive only through UpdateAuth.
        /// </summary>
        public bool IsDiscoveryRunning()
        {
            return true;
        }

        /// <summary>
        /// The discovery is either running, when false make discovery engine turn on.
        /// </summary>
        /// <returns></returns>
        public bool StartDiscovery()
        {
            return true;
        }

        private void RefreshPrinters()
        {
            // .Result blocks the calling thread until the API answers. Failures surface wrapped in
            // an AggregateException.
            var printers = originAPI.PrintersInfo().Result;

            if(printers != null)
            {
                needsPrinterRefresh = false;
                logger.Info($"Get all printers for the specific user: {printers?.ToList()}");

                // At most two printers are built at a time, so PrinterDiscovered handlers can run
                // on worker threads concurrently. Printers with a blank IpAddress are not
                // announced.
                Parallel.ForEach(printers, new ParallelOptions { MaxDegreeOfParallelism = 2 }, (printer) =>
                {
                    var originPrinter = new PrinterORIGIN(printer, originAPI);
                    if (originPrinter != null && !string.IsNullOrWhiteSpace(originPrinter.IpAddress))
                    {
                        PrinterDiscovered(originPrinter, this);
                    }
                });
            }


        }

        public void StopDiscovery()
        {

        }

        /// <summary>
        /// A valid token fetches printers only while the refresh flag is set. An invalid non-empty
        /// token leaves the flag unchanged.
        /// </summary>
        public Task<bool> UpdateAuth(string token, CancellationToken cancellationToken)
        {
            var originAPI = this.originAPI;
            if(originAPI == null)
            {
                return Task.FromResult(false);
            }

            logger.Info("Update token and check its validity");
            originAPI.UpdateToken(token);
            if (originAPI.IsTokenValid())
            {
                if (needsPrinterRefresh)
                {
                    // Cleared once the printers are fetched, so a failed fetch is retried on the
                    // next valid token; if announcing them throws, no retry happens until an
                    // empty token resets the flag.
                    RefreshPrinters();
                }
                return Task.FromResult(true);
            }

            // The empty token is how the service sets the pipeline to offline. If token is empty
            // then the driver should refresh the printair list on the next update. This allows us
            // to keep from refreshing the printer list on every poll while not getting stuck in a state
            // where we might refresh on an expired token.
            if (string.IsNullOrEmpty(token))
            {
                needsPrinterRefresh = true;
            }

            return Task.FromResult(false);
        }

    }
}
