/*
 * Keeps at most one offline printer per IP address and passes online printers to the base manager
 * unchanged.
 */
using System.Linq;
using PrinterService;
using PrinterService.Config;
using PrinterService.Manager;
using PrinterService.PSUtil;

namespace PrinterDriverSLA
{
    public class SLAPrinterManager : PrinterManager
    {
        public SLAPrinterManager(IPluginFactory factory, IPrinterServiceConfig config)
            : base(factory, config)
        {
        }

        /// <summary>
        /// An offline printer is compared with the most recently seen offline entry at the same IP.
        /// If that entry was seen online later, the new printer is rejected; otherwise it replaces
        /// that entry. Example: a stored entry seen at 500 beats a new one seen at 400, and on a
        /// tie the new printer wins.
        /// </summary>
        public override bool AddPrinter(IPrinterRemote printer, bool online)
        {
            if (online)
            {
                return base.AddPrinter(printer, true);
            }

            var printerAtSameAddress = PrinterList.GetOfflinePrinters().OrderByDescending(x => x.LastSeenOnline).FirstOrDefault(x => x.IpAddress == printer.IpAddress);

            if (printerAtSameAddress == null)
            {
                return base.AddPrinter(printer, false);
            }

            if (printerAtSameAddress.LastSeenOnline > printer.LastSeenOnline)
            {
                return false;
            }

            PrinterList.RemoveOfflinePrinter(printerAtSameAddress.UniqueId, out _);
            return base.AddPrinter(printer, false);
        }
    }
}
