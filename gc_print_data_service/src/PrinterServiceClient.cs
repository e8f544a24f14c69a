using PrinterService.Config;
using PrinterServiceAPI;

namespace Gatherer
{
    /// <summary>
    /// Each connection starts a printer service of its own in this process (PrinterServiceAPI's
    /// LocalProtobufClient) with the drivers its configuration lists; disposing it stops that service.
    /// </summary>
    public class PrinterServiceClient : IPrinterServiceClient
    {
        private readonly IPrinterServiceConfig _config;

        public PrinterServiceClient(IPrinterServiceConfig config)
        {
            _config = config;
        }

        public IPrinterServiceConnection Connect()
        {
            var client = new LocalProtobufClient(_config);
            client.Connect();
            return new PrinterServiceConnection(client);
        }
    }
}
