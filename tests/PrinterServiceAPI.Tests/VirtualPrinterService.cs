using System;
using System.IO;
using Newtonsoft.Json;
using PrinterService;
using PrinterService.Config;
using PrinterService.Protobuf;
using PrinterServiceAPI;

namespace PrinterServiceAPI.Tests
{
    /// <summary>
    /// The in-process printer service with the built-in virtual driver, one printer file and its
    /// own printer data file, all in a temporary folder.
    /// </summary>
    public sealed class VirtualPrinterService : IDisposable
    {
        public const string PrinterId = "vp-1";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ps-api-" + Guid.NewGuid().ToString("N"));
        public RawClient Client { get; private set; }

        public string PrinterUrl => new Uri(Path.Combine(Folder, "printer.json")).AbsoluteUri;

        public VirtualPrinterService(string driverLoadList = "[\"PrinterService\"]")
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "printer.json"), JsonConvert.SerializeObject(new
            {
                UniqueId = PrinterId, IpAddress = "127.0.0.1", Name = "Virtual One", Vendor = "Brisavia", Model = "V1", FirmwareVersion = "1.0", LastSeenOnline = DateTime.UtcNow
            }));
            File.WriteAllText(Path.Combine(Folder, "config.json"), JsonConvert.SerializeObject(new
            {
                DriverLoadList = driverLoadList,
                DriversDirectory = Path.GetDirectoryName(typeof(PluginManager).Assembly.Location),
                PrinterDataPath = Path.Combine(Folder, "printers.json"),
                IsolateSlowPluginTimeout = 5000
            }));
            Start();
        }

        public void Start()
        {
            Client = new RawClient(new JsonPrinterServiceConfig(Path.Combine(Folder, "config.json"), "PrinterService"));
            Client.Connect();
        }

        public void Dispose()
        {
            Client.Teardown();
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Adds requests the typed client does not wrap.
        /// </summary>
        public class RawClient : LocalProtobufClient
        {
            public RawClient(IPrinterServiceConfig config) : base(config)
            {
            }

            public MessageBody Raw(MessageType type, object message) =>
                RequestAndResponse(new MessageBody { MessageType = type, Message = message });
        }
    }
}
