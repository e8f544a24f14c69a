/*
 * Builds and owns the printer service server together with the transport configuration it
 * publishes. It uses either a dynamic configuration or a static one taken from the persisted user
 * settings. The constructor does all the setup and Start starts the server. Stop releases the
 * transport configuration before stopping the server.
 */
using System.Configuration;
using System.IO;
using AlveRia.Config;
using AlveRia.Transports;
using AlveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using PrinterService;
using PrinterService.Config;
using PrinterService.Protobuf;
using PrinterServiceServer;

namespace PrinterServiceServerConsole
{
    internal class ConfiguredServer
    {
        private readonly Server<ZeromqTransport<MessageType, EventType, IPrinterServiceApi>> _server;
        private readonly TransportConfig _transportConfig;

        private static readonly Logger Logger = LogManager.GetLogger("ConfiguredServer");

        /// <summary>
        /// Path of the transport settings JSON: the user's local folder for the product name from
        /// app settings (default "PrinterService"), plus that name and ".json". The client side of
        /// Program checks this same path.
        /// </summary>
        public static string TransportConfigFileLocation()
        {
            string? productName = ConfigurationManager.AppSettings["ProductName"] ?? "PrinterService";
            var localPath = Util.GetUserLocalPath(productName);
            return Path.Combine(localPath, productName + ".json");
        }

        public ConfiguredServer(bool dynamic)
        {
            IPrinterServiceConfig config;
            var productName = ConfigurationManager.AppSettings["ProductName"] ?? "PrinterService";
            var persistentSettings = new PrinterServiceUserConfig(productName);

            if (dynamic)
            {
                var dynamicConfig = new DynamicPrinterServiceConfig(persistentSettings, productName);
                this._transportConfig = dynamicConfig.TransportConfigFile;
                config = dynamicConfig;
            }
            else
            {
                Logger.Error("Using printer service server started in a static/legacy mode.");
                this._transportConfig = this.CreateStaticTransportConfig(persistentSettings.ZmqTransport);
                config = persistentSettings;
            }

            this._server = new Server<ZeromqTransport<MessageType, EventType, IPrinterServiceApi>>(config, new ZMQTransportFactory());
        }

        /// <summary>
        /// Returns null when the file already exists, which leaves nothing for Stop to release.
        /// Otherwise it serializes the ZMQ settings to indented JSON and hands the text, with the
        /// target path, to TransportConfig.
        /// </summary>
        TransportConfig CreateStaticTransportConfig(ZmqTransportConfig config)
        {
            var transportConfigPath = TransportConfigFileLocation();

            if (File.Exists(transportConfigPath))
            {
                Logger.Error("static transport Config file already exists at: {0}", transportConfigPath);
                return null;
            }

            var jsonToken = JObject.Parse(JsonConvert.SerializeObject(config, Formatting.Indented));
            return new TransportConfig(transportConfigPath, jsonToken.ToString());
        }

        public void Start()
        {
            this._server.Start();
        }

        public void Stop()
        {
            // Null-conditional because the static path can leave _transportConfig null.
            this._transportConfig?.StopSharing();
            this._server.Stop();
        }
    }
}
