/*
 * Checks the origin and valmemex tray routes through the shared host: validation reasons,
 * automatic placement, slice counts, packing to STL or scene JSON, and cancelling a running slice.
 * Trays hold 10 mm cubes on a 100 × 60 × 50 mm platform with a 1 mm margin and 2 mm separation.
 * Most expected numbers follow from that geometry.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZaldeRio.Tests
{
    /// <summary>
    /// Runs in the same collection and on the same host as the support tests.
    /// </summary>
    [Collection("ZaldeRio")]
    public class TrayProcedureTests
    {
        private readonly ZaldeRioHost host;
        private readonly string cube;

        public TrayProcedureTests(ZaldeRioHost host)
        {
            this.host = host;
            cube = Trays.Box(host.Home, 10, 10, 10);
        }

        [Fact]
        public void Validate_MapsEachInvalidBodyToItsReason()
        {
            var valid = host.Json(HttpMethod.Put, "api/origin/tray/validate?operationId=v1",
                Trays.Tray(0.1, 0, Trays.Item("a", cube, 5, 5, 0), Trays.Item("b", cube, 30, 5, 0)));
            var invalid = host.Json(HttpMethod.Put, "api/origin/tray/validate?operationId=v2",
                Trays.Tray(0.1, 0, Trays.Item("low", cube, 5, 5, -2), Trays.Item("tall", cube, 30, 5, 45), Trays.Item("out", cube, 95, 5, 0)));

            Assert.Equal(0, (int)valid["Status"]);
            // Two 1000 mm³ cubes; the last argument compares to one decimal place.
            Assert.Equal(2000f, (float)valid["PartVolume"], 1);
            Assert.Equal(1, (int)invalid["Status"]);
            Assert.Equal(new JObject { ["low"] = 1, ["tall"] = 3, ["out"] = 2 }, invalid["InvalidBodies"]);
        }

        [Fact]
        public void AutoPlacement_LinesItemsUpFromTheMarginOnThePlatform()
        {
            var result = host.Json(HttpMethod.Post, "api/origin/tray/AutoPlacement?operationId=p1",
                Trays.Tray(0.1, 0, Trays.Item("a", cube, 5, 5, 3), Trays.Item("b", cube, 8, 8, 3)));

            Assert.Equal(0, (int)result["IsTrayValid"]);
            var matrices = result["TrayItems"].Select(i => i["Matrix"]).ToList();
            // The first item starts at the 1 mm margin. The second follows its 10 mm width and the
            // 2 mm separation: 1 + 10 + 2 = 13.
            Assert.Equal(new[] { 1f, 13f }, matrices.Select(m => (float)m[0][3]));
            // Every item is dropped onto the platform.
            Assert.All(matrices, m => Assert.Equal(0f, (float)m[2][3]));
        }

        [Fact]
        public void Slice_CountsLayersPlusExtraBaseLayers_AndStopsOnABadScene()
        {
            var sliced = host.Json(HttpMethod.Post, "api/origin/tray/Slice?operationId=s1",
                new { Description = Trays.Tray(0.1, 5, Trays.Item("a", cube, 5, 5, 0)), ReqData = new { MergedBaseLayers = 1 } });
            var refused = host.Json(HttpMethod.Post, "api/origin/tray/Slice?operationId=s2",
                new { Description = Trays.Tray(0.1, 0, Trays.Item("a", cube, 5, 5, -1)), ReqData = new { } });

            Assert.Equal(0, (int)sliced["Status"]);
            // 10 mm over 0.1 mm layers gives 100, plus the 5 extra base layers, giving 105.
            Assert.Equal(105, (int)sliced["NumOfSlices"]);
            Assert.Equal(1, (int)refused["Status"]);
            // A cube 1 mm under the platform is refused, and no layers are counted.
            Assert.Equal(0, (int)refused["NumOfSlices"]);
        }

        [Fact]
        public void PackTray_WritesAllItemsToOneStl()
        {
            var path = Path.Combine(host.Home, "packed.stl");

            // The target path goes in the query string, and the answer is a bare JSON boolean.
            var written = host.Json(HttpMethod.Put, $"api/origin/tray/PackTray?operationId=k1&pathToSave={path}",
                Trays.Tray(0.1, 0, Trays.Item("a", cube, 5, 5, 0), Trays.Item("b", cube, 30, 5, 0)));

            Assert.True((bool)written);
            // Two 12-triangle cubes in one binary STL: 84 bytes of header and count, plus 50 per
            // triangle.
            Assert.Equal(84 + 50 * 24, new FileInfo(path).Length);
        }

        [Fact]
        public void PackTrayAsOriginScene_WritesTheItemsAndTheirPlaces()
        {
            var path = Path.Combine(host.Home, "scene.json");

            var written = host.Json(HttpMethod.Put, $"api/origin/tray/PackTrayAsOriginScene?operationId=k2&pathToSave={path}",
                Trays.Tray(0.1, 0, Trays.Item("a", cube, 5, 5, 0)));

            Assert.True((bool)written);
            var item = JObject.Parse(File.ReadAllText(path))["items"].Single();
            Assert.Equal("a", (string)item["id"]);
            // After its translation the cube spans 5 to 15 in x and y and 0 to 10 in z.
            Assert.Equal(new[] { 15.0, 15.0, 10.0 }, item["max"].Values<double>());
        }

        [Fact]
        public void Valmemex_ValidatesPlacesSlicesAndPacks()
        {
            var tray = Trays.Tray(0.1, 5, Trays.Item("a", cube, 5, 5, 2), Trays.Item("b", cube, 8, 8, 2));
            // The same two cubes, set apart so they do not overlap, for the slicing call.
            var separate = Trays.Tray(0.1, 5, Trays.Item("a", cube, 5, 5, 2), Trays.Item("b", cube, 30, 5, 2));
            var stl = Path.Combine(host.Home, "valmemex.stl");
            var scene = Path.Combine(host.Home, "valmemex.json");

            var validation = host.Json(HttpMethod.Put, "api/valmemex/tray/validate?operationId=w1", tray);
            var placement = host.Json(HttpMethod.Post, "api/valmemex/tray/AutoPlacement?operationId=w2", tray);
            var slicing = host.Json(HttpMethod.Post, "api/valmemex/tray/Slice?operationId=w3", new { Description = separate, ReqData = new { } });
            var packed = host.Json(HttpMethod.Put, $"api/valmemex/tray/PackTray?operationId=w4&pathToSave={stl}", tray);
            var sceneWritten = host.Json(HttpMethod.Put, $"api/valmemex/tray/PackTrayAsOriginScene?operationId=w5&pathToSave={scene}", tray);

            // The overlapping, lifted tray fails validation here. Placement still returns x
            // positions 1 and 13, and both packing routes still write their files.
            Assert.Equal(1, (int)validation["Status"]);
            Assert.Equal(new[] { 1f, 13f }, placement["TrayItems"].Select(i => (float)i["Matrix"][0][3]));
            // 100 is the 10 mm cube height over 0.1 mm layers; neither the five extra base layers
            // nor the 2 mm lift add to it here.
            Assert.Equal(100, (int)slicing["NumOfSlices"]);
            Assert.True((bool)packed && File.Exists(stl));
            Assert.True((bool)sceneWritten && File.Exists(scene));
        }

        [Fact]
        public async Task CancelOperation_StopsARunningValmemexSlice()
        {
            // n = 60 gives 43,200 triangles, and 0.0002 mm layers give 50,000 slices over 10 mm,
            // so the slice is still running while the loop polls.
            var fine = Trays.Box(host.Home, 10, 10, 10, 60);
            // Task.Run keeps this blocking request off the test's own flow, so cancel requests can
            // be sent meanwhile.
            var slicing = Task.Run(() => host.Json(HttpMethod.Post, "api/valmemex/tray/Slice?operationId=long",
                new { Description = Trays.Tray(0.0002, 0, Trays.Item("a", fine, 5, 5, 0)), ReqData = new { } }));
            var canceled = false;
            // Up to 50 polls 200 ms apart, about 10 s; the loop stops at the first true answer.
            for (int i = 0; i < 50 && !canceled; i++)
            {
                await Task.Delay(200);
                canceled = (bool)host.Json(HttpMethod.Get, "Connectivity/valmemex/CancelOperation/long");
            }

            // An id with no operation behind it must answer false.
            var unknown = host.Json(HttpMethod.Get, "Connectivity/valmemex/CancelOperation/nothing");

            Assert.True(canceled);
            Assert.False((bool)unknown);
            // After the cancel the slice must end within 10 s instead of running its full length.
            Assert.Same(slicing, await Task.WhenAny(slicing, Task.Delay(10000)));
            // The cancelled slice reports no layers.
            Assert.Equal(0, (int)(await slicing)["NumOfSlices"]);
        }
    }
}
