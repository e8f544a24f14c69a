/*
 * Runs the data service only when "-console" is among the arguments. It builds the configuration
 * from defaults overridden by app settings, makes sure an installation id exists, then starts
 * interval gathering and blocks the main thread for good.
 */
using System;
using System.Configuration;
using System.Threading;
using GathererRefactor.Configuration;
using log4net;
using log4net.Config;

namespace Gatherer
{
    /// <summary>
    /// The ZalneVik Print Data Service: gc_print_data_service.exe -console [arguments], as the
    /// launcher starts it. It gathers on its schedule until the process is ended.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            XmlConfigurator.Configure();
            var log = LogManager.GetLogger(typeof(Program));
            // The flag may sit anywhere in args; the other arguments are only logged.
            if (Array.IndexOf(args, "-console") < 0)
            {
                Console.Error.WriteLine("usage: gc_print_data_service.exe -console");
                return 1;
            }

            var config = new ZalneVikConfig();
            config.ReportingApi.Url = ConfigurationManager.AppSettings["ReportingApiUrl"] ?? config.ReportingApi.Url;
            // A missing or non-numeric PrinterServiceStartupTime leaves the configuration's own
            // value.
            if (int.TryParse(ConfigurationManager.AppSettings["PrinterServiceStartupTime"], out var startupTime))
            {
                config.PrinterServiceStartupTime = startupTime;
            }
            config.EnsureInstallationIdCreatedOrThrow();
            log.Info($"Data service started with: {string.Join(" ", args)}");

            new ZalneVikGathererApi(config, ConfigurationManager.AppSettings["ProductName"] ?? "PrinterService").StartGathererProcessInAnInterval();
            // Main never gets past this sleep, so the process runs until it is ended.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
