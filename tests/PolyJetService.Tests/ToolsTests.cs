/*
 * Checks the Tools, Cad2Print and Connectivity routes and the WebSocket progress feed against the
 * shared service; ReleaseResourcesTests starts a service of its own because its test stops it.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PolyJetService.Tests
{
    [Collection("PolyJetService")]
    public class ToolsTests
    {
        private readonly PolyJetServiceFixture service;

        public ToolsTests(PolyJetServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void ListsTheCalibrationStatuses()
        {
            var statuses = JToken.Parse(service.Get("Tools/GetPrinterCalibrationEnums/").Item2)["TavorCalibrationStatus"];
            Assert.Equal("Success", (string)statuses.Single(s => (int)s["Id"] == 0)["Name"]);
        }

        [Fact]
        public void CalibrationSucceedsOnlyWithReadableScans()
        {
            var scan = service.File("grid.png");
            // A blank 4×4 bitmap is saved as the scan; the first request passes the same file as
            // the pattern too.
            using (var image = new Bitmap(4, 4)) { image.Save(scan); }
            object Request(string pattern) => new { GridImagePath = scan, PatternImagePath = pattern, OutputDir = service.File("calibration"), ScannerModel = "scanner", NumberOfSupportChannel = 1, MaterialChannels = new[] { "RigidWhite" } };
            // An existing scan must give status 0, which the enum test above names Success; a
            // missing file must give 1.
            Assert.Equal(0, (int)service.Call("Tools/CalibrateTavorPrinter/", Request(scan), "POST"));
            Assert.Equal(1, (int)service.Call("Tools/CalibrateTavorPrinter/", Request(service.File("missing.png")), "POST"));
        }

        [Fact]
        public void StoresTheCalibrationPatternInTheConfiguredFolder()
        {
            var pattern = service.File("pattern.png");
            File.WriteAllText(pattern, "pattern");
            Assert.True((bool)service.Call("Tools/StoreTavorCalibrationPattern/", new { PatternImagePath = pattern, calibrationStatus = 0 }, "POST"));
            // Single needs exactly one file in the calibration folder; its name must be
            // "pattern_", fourteen digits, then "_success_0.png".
            Assert.Matches(@"^pattern_\d{14}_success_0\.png$", Path.GetFileName(Directory.GetFiles(service.CalibrationFolder).Single()));
        }

        [Fact]
        public void Cad2PrintGivesThePrinterOptionsInCamelCase()
        {
            // The body is an array of printer model names; the answer's keys are camelCase.
            var options = service.Call("Cad2Print/GetC2PApplicationParamsOptions", new[] { "PJ_Studio" });
            var printer = options["printerOptionsByPrinterModel"]["PJ_Studio"];
            Assert.Equal(new[] { "RigidWhite", "RigidBlack", "FlexClear" }, printer["availableModelMaterials"].Select(m => (string)m["name"]));
            Assert.Equal(2, printer["dependencies"]["printModesMap"].Count());
        }

        [Fact]
        public void ProgressOfAnExclusiveOperationReachesAWebSocketClient()
        {
            using (var socket = new ClientWebSocket())
            {
                // Connected before the call so the progress report is sent while a client is
                // listening.
                socket.ConnectAsync(new System.Uri("ws://127.0.0.1:" + service.WsPort + "/PolyJetService"), CancellationToken.None).Wait();
                service.Call("Tray/Validate/progress1", service.Tray(service.Box("progressed", 5, 5, 5)));
                var buffer = new byte[4096];
                // Only the first message is read, into 4096 bytes; a longer message would arrive
                // in parts.
                var received = socket.ReceiveAsync(new System.ArraySegment<byte>(buffer), CancellationToken.None);
                Assert.True(received.Wait(10000));
                // Decodes only the Count bytes actually received.
                var report = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, received.Result.Count));
                Assert.Equal("progress1", (string)report["OperationId"]);
                Assert.Equal("Validate", (string)report["OperationName"]);
            }
        }
    }

    /// <summary>
    /// Not in the collection, so it gets its own fixture, and stopping that service leaves the
    /// shared one running.
    /// </summary>
    public class ReleaseResourcesTests
    {
        [Fact]
        public void AskingToReleaseResourcesStopsTheService()
        {
            using (var service = new PolyJetServiceFixture())
            {
                Assert.True((bool)service.Call("Connectivity/AskApiToReleaseResources", ""));
                // Once the service has released its resources, a request must fail with an
                // exception rather than answer.
                Assert.ThrowsAny<System.Exception>(() => service.Get("Connectivity/GetIsReady/"));
            }
        }
    }
}
