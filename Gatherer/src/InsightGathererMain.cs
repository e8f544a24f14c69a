/*
 * Runs one gathering pass for Insight. It updates the session, connects to the printer service and
 * fetches all printers. That same list goes first through the Insight history processor and then
 * through the Insight logs processor. A printer service exception is tracked and ends the pass
 * quietly; any other exception propagates out of Execute.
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
    public class InsightGathererMain : GathererMain
    {
        public InsightGathererMain(IConfig cfg, IErrorTracker errorTracker, IPrinterServiceClient printerServiceClient)
            : base(cfg, printerServiceClient, new MSTraceClient(cfg), null, new MetricsQueue(cfg), new ZipFactory(),
                errorTracker, new AssemblyUtil())
        {
            XmlConfigurator.Configure();
            // Assigned on the GathererMain type, so this logger replaces one set by any earlier
            // constructed main.
            GathererMain.log = LogManager.GetLogger(typeof (InsightGathererMain));
        }

        protected override void Execute()
        {
            try
            {
                SessionService.UpdateSession();
                
                var printerService = ConnectToPrinterService(-1);

                log.Info("Fetching printers");
                List<GathererPrinter> gathererPrinters = printerService.GetPrinters();
                log.Info(string.Format("Found {0} printers", gathererPrinters.Count));
                
                var printerHistoryProcessor = new InsightHistoryProcessor(config, printerService, reportingApiService, errorTracker, assemblyUtil, zipFactory);
                var printerLogsProcessor = new InsightLogsProcessor(config, printerService, reportingApiService, errorTracker, assemblyUtil, zipFactory);
                
                // History runs before logs, so an exception escaping history processing skips the
                // logs step.
                printerHistoryProcessor.Process(gathererPrinters);

                printerLogsProcessor.Process(gathererPrinters);
            }
            catch (GathererPrinterServiceException resetException)
            {
                errorTracker.Track(resetException);
            }
            finally
            {
                log.Info($"{nameof(InsightGathererMain)}.execute finished");
            }
        }
    }
}
