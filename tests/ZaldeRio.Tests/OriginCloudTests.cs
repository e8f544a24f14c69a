/*
 * Tests the service's origin endpoints for users, organizations, trays, printer parameters,
 * materials with their layer CSVs, cure units and profiles, collections, models and print jobs.
 * The constructor signs in through the host and keeps the token as an o-token header, which Data,
 * Cloud and the direct host calls send, so results belong to the signed-in user, whose firebase id
 * fb1 names that user's folders in the host's bucket. Data unwraps a response's data member; the
 * cure endpoints answer under Data and are read through host.Json instead. Model tests check the
 * stored file, then query the cloud's GraphQL endpoint through Cloud.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZaldeRio.Tests
{
    [Collection("ZaldeRio")]
    public class OriginCloudTests
    {
        private readonly ZaldeRioHost host;
        private readonly (string, string) token;

        public OriginCloudTests(ZaldeRioHost host)
        {
            this.host = host;
            // Runs for each test, so each test signs in afresh.
            token = ("o-token", host.SignIn());
        }

        private JToken Data(HttpMethod method, string url, object body = null) => host.Json(method, url, body, token)["data"];

        /// <summary>
        /// Writes a two-row layer CSV into the host's home folder and returns its path: layer 0
        /// with exposure 3.5 and speed 2, and layer 4 with exposure 1.25 and no speed.
        /// </summary>
        private string LayersCsv(string name)
        {
            var path = Path.Combine(host.Home, name);
            File.WriteAllText(path, "layerIndex,exposureDuration,speed\n0,3.5,2\n4,1.25,\n");
            return path;
        }

        [Fact]
        public void WithoutAToken_TheAnswerIs401()
        {
            // Sent without the o-token header, each of these GETs must be refused with 401.
            foreach (var url in new[] { "api/origin/user", "api/origin/tray", "api/origin/cure-units", "api/origin/organizations?id=o1" })
            {
                Assert.Equal(HttpStatusCode.Unauthorized, host.Send(HttpMethod.Get, url).StatusCode);
            }
        }

        [Fact]
        public void User_Organization_Trays_AndPrinterParams()
        {
            var me = Data(HttpMethod.Get, "api/origin/user");
            var organization = Data(HttpMethod.Get, "api/origin/organizations?id=o1");
            var trays = Data(HttpMethod.Get, "api/origin/tray");
            // Only light_intensity is sent, yet the read below still finds format png, so the
            // update keeps keys it was not given.
            Data(HttpMethod.Put, "api/origin/printerParams", new { id = "pr1", config = new { light_intensity = 7 } });
            var printer = Data(HttpMethod.Get, "api/origin/printerParams?id=pr1");

            Assert.Equal("fb1", (string)me["firebaseId"]);
            Assert.Equal(new[] { "pr1" }, me["printerIds"].Values<string>());
            Assert.Equal(new[] { "Ann", "Bob" }, organization["users"].Select(u => (string)u["name"]));
            Assert.Equal(124, (int)trays.Single()["width"]);
            Assert.Equal(7, (int)printer["config"]["light_intensity"]);
            Assert.Equal("png", (string)printer["config"]["format"]);
            // A local-cloud login with the right email and a wrong password must not succeed.
            Assert.False(host.Send(HttpMethod.Post, "api/origin/user/loginToLocalCloud", new { email = ZaldeRioHost.Email, password = "wrong" }, token).IsSuccessStatusCode);
        }

        [Fact]
        public void Materials_CreateWithLayerCsv_ThenDownloadClearAndDelete()
        {
            var created = Data(HttpMethod.Post, "api/origin/materials",
                new { name = "Resin X", collectionId = "c0", zResolutionDefault = 100, filePath = LayersCsv("create.csv") });
            var id = (string)created["id"];
            var download = Path.Combine(host.Home, "download.csv");
            Data(HttpMethod.Post, "api/origin/materials/download/csv", new { materialId = id, filePath = download });
            var cleared = Data(HttpMethod.Put, "api/origin/materials/clear/csv", new { id });
            var afterClear = Data(HttpMethod.Post, "api/origin/materials/get", new { materialIds = new[] { id } }).Single();

            Assert.True((bool)created["hasLayerOverrides"]);
            Assert.Equal(new[] { 0, 4 }, created["specs"]["override"]["layerOverrides"].Select(l => (int)l["layerIndex"]));
            // The download must reproduce the CSV text exactly, newlines included.
            Assert.Equal("layerIndex,exposureDuration,speed\n0,3.5,2\n4,1.25,\n", File.ReadAllText(download));
            Assert.Equal(id, (string)cleared["id"]);
            // The null check accepts an override with no layerOverrides member as well as an empty
            // one.
            Assert.False(afterClear["specs"]["override"]["layerOverrides"]?.HasValues ?? false);
            // Deletion is a GET that answers true, after which get returns no material for that
            // id.
            Assert.True((bool)Data(HttpMethod.Get, $"api/origin/materials/delete?id={id}"));
            Assert.Empty(Data(HttpMethod.Post, "api/origin/materials/get", new { materialIds = new[] { id } }));
        }

        [Fact]
        public void Materials_DownloadCsvOfAMaterialWithoutLayers_FailsAndWritesNoFile()
        {
            var download = Path.Combine(host.Home, "none.csv");

            // For the id no-layers the request fails and no file is created.
            Assert.False(host.Send(HttpMethod.Post, "api/origin/materials/download/csv", new { materialId = "no-layers", filePath = download }, token).IsSuccessStatusCode);
            Assert.False(File.Exists(download));
        }

        [Fact]
        public void Materials_Csv2Json_ReadsAndRemovesTheUploadedFile()
        {
            var layers = Data(HttpMethod.Post, "api/origin/materials/csv2json", new { filePath = LayersCsv("user.csv") });

            Assert.Equal(new[] { 3.5, 1.25 }, layers.Select(l => (double)l["exposureDuration"]));
            Assert.Equal(new[] { 0, 4 }, layers.Select(l => (int)l["layerIndex"]));
            // The CSV is converted in the order of its rows, and no copy is left under the user's
            // spec_overrides folder in the bucket.
            Assert.False(File.Exists(Path.Combine(host.Bucket, "users", "fb1", "spec_overrides", "user.csv")));
        }

        [Fact]
        public void Materials_UploadCsvUpdateCopyShareCheckAndDefault()
        {
            var uploaded = Data(HttpMethod.Post, "api/origin/materials/upload/csv", new { id = "mat1", ownerId = "u1", filePath = LayersCsv("mat1.csv"), materialIds = new[] { "mat1" } });
            // @override is C#'s escape for the keyword, so the JSON member is named override; its
            // burn_in_layers value shows up in the material's specs below.
            Data(HttpMethod.Put, "api/origin/materials", new { id = "mat1", name = "Base 2", collectionId = "c0", @override = new { burn_in_layers = 2 }, note = "thicker", recordHistory = true });
            var copy = Data(HttpMethod.Post, "api/origin/materials/copy", new { id = "mat1", newMaterialName = "Base copy" });
            // Sharing with u2 makes Bob appear in the share list.
            Data(HttpMethod.Post, "api/origin/materials/share", new { id = "mat1", userIds = new[] { "u2" } });
            var shares = Data(HttpMethod.Get, "api/origin/materials/share?id=mat1");
            Data(HttpMethod.Put, "api/origin/materials/default/mat1");
            var materials = Data(HttpMethod.Post, "api/origin/materials/get", new { materialIds = new[] { "mat1", (string)copy["id"] } });

            Assert.True((bool)uploaded["hasLayerOverrides"]);
            Assert.Equal(new[] { "Bob" }, shares["users"].Select(u => (string)u["name"]));
            // The uniqueness check ignores case, and excludeMaterialId leaves the copy itself out
            // of the comparison.
            Assert.False((bool)Data(HttpMethod.Get, "api/origin/materials/check?name=base copy")["isMaterialNameUnique"]);
            Assert.True((bool)Data(HttpMethod.Get, $"api/origin/materials/check?name=base copy&excludeMaterialId={copy["id"]}")["isMaterialNameUnique"]);
            // Materials come back in the order their ids were asked for, and only mat1 is default
            // after the default call.
            Assert.Equal(new[] { "Base 2", "Base copy" }, materials.Select(m => (string)m["name"]));
            Assert.Equal(new[] { true, false }, materials.Select(m => (bool)m["isDefault"]));
            Assert.Equal(2, (int)materials.First()["specs"]["override"]["burn_in_layers"]);
        }

        [Fact]
        public void CureUnitsAndProfiles_AreKeptWithinTheOrganizationLimit()
        {
            // The cure endpoints wrap their result in Data with a capital D.
            var unit = host.Json(HttpMethod.Post, "api/origin/cure-units", new { name = "UV box", published = true }, token)["Data"];
            var unitId = (string)unit["id"];
            // The organization allows one cure unit here, so a second create must fail.
            var second = host.Send(HttpMethod.Post, "api/origin/cure-units", new { name = "Second", published = true }, token);
            var profileId = (string)host.Json(HttpMethod.Post, "api/origin/cure-profiles",
                new { cureUnitId = unitId, materialId = "mat1", overrides = new { postCureShrinkageCompensationX = 1.01 } }, token)["Data"]["id"];
            host.Json(HttpMethod.Put, "api/origin/cure-profiles", new { id = profileId, overrides = new { postCureShrinkageCompensationX = 1.02 } }, token);
            host.Json(HttpMethod.Put, "api/origin/cure-units", new { id = unitId, name = "UV 2" }, token);
            host.Json(HttpMethod.Put, $"api/origin/cure-units/setAsDefault?id={unitId}", null, token);
            var units = host.Json(HttpMethod.Get, "api/origin/cure-units", null, token)["Data"];
            var profile = host.Json(HttpMethod.Get, $"api/origin/cure-profiles?id={profileId}", null, token)["Data"];
            // Profiles and units are also fetched by posting an id array; a unit fetched this way
            // lists its profiles.
            var profiles = host.Json(HttpMethod.Post, "api/origin/cure-profiles/get", new[] { profileId }, token)["Data"];
            var byId = host.Json(HttpMethod.Post, "api/origin/cure-units/get", new[] { unitId }, token)["Data"];
            // The profile is deleted before its unit, and the unit list is empty afterwards.
            host.Json(HttpMethod.Delete, $"api/origin/cure-profiles?id={profileId}", null, token);
            host.Json(HttpMethod.Delete, $"api/origin/cure-units?id={unitId}", null, token);

            Assert.False(second.IsSuccessStatusCode);
            Assert.Equal("UV 2", (string)units.Single()["name"]);
            Assert.True((bool)units.Single()["isDefault"]);
            Assert.Equal(1.02, (double)profile["overrides"]["postCureShrinkageCompensationX"]);
            // Only the first four characters are compared, so 'Base 2', the name
            // Materials_UploadCsvUpdateCopyShareCheckAndDefault gives mat1, passes as well.
            Assert.Equal("Base", ((string)profile["material"]["name"]).Substring(0, 4));
            Assert.Equal(profileId, (string)profiles.Single()["id"]);
            Assert.Equal(profileId, (string)byId.Single()["profiles"].Single()["id"]);
            Assert.Empty(host.Json(HttpMethod.Get, "api/origin/cure-units", null, token)["Data"]);
        }

        [Fact]
        public void Collections_CreateMoveGetAndDelete()
        {
            var collection = Data(HttpMethod.Post, "api/origin/collections", new { name = "Resins", type = 2 });
            var id = (string)collection["id"];
            // mat1 is moved with oldCollectionId left empty; the answer lists the new collection's
            // ids.
            var moved = Data(HttpMethod.Put, $"api/origin/collections/MoveToCollection?id=mat1&oldCollectionId=&newCollectionId={id}&contents=materials");
            var listed = Data(HttpMethod.Post, "api/origin/collections/get", new { type = 2, materialCollectionIds = new[] { id } });
            // Delete answers true rather than an object, so its whole response is read through
            // host.Json.
            var deleted = host.Json(HttpMethod.Post, "api/origin/collections/delete", new { id, type = 2 }, token);

            Assert.Equal(new[] { "mat1" }, moved["moveEntity"]["newCollection"]["ids"].Values<string>());
            Assert.Equal(new[] { "mat1" }, listed.Single()["ids"].Values<string>());
            Assert.True((bool)deleted);
            Assert.Empty(Data(HttpMethod.Post, "api/origin/collections/get", new { type = 2, materialCollectionIds = new[] { id } }));
        }

        [Fact]
        public void Models_UploadTheSliceArchiveToTheStoreAndProcessIt()
        {
            var archive = Path.Combine(host.Home, "model.zip");
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                // The archive holds one STL of a 10 by 10 by 10 box made by Trays.Box.
                zip.CreateEntryFromFile(Trays.Box(host.Home, 10, 10, 10), "cube.stl");
            }

            var modelId = (string)Data(HttpMethod.Post, "api/origin/models", new { fileName = "cube.zip", filePath = archive, volume = 1000.5, modelCollectionIds = new string[0] });

            // The upload is stored unchanged as the file slices under models, the token user's fb1
            // folder and the new model id.
            Assert.Equal(File.ReadAllBytes(archive), File.ReadAllBytes(Path.Combine(host.Bucket, "models", "fb1", modelId, "slices")));
            // The cloud then reports the model ready with the given volume and, with no collection
            // ids sent, in a collection named ZaldeRio.
            var model = Cloud("query Models($ids: [ID!]!) { models(ids: $ids) { isReady volume collectionId } }", new { ids = new[] { modelId } })["models"].Single();
            Assert.True((bool)model["isReady"]);
            Assert.Equal(1000.5, (double)model["volume"]);
            Assert.Equal("ZaldeRio", (string)Cloud("query Q($ids: [ID!]!) { collections(ids: $ids) { name } }", new { ids = new[] { (string)model["collectionId"] } })["collections"].Single()["name"]);
        }

        [Fact]
        public void Models_UploadWithAUserHeaderOfAnotherAccount_StoresTheSlicesUnderTheTokensUser()
        {
            var archive = Path.Combine(host.Home, "model-header.zip");
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(Trays.Box(host.Home, 10, 10, 10), "cube.stl");
            }

            // The extra o-user header names another account, u2 with firebase id fb2, yet the
            // slices go under fb1 from the token and no fb2 folder appears.
            var modelId = (string)host.Json(HttpMethod.Post, "api/origin/models", new { fileName = "cube.zip", filePath = archive, volume = 10.5, modelCollectionIds = new string[0] },
                token, ("o-user", "{\"id\":\"u2\",\"firebaseId\":\"fb2\",\"name\":\"Bob\"}"))["data"];

            Assert.True(File.Exists(Path.Combine(host.Bucket, "models", "fb1", modelId, "slices")));
            Assert.False(Directory.Exists(Path.Combine(host.Bucket, "models", "fb2")));
        }

        [Fact]
        public void PrintJobs_UpdateGetEstimateAndReport()
        {
            // The answer nests its own data object holding updateJobSpec, read below through
            // updated["data"].
            var updated = Data(HttpMethod.Put, "api/origin/printjobs?printJobId=j1", new { burn_in_layers = 3, layerOverrides = new[] { new { layerIndex = 1, exposureDuration = 2 } } });
            var job = Data(HttpMethod.Get, "api/origin/printjobs?jobId=j1");
            // Asks for an estimate for four slices of mat1 with the given burn-in and step
            // exposure durations, and 19 is expected back.
            var estimate = Data(HttpMethod.Post, "api/origin/printjobs/estimate", new
            {
                script_material_id = "mat1",
                material_specs = new { burn_in_layers = 1, step_first_exposure_duration = 10, step_burn_exposure_duration = 5, step_model_exposure_duration = 2 },
                number_of_slices = 4,
                z_resolution = 100
            });
            var report = Path.Combine(host.Home, "report.csv");
            // The report path travels in the query string; the answer is true and the file gets a
            // jobName row.
            var reported = host.Json(HttpMethod.Post, $"api/origin/printjobs/report?printId=p1&filePathToSave={report}", null, token);

            Assert.True((bool)updated["data"]["updateJobSpec"]["hasLayerOverrides"]);
            Assert.Equal("Job one", (string)job["name"]);
            Assert.Equal(3, (int)job["spec"]["burn_in_layers"]);
            Assert.Equal(19f, (float)estimate["estimateJobPrintTime"]);
            Assert.True((bool)reported);
            Assert.Contains("jobName,Job one", File.ReadAllText(report));
        }

        /// <summary>
        /// Posts a GraphQL query and its variables straight to the cloud at host.CloudUrl with the
        /// signed-in token as a bearer token. It waits on the results synchronously and returns the
        /// response's data member.
        /// </summary>
        private JToken Cloud(string query, object variables)
        {
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, host.CloudUrl + "graphql")
                {
                    Content = new StringContent(JsonConvert.SerializeObject(new { query, variables }), Encoding.UTF8, "application/json")
                };
                request.Headers.Add("Authorization", "Bearer " + token.Item2);
                return JObject.Parse(client.SendAsync(request).Result.Content.ReadAsStringAsync().Result)["data"];
            }
        }
    }
}
