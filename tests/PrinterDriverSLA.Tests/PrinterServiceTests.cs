using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AlveRiaClient;
using NeoPrinter;
using Newtonsoft.Json.Linq;
using PrinterService.Protobuf;
using PrinterServiceServerConsole.Tests;
using Xunit;
using static Tests.Shared.TestPorts;

namespace PrinterDriverSLA.Tests
{
    /// <summary>
    /// Starts PrinterServiceServerConsole.exe, with only PrinterDriverSLA in its driver list and a
    /// home folder of its own, next to a Neo printer stand-in on a free port.
    /// </summary>
    public sealed class PrinterServiceTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "sla-home-" + Guid.NewGuid().ToString("N"));
        private readonly int _neoPort = FreePort();
        private readonly NeoPrinterServer _neo;
        private readonly Process _process;
        private readonly PrinterServiceClient _client;

        public PrinterServiceTests()
        {
            // 3600 layers of 1000 ms keep the first queued job building for the length of a test.
            _neo = NeoStandIn.Start(_neoPort, 1000, 3600);
            var userData = Path.Combine(_home, ".config", "Brisavia, Inc", "PrinterService");
            Directory.CreateDirectory(userData);
            // Limits the service to PrinterDriverSLA; DriverLoadList holds the list as a string.
            File.WriteAllText(Path.Combine(userData, "config.json"), "{ \"DriverLoadList\": \"['PrinterDriverSLA']\" }");

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterServiceServerConsole.exe");
            // Shell execution is off because environment variables can only be set on the started
            // process that way.
            var startInfo = new ProcessStartInfo("mono", $"\"{exe}\" -dynamic sla") { UseShellExecute = false, WorkingDirectory = _home };
            // HOME and the XDG folders point into the temp home, so the service reads the config
            // written above and writes its ports file there rather than in the user's folders.
            startInfo.EnvironmentVariables["HOME"] = _home;
            startInfo.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(_home, ".config");
            startInfo.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(_home, ".local", "share");
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            _process = Process.Start(startInfo);

            var portsFile = Path.Combine(_home, ".local", "share", "Brisavia", "PrinterService", "PrinterService.json");
            var deadline = DateTime.UtcNow.AddSeconds(60);
            // Polls every 100 ms until the ports file appears, 60 seconds pass, or the process
            // exits. In the last two cases the file is missing, reading it below throws, and the
            // constructor fails.
            while (!File.Exists(portsFile) && DateTime.UtcNow < deadline && !_process.HasExited)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(500);
            var ports = JObject.Parse(File.ReadAllText(portsFile));
            // The request and event ports come from the JSON file; the host is always 127.0.0.1.
            _client = new PrinterServiceClient(new ZmqTransportConfig("tcp", "127.0.0.1", (int)ports["Port"], (int)ports["EventPort"], null, null, 0, null));
            _client.Connect();
        }

        public void Dispose()
        {
            // Teardown runs in reverse order of setup: the client is closed before the process is
            // killed, and the home folder is deleted last, once the process has exited.
            _client.Terminate();
            _process.Kill();
            _process.WaitForExit();
            _neo.Dispose();
            Directory.Delete(_home, true);
        }

        private Printer AddNeo()
        {
            // The driver takes the Neo by address including its port.
            var added = _client.Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = "127.0.0.1:" + _neoPort });
            Assert.True(added.MessageType == MessageType.ADD_PRINTER_RESP, (added.Message as ErrorResponse)?.error_message);
            return ((AddPrinterResponse)added.Message).printer;
        }

        [Fact]
        public void AddsTheNeoByItsAddressAndListsItWithStatusCurrentJobAndBuildLimits()
        {
            AddNeo();
            var listed = ((GetPrintersResponse)_client.Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest()).Message).printers.Single();

            Assert.Equal("NEO-0042", listed.id);
            Assert.Equal("Neo Lab", listed.name);
            Assert.Equal("Brisavia 800", listed.printer_info.model);
            Assert.Equal("VALMEMEX", listed.printer_info.vendor);
            Assert.True(listed.connected);
            Assert.Equal("Printing", listed.printer_status.generic_state);
            Assert.Equal("Building", listed.printer_status.state);
            // The first queued job, 101, is the current job.
            Assert.Equal("101", listed.printer_status.current_print_job.job_id);
            Assert.Equal(@"C:\Jobs\bracket.neo", listed.printer_status.current_print_job.filename);
            // Build limits come through as properties keyed Build_Limit_x, Build_Limit_y and
            // Build_Limit_z.
            var limits = listed.properties.property_map.ToDictionary(p => p.key, p => p.value);
            Assert.Equal(new[] { "800", "750", "600" }, new[] { limits["Build_Limit_x"], limits["Build_Limit_y"], limits["Build_Limit_z"] });
            Assert.Contains(listed.capabilities, c => c.name == "file_uploading" && c.enabled);
        }

        [Fact]
        public void AnIdleNeoThatHasBuiltNoJobShowsNoCurrentJob()
        {
            var port = FreePort();
            using (NeoStandIn.Start(port, 1000, 3600, 0))
            {
                var added = (AddPrinterResponse)_client.Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = "127.0.0.1:" + port }).Message;
                var status = ((PrinterStatusResponse)_client.Request(MessageType.PRINTER_STATUS_REQ, new PrinterStatusRequest { printer_id = added.printer.id }).Message).printer_status;

                Assert.Equal("Idle", status.generic_state);
                Assert.Null(status.current_print_job);
            }
        }

        [Fact]
        public void AuthenticatesAndAnswersTheOperationsTheNeoApiLacksWithAnError()
        {
            var id = AddNeo().id;

            var authenticated = _client.Request(MessageType.AUTHENTICATE_PRINTER_REQ, new AuthenticatePrinterRequest { printer_id = id });
            Assert.Equal(MessageType.AUTHENTICATE_PRINTER_RESP, authenticated.MessageType);
            Assert.True(((AuthenticatePrinterResponse)authenticated.Message).result);

            var upload = _client.Request(MessageType.UPLOAD_FILE_REQ, new UploadFileRequest { printer_id = id, filename = Path.Combine(_home, "part.neo") });
            Assert.Equal(MessageType.ERROR, upload.MessageType);
            var delete = _client.Request(MessageType.DELETE_QUEUED_JOB_REQ, new DeleteQueuedJobRequest { printer_id = id, job_id = "102" });
            Assert.Equal(MessageType.ERROR, delete.MessageType);
        }

        [Fact]
        public void AnAddressWithNoPrinterIsNotAdded()
        {
            // Nothing listens on a fresh free port, so adding fails; include_offline shows that no
            // offline entry was kept either.
            var added = _client.Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = "127.0.0.1:" + FreePort() });

            Assert.Equal(MessageType.ERROR, added.MessageType);
            var all = (GetPrintersResponse)_client.Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest { include_offline = true }).Message;
            Assert.Empty(all.printers);
        }
    }
}
