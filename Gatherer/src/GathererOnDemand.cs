/*
 * Runs log gathering for a single printer serial on request. Execute polls the printer service
 * until a printer with that serial appears or the configured number of tries is used up. It then
 * updates the session and passes only the matching printers to an OnDemandBi2PrinterLogsProcessor
 * with RequestType.OnDemand. The printer service connection is opened in the constructor and kept
 * for the object's life, so every ExecuteOnDemand call on one instance reuses it.
 */
using System;
using System.Collections.Generic;
using Gatherer.Facade;
using Gatherer.Model;
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi;
using PrinterServiceModels;
using Threading = System.Threading;
using Linq = System.Linq;

namespace Gatherer
{
    public class GathererOnDemand : ZalneVikGathererMain
    {
        private readonly string _printerSerial;
        private readonly IPrinterServiceConnection _connection;

        public GathererOnDemand(IConfig cfg, IErrorTracker errorTracker, IPrinterServiceClient printerServiceClient, string printerSerial) : base(
            cfg, printerServiceClient, new MSTraceClient(cfg), null, new MetricsQueue(cfg), new ZipFactory(), errorTracker, new AssemblyUtil())
        {
            _printerSerial = printerSerial;
            _connection = client.Connect();
        }

        public GathererOnDemand(IConfig config, IPrinterServiceClient client, MSTraceClient msTrace, IReportingApiService reportingApiService, IMetricsQueue queue, IZipFactory zipFactory, IErrorTracker errorTracker, IAssemblyUtil assemblyUtil, string printerSerial) : base(config, client, msTrace, reportingApiService, queue, zipFactory, errorTracker, assemblyUtil)
        {
            _printerSerial = printerSerial;
            _connection = client.Connect();
        }

        public void ExecuteOnDemand()
        {
            Execute();
        }

        protected override void Execute()
        {
            try
            {
                DiscoveredPrintersResponse discoveredPrinters = DiscoverPrinters(_printerSerial);
                // If no match is found after all tries, a plain exception is thrown that lists the
                // serials seen in the last fetch, one entry per serial.
                if (!Linq.Enumerable.Any(discoveredPrinters.FilteredPrinters))
                {
                    throw new Exception("Error: Printer serial " + _printerSerial + " not found in list of printers: " + string.Join(",", Linq.Enumerable.Select(discoveredPrinters.DiscoveredPrinters, p => p.SerialNumber)));
                }
                
                SessionService.UpdateSession();
                ProcessPrinterLogs(discoveredPrinters.FilteredPrinters);
                log.Info($"{nameof(ZalneVikGathererMain)}.execute finished");
            }
            catch (GathererPrinterServiceException resetException)
            {
                // Tracked here and then rethrown, so the caller still receives it.
                errorTracker.Track(resetException);
                throw;
            }
        }

        /// <summary>
        /// Sleeps before every fetch, including the first, so even a single try costs at least
        /// waitTimeMs. The loop stops at the first try that finds any match. If maxTries is 0 or
        /// less, nothing is fetched and both lists come back empty.
        /// </summary>
        private DiscoveredPrintersResponse DiscoverPrinters(string printerSerial = null)
        {
            var waitTimeMs = config.PrinterServiceOnDemandWaitTimeMs;
            var maxTries = config.PrinterServiceOnDemandMaxTries;

            int tries = 0;
            var gathererPrinters = new List<GathererPrinter>();
            var allPrinters = new List<GathererPrinter>();
            while (tries < maxTries)
            {
                tries++;
                Threading::Thread.Sleep(waitTimeMs);
                log.Info($"On demand upload: Trying to discover matching printer serial {_printerSerial}, try {tries}/{maxTries}");
                allPrinters = _connection.GetPrinters();
                // Serials are compared with string ==, which is an exact, case-sensitive match.
                gathererPrinters.AddRange(Linq.Enumerable.Where(allPrinters, p => p.SerialNumber == printerSerial));

                if (Linq.Enumerable.Any(gathererPrinters))
                {
                    log.Info($"Found matching printer after {tries} tries");
                    break;
                }
            }

            return new DiscoveredPrintersResponse
            {
                DiscoveredPrinters = GetUniquePrinters(allPrinters),
                FilteredPrinters = gathererPrinters
            };
        }

        private List<GathererPrinter> GetUniquePrinters(List<GathererPrinter> gathererPrinters)
        {
            // Keeps the first printer for each serial number, in order of first appearance; for
            // example, serials A, B, A give A, B.
            return Linq.Enumerable.ToList(Linq.Enumerable.Select(Linq.Enumerable.GroupBy(gathererPrinters, p => p.SerialNumber), g => Linq.Enumerable.First(g)));
        }

        private void ProcessPrinterLogs(List<GathererPrinter> printerList)
        {
            var master = new OnDemandBi2PrinterLogsProcessor(config, _connection, reportingApiService, errorTracker, assemblyUtil, zipFactory);
            master.Process(printerList, RequestType.OnDemand);
        }
    }
}
