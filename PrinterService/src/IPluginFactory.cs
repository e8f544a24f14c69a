/*
 * Creates a plugin's manager, poller, driver and printer list from the service config, handing the
 * poller the list it works on.
 */
namespace PrinterService
{
    public interface IPluginFactory
    {
        IPluginPrinterManager CreateDriverManager(Config.IPrinterServiceConfig config);
        IPrinterPoller CreatePrinterPoller(Config.IPrinterServiceConfig config, IPrinterList list);
        IPrinterDriver CreateDriver(Config.IPrinterServiceConfig config);

        IPrinterList CreatePrinterList(int daysToStoreCachedPrinter);
    }
}
