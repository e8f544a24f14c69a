/*
 * Hosts the service under test for the ZaldeRio collection. The constructor writes a cloud state
 * file and starts the print cloud server on a free port. It then launches ZaldeRio.exe on another
 * free port with its config and data folders redirected under a temporary home, waits until it
 * answers, and posts the connect request that points it at that cloud. Tests reach the service
 * through Send and Json, which block on one shared HttpClient. Dispose releases the client, the
 * process, the cloud server and the home folder, in that order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrintCloud;
using Xunit;
using static Tests.Shared.TestPorts;

namespace ZaldeRio.Tests
{
    /// <summary>
    /// Starts ZaldeRio.exe as its README says ("/port N") with its own home folders, and a print
    /// cloud stand-in on 127.0.0.1 with one organization, two users, a printer, a tray, a material,
    /// a job and a print; the service is connected to that cloud.
    /// </summary>
    public sealed class ZaldeRioHost : IDisposable
    {
        /// <summary>
        /// The first user's sign-in details as written into the cloud state; SignIn uses them.
        /// </summary>
        public const string Email = "ann@example.com";
        public const string Password = "secret";

        private readonly Process process;
        private readonly PrintCloudServer cloud;

        public ZaldeRioHost()
        {
            Directory.CreateDirectory(Home);
            Directory.CreateDirectory(Bucket);
            // The cloud server is given this file as its state, so it is written before the server
            // starts.
            File.WriteAllText(CloudStateFile, JsonConvert.SerializeObject(new
            {
                users = new object[]
                {
                    new { id = "u1", email = Email, password = Password, name = "Ann", firebaseId = "fb1", organizationId = "o1", isAdmin = true },
                    new { id = "u2", email = "bob@example.com", password = "other", name = "Bob", firebaseId = "fb2", organizationId = "o1" }
                },
                organizations = new[] { new { id = "o1", name = "Lab", cureUnitLimit = 1 } },
                printers = new[] { new { id = "pr1", name = "Origin One", organizationId = "o1", config = new { format = "png", light_intensity = 3 } } },
                trays = new[] { new { name = "Standard", width = 124, length = 70 } },
                materials = new[] { new { id = "mat1", name = "Base", ownerId = "u1", published = true, specs = new { @override = new { burn_in_layers = 1 } } } },
                jobs = new[] { new { id = "j1", name = "Job one", materialId = "mat1", createdAt = 1700000000000 } },
                prints = new[] { new { id = "p1", jobId = "j1", status = "done" } }
            }));
            CloudPort = FreePort();
            cloud = new PrintCloudServer(CloudPort, CloudStateFile, Bucket);
            cloud.Start();

            Port = FreePort();
            // The service is launched after the cloud is listening, because the connect request
            // below points it at that cloud.
            process = Start(Port);
            Client = new HttpClient { BaseAddress = new Uri($"http://localhost:{Port}/"), Timeout = TimeSpan.FromSeconds(60) };
            // Waits up to about 30 s; sending connect to a process that is still starting would
            // fail.
            WaitUntilReady(Client);
            Send(HttpMethod.Post, "Connectivity/connect", new
            {
                issuer = 1,
                apiUrl = CloudUrl + "graphql",
                reportUrl = CloudUrl + "report",
                useLocalCloud = false,
                downloadCsvUrl = CloudUrl + "csv",
                firebaseBucketUrl = Bucket
            }).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Property initializers run before the constructor body, so Home already holds its unique
        /// temp path when the body creates the folder.
        /// </summary>
        public string Home { get; } = Path.Combine(Path.GetTempPath(), "zaldeRio-" + Guid.NewGuid().ToString("N"));

        public string Bucket => Path.Combine(Home, "bucket");

        public string CloudStateFile => Path.Combine(Home, "cloud.json");

        public string CloudUrl => $"http://127.0.0.1:{CloudPort}/";

        /// <summary>
        /// A path below the config folder that Start exposes as XDG_CONFIG_HOME.
        /// </summary>
        public string SettingsFolder => Path.Combine(Home, "config", "Brisavia", "ZalneVikPrint", "GCPrint");

        public int CloudPort { get; }

        public int Port { get; }

        public HttpClient Client { get; }

        /// <summary>
        /// Starts another ZaldeRio.exe on the given port with the same home folders, or with those
        /// under the given home; the port switch is one argument unless given as two.
        /// </summary>
        public Process Start(int port, string home = null, bool portAsTwoArguments = false)
        {
            home = home ?? Home;
            // Quoted, "/port N" reaches the program as one argument. With portAsTwoArguments it is
            // left unquoted, so it splits into two.
            var info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZaldeRio.exe"), portAsTwoArguments ? $"/port {port}" : $"\"/port {port}\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = home
            };
            // Folder lookups that follow these XDG variables land under the chosen home, keeping
            // each host's files apart.
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, "config");
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var started = Process.Start(info);
            // Standard output is redirected, so it is drained with a no-op handler; an unread pipe
            // can fill and stall the child. Standard input is redirected so Stop can write to it.
            started.OutputDataReceived += (s, e) => { };
            started.BeginOutputReadLine();
            return started;
        }

        public static void WaitUntilReady(HttpClient client)
        {
            // 150 tries 200 ms apart, about 30 s plus request time, before the TimeoutException.
            for (int i = 0; i < 150; i++)
            {
                try
                {
                    // A refused connection surfaces from .Result as an AggregateException and is
                    // retried, as is a non-success status.
                    if (client.GetAsync("Connectivity/GetIsReady").Result.IsSuccessStatusCode)
                    {
                        return;
                    }
                }
                catch (AggregateException)
                {
                }

                Thread.Sleep(200);
            }

            throw new TimeoutException("ZaldeRio did not start.");
        }

        public HttpResponseMessage Send(HttpMethod method, string url, object body = null, params (string Name, string Value)[] headers)
        {
            // Null sends an empty body, a string is sent unchanged so tests can pass raw JSON, and
            // anything else is serialized. The body is attached for every method, GET included.
            var request = new HttpRequestMessage(method, url)
            {
                Content = new StringContent(body == null ? string.Empty : body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
            foreach (var header in headers)
            {
                request.Headers.Add(header.Name, header.Value);
            }

            // Blocks on the result, so a request longer than the client's 60 s timeout throws
            // here.
            return Client.SendAsync(request).Result;
        }

        /// <summary>
        /// Sends the request and reads the JSON answer, which must come with 200.
        /// </summary>
        public JToken Json(HttpMethod method, string url, object body = null, params (string Name, string Value)[] headers)
        {
            var response = Send(method, url, body, headers);
            var text = response.Content.ReadAsStringAsync().Result;
            // Any other status fails the test with the method, URL, code and response text.
            Assert.True(response.StatusCode == HttpStatusCode.OK, $"{method} {url}: {(int)response.StatusCode} {text}");
            // An empty response yields null. A bare true or false parses to a JValue, which tests
            // cast to bool.
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        /// <summary>
        /// A token for Ann, from the cloud's sign-in through the service.
        /// </summary>
        public string SignIn()
        {
            // This route is sent an o-token header with the value none.
            return (string)Json(HttpMethod.Post, "api/origin/user/loginToLocalCloud", new { email = Email, password = Password }, ("o-token", "none"))["data"];
        }

        public static void Stop(Process started)
        {
            if (!started.HasExited)
            {
                // Asks the process to exit by writing -1 to its standard input, and kills it only
                // if it is still running after 10 s.
                started.StandardInput.WriteLine("-1");
                if (!started.WaitForExit(10000))
                {
                    started.Kill();
                }
            }
        }

        public void Dispose()
        {
            Client.Dispose();
            Stop(process);
            cloud.Dispose();
            try
            {
                // A file still held open can make the delete fail; the IOException is ignored so
                // disposal completes.
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Binds the host to the ZaldeRio collection, so all classes marked with it share one host and
    /// xUnit runs them one after another.
    /// </summary>
    [CollectionDefinition("ZaldeRio")]
    public class ZaldeRioCollection : ICollectionFixture<ZaldeRioHost>
    {
    }
}
