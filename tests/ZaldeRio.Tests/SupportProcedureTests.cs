/*
 * Drives the support routes of a running ZaldeRio service through the shared host, mostly with a
 * 10 mm cube lifted 5 mm so its bottom face overhangs the platform. Each test posts a tray
 * description with request data and checks the JSON status, the anchor coordinates or the size of
 * a written STL file. STL sizes are checked as 84 + 50 × triangles, the binary layout that
 * Trays.Box also writes.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace ZaldeRio.Tests
{
    /// <summary>
    /// Shares the one ZaldeRioHost with every other class in the same collection.
    /// </summary>
    [Collection("ZaldeRio")]
    public class SupportProcedureTests
    {
        private readonly ZaldeRioHost host;
        private readonly string cube;
        private readonly object floating;

        public SupportProcedureTests(ZaldeRioHost host)
        {
            this.host = host;
            // xUnit constructs a new instance for each test, so every test rewrites the same box
            // file, which is named by its dimensions.
            cube = Trays.Box(host.Home, 10, 10, 10);
            // A translation z of 5 puts the cube's bottom face 5 mm above the platform, which is
            // the overhang the anchor and support tests expect.
            floating = Trays.Tray(0.1, 0, Trays.Item("a", cube, 20, 20, 5));
        }

        [Fact]
        public void GetAnchorPoints_GridsTheOverhangAboveThePlatformOnly()
        {
            var above = host.Json(HttpMethod.Post, "api/support/GetAnchorPoints?operationId=a1",
                new { Description = floating, ReqData = new { spatialSpacing = 5, criticalAng = 60 } });
            var resting = host.Json(HttpMethod.Post, "api/support/GetAnchorPoints?operationId=a2",
                new { Description = Trays.Tray(0.1, 0, Trays.Item("a", cube, 20, 20, 0)), ReqData = new { spatialSpacing = 5 } });

            Assert.Equal(0, (int)above["Status"]);
            // The 10 mm bottom face from x 20 to 30, split at 5 mm spacing, gives two cells per
            // side with centres at 20 + 2.5 and 20 + 7.5. Each centre appears twice, once per y
            // row.
            Assert.Equal(new[] { 22.5, 22.5, 27.5, 27.5 }, above["PointsPerItem"]["a"].Select(p => (double)p["x"]));
            Assert.All(above["PointsPerItem"]["a"], p => Assert.Equal(5.0, (double)p["z"]));
            // A cube resting at z = 0 has no overhang above the platform, so its list is present
            // but empty.
            Assert.Empty(resting["PointsPerItem"]["a"]);
        }

        [Fact]
        public void SupportStruct_BuildsColumnsAndLeavesTooHighAnchorsUnsupported()
        {
            var output = Path.Combine(host.Home, "supports");
            var result = host.Json(HttpMethod.Post, "api/support/supportStruct?operationId=s1", new
            {
                Description = floating,
                ReqData = new
                {
                    outputPath = output,
                    supportMaxSelfHeightMM = 6,
                    pointsPerItem = new { a = new[] { new { x = 22, y = 22, z = 5 }, new { x = 24, y = 24, z = 7 } } }
                }
            });

            Assert.Equal(0, (int)result["Status"]);
            Assert.Equal(Path.Combine(output, "a_support.stl"), (string)result["STLpathPerItem"]["a"]);
            // 12 triangles, the same size as one Box with n = 1, for the single supported anchor.
            Assert.Equal(84 + 50 * 12, new FileInfo(Path.Combine(output, "a_support.stl")).Length);
            Assert.Equal(7.0, (double)result["UnsupportedAnchorsPerItem"]["a"].Single()["z"]);
        }

        [Fact]
        public void AutoRotation_TurnsATallBoxOnItsSideForLeastHeight()
        {
            var tall = Trays.Box(host.Home, 10, 10, 30);
            var result = host.Json(HttpMethod.Put, "api/support/AutoRotation?operationId=r1",
                new { Description = Trays.Tray(0.1, 0, Trays.Item("t", tall, 20, 20, 0)), ReqData = new { rotCriteria = 0 } });

            Assert.Equal(0, (int)result["IsTrayValid"]);
            var matrix = result["TrayItems"].Single()["Matrix"];
            // Row 2 makes the new z the old y, so the height comes from the 10 mm side instead of
            // the 30 mm one. Its zero translation leaves the box on the platform.
            Assert.Equal(new[] { 0f, 1f, 0f, 0f }, matrix[2].Values<float>());
        }

        [Fact]
        public void Foundations_WriteRaftBrimAndSkirt_AndRefuseZeroThickness()
        {
            var output = Path.Combine(host.Home, "foundations");
            foreach (var kind in new[] { "raft", "brim", "skirt" })
            {
                var made = host.Json(HttpMethod.Post, $"api/support/{kind}?operationId=f1",
                    new { TrayDescription = floating, RequestData = new { thickness = 1, margin = 2, outputPath = output } });
                // These routes report their code as lowercase status and read TrayDescription and
                // RequestData instead of Description and ReqData.
                Assert.Equal(0, (int)made["status"]);
                Assert.True(File.Exists((string)made["geometryPathPerItem"]["a"]));
            }

            var refused = host.Json(HttpMethod.Post, "api/support/raft?operationId=f2",
                new { TrayDescription = floating, RequestData = new { thickness = 0, margin = 2, outputPath = output } });
            // The same request with zero thickness must be refused with status 1.
            Assert.Equal(1, (int)refused["status"]);
        }

        [Fact]
        public void DentalAutoFlow_FeedsTheAnchorsIntoTheSupports()
        {
            var result = host.Json(HttpMethod.Post, "api/support/auto/c1", new
            {
                Description = floating,
                ReqData = new
                {
                    RequestsList = new[] { 1, 2 },
                    AnchorReqData = new { spatialSpacing = 5 },
                    SupportReqData = new { outputPath = Path.Combine(host.Home, "combo") }
                }
            });

            // Four points, the same 2 by 2 grid as the anchor test, with the default angle.
            Assert.Equal(4, result["AnchorPointsResult"]["PointsPerItem"]["a"].Count());
            Assert.Equal(0, (int)result["SupportGenerationResult"]["Status"]);
            // 48 triangles, four times the single-column file, which matches one column for each
            // anchor found by the first step.
            Assert.Equal(84 + 50 * 48, new FileInfo((string)result["SupportGenerationResult"]["STLpathPerItem"]["a"]).Length);
        }
    }
}
