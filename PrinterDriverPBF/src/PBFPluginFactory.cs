/*
 * Plugin factory for PBF printers, where each override creates one component: the driver, the
 * cached printer list, or the poller that is wired to the list it is given.
 */
using PrinterService;
using PrinterService.Config;
using PrinterService.Exceptions;
using PrinterService.Facade;
using PrinterService.Factory;
using PrinterService.PSUtil;

namespace PrinterDriverPBF
{
    public class PBFPluginFactory : AbstractPluginFactory
    {
        public override IPrinterDriver CreateDriver(IPrinterServiceConfig config)
        {
            return new PrinterDriverPBF();
        }

        public override IPrinterList CreatePrinterList(int daysToStoreCachedPrinter)
        {
            return new PrinterList(new Clock(), "PBF", daysToStoreCachedPrinter);
        }

        public override IPrinterPoller CreatePrinterPoller(IPrinterServiceConfig config, IPrinterList list)
        {
            // The refresh interval is configured in seconds and scaled to milliseconds for the
            // timer, so 5 becomes 5000.
            return new PrinterPollerPBF(list, new Timer(config.QuickRefreshIntervalInSec * 1000), null); 
        }
    }

}
