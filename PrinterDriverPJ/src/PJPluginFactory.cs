/*
 * Creates the PJ printer manager, driver, printer list and poller for the printer service, and
 * links the poller to the list it builds.
 */
using PrinterService.Config;
using PrinterService.Facade;
using PrinterService.Factory;
using PrinterService;

namespace PrinterDriverPJ
{
  public class PJPluginFactory : AbstractPluginFactory
  {

    private PrinterListPJ _pjPrinterList;

    public override IPluginPrinterManager CreateDriverManager(IPrinterServiceConfig config)
    {
      return new PrinterManagerPJ(this, config);
    }

    public override IPrinterDriver CreateDriver(IPrinterServiceConfig config)
    {
      return new PrinterDriverPJ();
    }

    public override IPrinterList CreatePrinterList(int daysToStoreCachedPrinter)
    {
      _pjPrinterList = new PrinterListPJ(new Clock(), daysToStoreCachedPrinter);

      return _pjPrinterList;
    }

    public override IPrinterPoller CreatePrinterPoller(IPrinterServiceConfig config, IPrinterList list)
    {

      // The poller needs the PJ list; if none was created yet, one is made here, and the list
      // passed in is not used.
      if (_pjPrinterList == null)
      {
        CreatePrinterList(config.DaysToStoreCachedPrinter);
      }

      // Quick refresh is configured in seconds and the polling interval in minutes, and both
      // become milliseconds; for example 5 s gives 5000 and 2 min gives 120000.
      PrinterPollerPJ pollerPj = new PrinterPollerPJ(_pjPrinterList,
                                                            config.QuickRefreshIntervalInSec * 1000,
                                                            config.PollingInterval * 60 * 1000);

      // The list keeps a reference to its poller, set after the poller is built.
      _pjPrinterList.PrinterPoller = pollerPj;

      return pollerPj;
    }
  }
}
