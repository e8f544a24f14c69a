/*
 * Supplies the SLA driver's parts to the service: the printer manager, the driver, a printer list
 * keyed by the vendor name, and a poller. The factory keeps the list it last created, and the
 * poller is built on that list. If no list exists yet, one is made with the config's cache
 * retention days.
 */
using System.Security.Cryptography.X509Certificates;
using PrinterDriverSLA.API;
using PrinterService;
using PrinterService.Config;
using PrinterService.Exceptions;
using PrinterService.Facade;
using PrinterService.Factory;
using PrinterService.Manager;
using PrinterService.PSUtil;

namespace PrinterDriverSLA
{
    public class SLAPluginFactory : AbstractPluginFactory
    {
        PrinterList _slaPrinterList;

        public override IPluginPrinterManager CreateDriverManager(IPrinterServiceConfig config)
        {
            return new SLAPrinterManager(this, config);
        }

        public override IPrinterDriver CreateDriver(IPrinterServiceConfig config)
        {
            return new PrinterDriverSLA();
        }

        public override IPrinterList CreatePrinterList(int daysToStoreCachedPrinter)
        {
            _slaPrinterList = new PrinterList(new Clock(), SLADriverSettings.Vendor, daysToStoreCachedPrinter);
            return _slaPrinterList;
        }

        public override IPrinterPoller CreatePrinterPoller(IPrinterServiceConfig config, IPrinterList list)
        {
            // The fast timer refreshes printer state every minute, and the slow timer refreshes
            // job queues and history every two minutes.
            const double FAST_CACHE_INTERVAL_MS = 60 * 1000d;
            const double SLOW_CACHE_INTERVAL_MS = 120 * 1000d;

            if (_slaPrinterList == null)
            {
                CreatePrinterList(config.DaysToStoreCachedPrinter);
            }

            return new SLAPrinterPoller(_slaPrinterList, new Timer(FAST_CACHE_INTERVAL_MS), new Timer(SLOW_CACHE_INTERVAL_MS));
        }
    }
}
