/*
 * Runs one scheduled gathering pass over every printer the printer service reports. After updating
 * the session it opens a printer service connection and fetches the printer list once. It then
 * passes the same connection and list to four processors in turn: model service DLL, printer logs,
 * then the BI2 history and BI2 logs variants. A GathererPrinterServiceException from any step is
 * tracked and skips the remaining steps; other exceptions propagate out of Execute to the caller.
 */
using System.Collections.Generic;
using Gatherer.Facade;
using Gatherer.Model;
using GathererRefactor.Models;
using GathererRefactor.Configuration;
using GathererRefactor.ReportingApi;
using log4net;
using log4net.Config;


namespace Gatherer
{
    public class ZalneVikGathererMain : GathererMain
    {
        public ZalneVikGathererMain(IConfig cfg, IErrorTracker errorTracker, IPrinterServiceClient printerServiceClient)
            : base(cfg, printerServiceClient, new MSTraceClient(cfg), null, new MetricsQueue(cfg), new ZipFactory(),
                errorTracker, new AssemblyUtil())
        {
            // log4net settings are loaded from the application configuration each time a main is
            // constructed, and the shared GathererMain logger is reset.
            XmlConfigurator.Configure();
            GathererMain.log = log4net.LogManager.GetLogger(typeof(GathererMain));
        }

        public ZalneVikGathererMain(IConfig config, IPrinterServiceClient client, MSTraceClient msTrace,
            IReportingApiService reportingApiService, IMetricsQueue queue, IZipFactory zipFactory,
            IErrorTracker errorTracker, IAssemblyUtil assemblyUtil) : base(config, client, msTrace, reportingApiService,
            queue, zipFactory, errorTracker, assemblyUtil)
        {
            XmlConfigurator.Configure();
            GathererMain.log = log4net.LogManager.GetLogger(typeof(GathererMain));
        }

        protected override void Execute()
        {
            try
            {
                SessionService.UpdateSession();

                // The using declaration disposes the connection when the try block ends, before
                // the finally logs completion.
                using var printerService = ConnectToPrinterService(-1);

                log.Info("Fetching printers");
                List<GathererPrinter> gathererPrinters = printerService.GetPrinters();
                log.Info(string.Format("Found {0} printers", gathererPrinters.Count));

                var modelServiceDllProcessor = new ModelServiceDLLProcessor(config, printerService, reportingApiService, msTrace, errorTracker, queue, zipFactory);
                var printerLogsProcessor = new PrinterLogsProcessor(config, printerService, reportingApiService, errorTracker, assemblyUtil, zipFactory);

                modelServiceDllProcessor.Process(gathererPrinters);
                printerLogsProcessor.Process(gathererPrinters);

                var bi2HistoryProcessor = new Bi2PrinterHistoryProcessor(config, printerService, reportingApiService, errorTracker, assemblyUtil, zipFactory);
                var biLogsProcessor = new Bi2PrinterLogsProcessor(config, printerService, reportingApiService, errorTracker, assemblyUtil, zipFactory);

                // The BI2 processors run only after the first two processors finish without
                // throwing.
                bi2HistoryProcessor.Process(gathererPrinters);
                biLogsProcessor.Process(gathererPrinters);
            }
            catch (GathererPrinterServiceException resetException)
            {
                errorTracker.Track(resetException);
            }
            finally
            {
                log.Info($"{nameof(ZalneVikGathererMain)}.execute finished");
            }
        }
    }
}
