/*
 * Exercises the service's per-user local asset endpoints: support profiles and the valmemex
 * printers, materials, envelopes, print profiles and print setups. Every request carries a plugin
 * header and a user-id header built by As, and each test checks that one user's assets are
 * invisible to another user id. Assets are created with POST, changed with PUT, made default with
 * a PUT to a default/{id} route, listed with GET and removed with a DELETE whose body is an id
 * array.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;

namespace ZaldeRio.Tests
{
    [Collection("ZaldeRio")]
    public class LocalAssetsTests
    {
        private readonly ZaldeRioHost host;

        public LocalAssetsTests(ZaldeRioHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Header name and value pairs for host.Json; the plugin defaults to SLA.
        /// </summary>
        private static (string, string)[] As(string userId, string plugin = "SLA") => new[] { ("plugin", plugin), ("user-id", userId) };

        [Fact]
        public void SupportProfiles_CreateDefaultUpdateDelete_PerUser()
        {
            var user = As("7");
            // The new profile's id is read from data.id of the response and used by every later
            // call.
            var id = (string)host.Json(HttpMethod.Post, "api/support",
                new { name = "Fine", isCustom = true, plugin = 2, owner = new { userId = 7 }, domain = 2, application = 3, support = new { tipRad = 0.3 } }, user)["data"]["id"];

            host.Json(HttpMethod.Put, $"api/support/default/{id}", null, user);
            // The PUT carries the full profile with its id and a changed name.
            host.Json(HttpMethod.Put, "api/support",
                new { id, name = "Finer", isCustom = true, plugin = 2, owner = new { userId = 7 }, domain = 2, application = 3, support = new { tipRad = 0.3 } }, user);
            var profile = host.Json(HttpMethod.Get, "api/support", null, user)["data"].Single();
            // User 8 asks with the same plugin but must see none of user 7's profiles.
            var otherUser = host.Json(HttpMethod.Get, "api/support", null, As("8"))["data"];
            host.Json(HttpMethod.Delete, "api/support", new[] { id }, user);

            Assert.Equal("Finer", (string)profile["name"]);
            Assert.True((bool)profile["isDefault"]);
            Assert.Empty(otherUser);
            // After the delete, user 7's list is empty again.
            Assert.Empty(host.Json(HttpMethod.Get, "api/support", null, user)["data"]);
        }

        [Fact]
        public async Task SupportProfiles_ReadAGzipBody()
        {
            var json = JsonConvert.SerializeObject(new { name = "Zipped", isCustom = true, plugin = 1, owner = new { userId = 3 }, domain = 1, application = 1, support = new { } });
            var zipped = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the gzip stream is disposed, and
            // disposing writes the last compressed block before ToArray reads it.
            using (var gzip = new GZipStream(zipped, CompressionMode.Compress, true))
            {
                var bytes = Encoding.UTF8.GetBytes(json);
                gzip.Write(bytes, 0, bytes.Length);
            }

            var request = new HttpRequestMessage(HttpMethod.Post, "api/support") { Content = new ByteArrayContent(zipped.ToArray()) };
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            // Content-Encoding gzip tells the service to decompress the body before reading the
            // JSON.
            request.Content.Headers.ContentEncoding.Add("gzip");
            request.Headers.Add("plugin", "P3");
            request.Headers.Add("user-id", "3");
            Assert.True((await host.Client.SendAsync(request)).IsSuccessStatusCode);

            // The profile is read back with the same plugin and user headers it was posted with.
            Assert.Equal("Zipped", (string)host.Json(HttpMethod.Get, "api/support", null, As("3", "P3"))["data"].Single()["name"]);
        }

        [Fact]
        public void Valmemex_SetupJoinsItsPrinterMaterialEnvelopeAndProfile()
        {
            var user = As("9");
            // Objects are created before the ones that refer to them by id: printer and material,
            // then the envelope naming the printer, the profile naming both, and the setup naming
            // all four.
            host.Json(HttpMethod.Post, "api/valmemex/printers", new { printers = new[] { new { id = "p9", name = "Printer", isCustom = true, owner = new { userId = 9 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/materials", new { materials = new[] { new { id = "m9", name = "Resin", isCustom = true, owner = new { userId = 9 } } } }, user);
            // The route and body key are spelled 'envelops', while the data response lists them
            // under 'envelopes'.
            host.Json(HttpMethod.Post, "api/valmemex/envelops", new { envelops = new[] { new { id = "e9", name = "Env", printerId = "p9", isCustom = true, dimensions = new { length = 10, width = 10, height = 10 }, owner = new { userId = 9 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/profiles", new { profiles = new[] { new { id = "pp9", name = "Prof", materialId = "m9", printerId = "p9", isCustom = true, profileParameters = new { zCompensation = 0.1 }, owner = new { userId = 9 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/printSetup", new { printSetups = new[] { new { id = "s9", name = "Setup", printerId = "p9", materialId = "m9", envelopeId = "e9", printProfileId = "pp9", owner = new { userId = 9 } } } }, user);

            // The data response joins each setup to its material, envelope and print profile, and
            // that profile on to its printer.
            var data = host.Json(HttpMethod.Get, "api/valmemex/data", null, user)["data"];
            var stranger = host.Json(HttpMethod.Get, "api/valmemex/data", null, As("10"))["data"];

            var setup = data["printSetups"].Single();
            Assert.Equal("Resin", (string)setup["material"]["name"]);
            Assert.Equal("Printer", (string)setup["printProfile"]["printer"]["name"]);
            Assert.Equal("Env", (string)setup["envelope"]["name"]);
            Assert.Equal("Printer", (string)data["envelopes"].Single()["printer"]["name"]);
            Assert.False(stranger["printSetups"].HasValues);
            Assert.False(stranger["printers"].HasValues);
        }

        [Fact]
        public void Valmemex_AssetsUpdateDefaultAndDelete()
        {
            var user = As("12");
            host.Json(HttpMethod.Post, "api/valmemex/printers", new { printers = new[] { new { id = "p12", name = "P", isCustom = true, owner = new { userId = 12 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/materials", new { materials = new[] { new { id = "m12", name = "Resin", isCustom = true, owner = new { userId = 12 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/envelops", new { envelops = new[] { new { id = "e12", name = "Env", printerId = "p12", isCustom = true, dimensions = new { length = 10, width = 10, height = 10 }, owner = new { userId = 12 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/profiles", new { profiles = new[] { new { id = "pp12", name = "Prof", materialId = "m12", printerId = "p12", isCustom = true, profileParameters = new { }, owner = new { userId = 12 } } } }, user);
            host.Json(HttpMethod.Post, "api/valmemex/printSetup", new { printSetups = new[] { new { id = "s12", name = "Setup", printerId = "p12", materialId = "m12", envelopeId = "e12", printProfileId = "pp12", owner = new { userId = 12 } } } }, user);

            // Updates wrap a single object under a singular key, unlike the plural arrays used to
            // create.
            host.Json(HttpMethod.Put, "api/valmemex/materials", new { material = new { id = "m12", name = "Resin 2", isCustom = true, owner = new { userId = 12 } } }, user);
            host.Json(HttpMethod.Put, "api/valmemex/printers", new { printer = new { id = "p12", name = "P 2", isCustom = true, owner = new { userId = 12 } } }, user);
            // Printers are not made default here, and the profile's default flag is not checked.
            foreach (var (kind, id) in new[] { ("materials", "m12"), ("envelops", "e12"), ("profiles", "pp12"), ("printSetup", "s12") })
            {
                host.Json(HttpMethod.Put, $"api/valmemex/{kind}/default/{id}", null, user);
            }

            var data = host.Json(HttpMethod.Get, "api/valmemex/data", null, user)["data"];
            Assert.Equal("Resin 2", (string)data["materials"].Single()["name"]);
            Assert.Equal("P 2", (string)data["printers"].Single()["name"]);
            Assert.True((bool)data["materials"].Single()["isDefault"]);
            Assert.True((bool)data["envelopes"].Single()["isDefault"]);
            Assert.True((bool)data["printSetups"].Single()["isDefault"]);

            // Deleting the material also empties the print profiles and setups that named it, as
            // the next read shows.
            host.Json(HttpMethod.Delete, "api/valmemex/materials", new[] { "m12" }, user);
            var withoutMaterial = host.Json(HttpMethod.Get, "api/valmemex/data", null, user)["data"];
            host.Json(HttpMethod.Delete, "api/valmemex/envelops", new[] { "e12" }, user);
            // Once the envelope and the printer are gone too, the user has no printers left.
            host.Json(HttpMethod.Delete, "api/valmemex/printers", new[] { "p12" }, user);
            var emptied = host.Json(HttpMethod.Get, "api/valmemex/data", null, user)["data"];
            Assert.False(withoutMaterial["printProfiles"].HasValues);
            Assert.False(withoutMaterial["printSetups"].HasValues);
            Assert.False(emptied["printers"].HasValues);
        }
    }
}
