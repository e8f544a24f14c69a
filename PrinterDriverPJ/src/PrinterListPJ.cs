/*
 * Keeps the PJ printer list and removes duplicates by IP address, keeping the entry seen online
 * most recently. When a poller is attached, GetPrinters refreshes every printer before it reads
 * the list. When offline printers are excluded, GetPrinters still adds offline ones whose status
 * carries a JmToEmbConnectionError warning, and RemoveOfflinePrinter refuses to drop such
 * printers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrinterService;
using PrinterService.Facade;
using PrinterDriverPJ.Interfaces;

namespace PrinterDriverPJ
{
    public class PrinterListPJ : PrinterList
    {
        /// <summary>
        /// Set from outside; while it is null, GetPrinters returns the list without refreshing it.
        /// </summary>
        public PrinterPollerPJ PrinterPoller;

        public PrinterListPJ(IClock clock, int daysToStoreCachedPrinter)
	        : base(clock, "PJ", daysToStoreCachedPrinter)
        { // ctor
        } // ctor
        
        public PrinterListPJ(IClock clock, int secToStoreCachedPrinter, int expireCheckPeriodSec)
	        : base(clock, "PJ", secToStoreCachedPrinter, expireCheckPeriodSec)
        { // ctor
        } // ctor

		/// <summary>
		/// For example, two entries that share an IP address, one last seen online an hour later
		/// than the other, collapse into that later one.
		/// </summary>
		public override List<IPrinterRemote> GetPrintersList(bool includeOffline)
		{
			// If there are duplicate IP address then only one should be returned - 
			// the printer the job manager reports to be up
			return base.GetPrinters(includeOffline)
				.GroupBy(x => x.IpAddress)
				.Select(x => x.OrderByDescending(y => y.LastSeenOnline).First())
				.ToList();
		}

        public override List<IPrinterRemote> GetPrinters(bool includeOffline)
        {
	        if (PrinterPoller != null && PrinterPoller != null)
	        {
		        // Refresh online printers before returning list of printers
		        var onlinePrinters = GetPrintersList(true);
		        // Starts a refresh of every printer, offline ones included; the pings run
		        // asynchronously, so the list read next may not yet reflect them.
		        PrinterPoller.RefreshPrinters(onlinePrinters);
	        }

	        // Get the (now refreshed) printers from list
	        var printerList = GetPrintersList(includeOffline);

	        if (!includeOffline)
	        {
		        var onlinePrinterIds = printerList.Any() ? printerList.Select(x => x.UniqueId).ToList() : new List<string>();
		        // Ids of printers already in the list are passed on so that a printer is not
		        // returned twice.
		        var offlinePrinters = GetOfflinePrintersWithEmConnectionWarning(onlinePrinterIds);

		        printerList.AddRange(offlinePrinters);
	        }

	        return printerList;
        }

        private List<IPrinterRemote> GetOfflinePrintersWithEmConnectionWarning(List<string> onlinePrinterIds)
        {
	        var offlinePrionters = new List<IPrinterRemote>();

	        var offlinePrinters = base.GetOfflinePrinters();
	        if (offlinePrinters == null || offlinePrinters.Count == 0)
	        {
		        return offlinePrionters;
	        }

	        var offlinePrinterList = offlinePrinters.GroupBy(x => x.IpAddress)
		        .Select(x => x.OrderByDescending(y => y.LastSeenOnline).First())
		        .ToList();

	        foreach (var printer in offlinePrinterList)
	        {
		        // An offline printer is added only when it carries the connection warning.
		        if (!onlinePrinterIds.Contains(printer.UniqueId) && PrinterHasJmToEmbConnectionWarning(printer))
		        {
			        offlinePrionters.Add(printer);
		        }
	        }


	        return offlinePrionters;
        }

        public override bool RemoveOfflinePrinter(string key, out IPrinterRemote remote)
        {
	        remote = default;
			var printer =  GetPrinter(key, out var result);
			// Removal is refused when the printer is unknown, when GetPrinter's out flag is true,
			// or when the printer's offline status carries the connection warning.
			if (printer == null || result || PrinterHasJmToEmbConnectionWarning(printer))
			{
				return false;
			}
			return base.RemoveOfflinePrinter(key, out remote);
        }

        private bool PrinterHasJmToEmbConnectionWarning(IPrinterRemote printer)
        {
	        var printerStatus = base.GetOfflinePrinterStatus(printer.UniqueId);
	        if (printerStatus?.Warnings == null)
	        {
		        return false;
	        }

	        foreach (var warning in printerStatus.Warnings)
	        {
		        // Uses a case-sensitive substring match on each warning message.
		        if (warning.Message.Contains("JmToEmbConnectionError"))
		        {
			        return true;
		        }
	        }

	        return false;
        }
    }
}
