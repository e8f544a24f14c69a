/*
 * Serves a fixed set of virtual printers and builds new ones from local JSON files. StartDiscovery
 * raises PrinterDiscovered for each stored printer on a thread-pool task. The URL methods raise
 * the event for a printer read from a file URL. CreateFromCachedData rebuilds a printer without
 * raising the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterService.VirtualPrinter
{
	public class VirtualPrinterDriver : IPrinterDriver
	{
		public const string DRIVER_NAME = "virtual";

		public VirtualPrinterDriver() : this(Enumerable.Empty<VirtualPrinter>())
		{
		}

		private readonly List<VirtualPrinter> _discoverablePrinters = new List<VirtualPrinter>();

		public VirtualPrinterDriver(IEnumerable<VirtualPrinter> printers)
		{
			// Null entries are dropped.
			_discoverablePrinters.AddRange(printers.Where(printer => printer != null));
		}

		public string Name => DRIVER_NAME;

		public event PrinterDiscoveredHandler PrinterDiscovered;
		public event PrinterOfflineHandler PrinterOffline;

		public bool StartDiscovery()
		{
			Task.Run(() =>
			{
				// The subscriber check runs for each printer, so if the handler is removed partway
				// through, the remaining printers are not reported. The method returns true before
				// any event has fired.
				foreach (var printer in _discoverablePrinters.Where(printer => PrinterDiscovered != null))
				{
					PrinterDiscovered?.Invoke(printer, this);
				}
			});

			return true;
		}

		public bool IsDiscoveryDisabled()
		{
			return false;
		}

		public void StopDiscovery()
		{
		}

		public bool IsDiscoveryRunning()
		{
			// Reports discovery as running even after StopDiscovery, which does nothing.
			return true;
		}

		public Task<IPrinterRemote> DiscoverPrinterByUrl(Uri url, CancellationToken cancellationToken)
		{
			// Task.Run unwraps the inner task, so callers receive the printer itself. The token
			// only cancels the task if it has not yet started.
			return Task.Run(() =>
			{
				// A URL that is not a file URL yields a null printer rather than an error.
				if (!url.IsFile)
				{
					return Task.FromResult<IPrinterRemote>(null);
				}

				// AbsolutePath keeps percent escapes, which the VirtualPrinter file constructor
				// decodes before reading the file.
				var printer = new VirtualPrinter(url.AbsolutePath);
				PrinterDiscovered?.Invoke(printer, this);
				return Task.FromResult<IPrinterRemote>(printer);
			}, cancellationToken);
		}

		public Task<IPrinterRemote> DiscoverNeutralPrinterByUrl(Uri url, CancellationToken cancellationToken)
		{
			return Task.Run(() =>
			{
				if (!url.IsFile)
				{
					return Task.FromResult<IPrinterRemote>(null);
				}

				var printer = new VirtualPrinter(url.AbsolutePath);
				PrinterDiscovered?.Invoke(printer, this);
				return Task.FromResult<IPrinterRemote>(printer);
			}, cancellationToken);
		}

		public IPrinterRemote CreateFromCachedData(PrinterData printerData)
		{
			return new VirtualPrinter(printerData);
		}

		public Task<bool> UpdateAuth(string token, CancellationToken cancellationToken)
		{
			return Task.FromResult(false);
		}
	}
}
