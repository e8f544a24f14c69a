/*
 * Supplies the virtual driver and a printer list tied to its driver name. The config argument is
 * not read, so the driver starts with no stored printers.
 */
using PrinterService.Config;
using PrinterService.Factory;
using PrinterService.Facade;

namespace PrinterService.VirtualPrinter
{
    public class VirtualPrinterPluginFactory : AbstractPluginFactory
    {
        public override IPrinterDriver CreateDriver(IPrinterServiceConfig config)
        {
            return new VirtualPrinterDriver();
        }

        public override IPrinterList CreatePrinterList(int daysToStoreCachedPrinter)
        {
            return new PrinterList(new Clock(), VirtualPrinterDriver.DRIVER_NAME, daysToStoreCachedPrinter);
        }
    }
}
