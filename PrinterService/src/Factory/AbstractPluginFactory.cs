/*
 * Lets a plugin supply its own driver and printer list while reusing the default PrinterManager
 * and PrinterPoller, which receive this factory and the configuration.
 */
using PrinterService.Config;
using PrinterService.Facade;
using PrinterService.Manager;

namespace PrinterService.Factory
{
    public abstract class AbstractPluginFactory : IPluginFactory
    {
        public abstract IPrinterDriver CreateDriver(IPrinterServiceConfig config);
        public abstract IPrinterList CreatePrinterList(int daysToStoreCachedPrinter);

        public virtual IPluginPrinterManager CreateDriverManager(IPrinterServiceConfig config)
        {
            return new PrinterManager(this, config);
        }

        public virtual IPrinterPoller CreatePrinterPoller(IPrinterServiceConfig config, IPrinterList list)
        {
            // Converts config units to milliseconds, e.g. PollingInterval 5 minutes gives 300000
            // and WaitIntervalInSec 10 gives 10000.
            return new PrinterPoller(null, list, (config.PollingInterval * 60 * 1000), (config.WaitIntervalInSec * 1000));
        }
    }
}
