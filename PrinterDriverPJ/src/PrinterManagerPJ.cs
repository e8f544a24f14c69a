using System.Linq;
using PrinterService;
using PrinterService.Config;
using PrinterService.Manager;

namespace PrinterDriverPJ
{
    public class PrinterManagerPJ : PrinterManager
  {
    public PrinterManagerPJ(IPluginFactory factory, IPrinterServiceConfig config)
      : base (factory, config)
    {
    }

    /// <summary>
    /// Check if a printer, whose information was retrieved from the embedded component, is actually still up
    /// </summary>
    public override bool AddPrinter(IPrinterRemote printer, bool online)
    {
      if (online)
      {
        // Add online printer normally
        return base.AddPrinter(printer, online);
      }
      else
      {
        // Check if there's an offline printer with the same IP but later last seen time
        IPrinterRemote offlinePrinter = PrinterList.GetOfflinePrinters().OrderByDescending(x => x.LastSeenOnline).FirstOrDefault(x => x.IpAddress == printer.IpAddress);
        if (offlinePrinter == null)
        {
          // No offline printer with same IP - add current one
          return base.AddPrinter(printer, online);
        }
        else if(offlinePrinter.LastSeenOnline > printer.LastSeenOnline)
        {
          // Offline printer found - but with later last seen online - don't add the embedded 
          return false;
        }
        else
        {
          // Offline printer found - with earlier last seen online - remove old and add new
          IPrinterRemote removedPrinter;
          // The stale record is removed first so that the base add does not see two records for
          // one IP.
          PrinterList.RemoveOfflinePrinter(offlinePrinter.UniqueId, out removedPrinter);
          return base.AddPrinter(printer, online);
        }
      }
    }
  }
}
