/*
 * Builds the ORIGIN driver, its cached printer list and its poller for the printer service.
 * CreateDriver reads the driver configuration, creates an API service over a GraphQL client for
 * the configured endpoint, and keeps that service in a field. CreatePrinterPoller passes the same
 * instance to the poller, so CreateDriver must run first or the poller receives null.
 */
using System.Threading;
using PrinterDriverORIGIN.Models;
using PrinterDriverORIGIN.Services;
using PrinterService;
using PrinterService.Config;
using PrinterService.Factory;

namespace PrinterDriverORIGIN
{
    public class ORIGINPluginFactory : AbstractPluginFactory
    {
        private readonly OriginLogger logger = new OriginLogger(NLog.LogManager.GetCurrentClassLogger());
        private OriginAPIService originAPIService;

        /// <summary>
        /// Create the driver
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override IPrinterDriver CreateDriver(IPrinterServiceConfig config)
        {
            logger.Info($"Create origin driver");
            // The configuration is read on every call, so a second CreateDriver replaces the
            // stored service that later pollers receive.
            var driverConfiguration = OriginConfigurationService.GetDriverConfig();
            this.originAPIService = new OriginAPIService(new GraphqlQueryService(
                driverConfiguration.EnvironmentUrl
            ));

            return new PrinterDriverORIGIN(originAPIService);
        }

        /// <summary>
        /// Creates a mandatory printer list to store discovered printers. Allows user to configuration number
        /// of days that printer is cached.
        /// </summary>
        /// <param name="daysToStoreCachedPrinter"></param>
        /// <returns></returns>
        public override IPrinterList CreatePrinterList(int daysToStoreCachedPrinter)
        {
            // The list is tied to the driver's name constant.
            return new PrinterList(new PrinterService.Facade.Clock(), PrinterDriverORIGIN.DRIVER_NAME, daysToStoreCachedPrinter);
        }

        public override IPrinterPoller CreatePrinterPoller(IPrinterServiceConfig config, IPrinterList list)
        {
            return new PrinterPollerORIGIN(list, new PrinterService.PSUtil.Timer(60000), new PrinterService.PSUtil.Timer(120000), null,
                originAPIService);
        }
    }
}
