/*
 * Checks the ZaldeRio service's connectivity endpoints through the shared ZaldeRioHost. It then
 * starts separate service processes on free ports to test how the port is given on the command
 * line, that the service shuts down on request, and that an unreadable user assets file is left as
 * it was. Each started process is stopped in a finally block so it cannot outlive its test.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using static Tests.Shared.TestPorts;

namespace ZaldeRio.Tests
{
    /// <summary>
    /// xUnit hands the host to the constructor, and classes in the same collection do not run in
    /// parallel.
    /// </summary>
    [Collection("ZaldeRio")]
    public class ConnectivityTests
    {
        private readonly ZaldeRioHost host;

        public ConnectivityTests(ZaldeRioHost host)
        {
            this.host = host;
        }

        [Fact]
        public void GetIsReady_AnswersOk()
        {
            Assert.Equal("OK", (string)host.Json(HttpMethod.Get, "Connectivity/GetIsReady"));
        }

        [Fact]
        public void Connect_StoresTheIssuerUrls()
        {
            var settings = File.ReadAllText(Path.Combine(host.SettingsFolder, "environment_settings.json"));

            // Both entries start with the host's cloud URL.
            Assert.Contains(host.CloudUrl + "graphql", settings);
            Assert.Contains(host.CloudUrl + "report", settings);
        }

        [Fact]
        public void CancelOperation_OfAnUnknownInitiatorFails()
        {
            Assert.False(host.Send(HttpMethod.Get, "Connectivity/printer/CancelOperation/x").IsSuccessStatusCode);
        }

        [Fact]
        public void APortSwitchAndItsNumberGivenAsTwoArguments_StartTheServiceOnThatPort()
        {
            var port = FreePort();
            // portAsTwoArguments passes the switch and the number as separate arguments; the test
            // passes once the service on that port answers ready.
            var process = host.Start(port, portAsTwoArguments: true);
            try
            {
                using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}/") })
                {
                    ZaldeRioHost.WaitUntilReady(client);
                }
            }
            finally
            {
                ZaldeRioHost.Stop(process);
            }
        }

        [Fact]
        public async Task AskApiToReleaseResources_ClosesTheService()
        {
            var port = FreePort();
            var process = host.Start(port);
            try
            {
                using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}/") })
                {
                    ZaldeRioHost.WaitUntilReady(client);

                    Assert.True((await client.PutAsync("Connectivity/AskApiToReleaseResources", new StringContent(string.Empty))).IsSuccessStatusCode);

                    // Gives the service a second to close before the next request, which must then
                    // throw.
                    await Task.Delay(1000);
                    await Assert.ThrowsAnyAsync<Exception>(() => client.GetAsync("Connectivity/GetIsReady"));
                }
            }
            finally
            {
                ZaldeRioHost.Stop(process);
            }
        }

        [Fact]
        public async Task AnUnreadableAssetsDb_IsNotOverwritten()
        {
            // A home folder of its own, so the truncated file never touches the shared host's
            // data.
            var home = Path.Combine(host.Home, "broken");
            var db = Path.Combine(home, "config", "Brisavia", "ZalneVikPrint", "GCPrint", "UserAssetsDB", "db.json");
            Directory.CreateDirectory(Path.GetDirectoryName(db));
            File.WriteAllText(db, "{\"Data\": {\"7\": ");
            var port = FreePort();
            var process = host.Start(port, home);
            try
            {
                // The service may exit on the unreadable file within 20 seconds; if it is still
                // running, it is made to save a support profile for user 7, the user whose entry
                // the file cuts off.
                if (!process.WaitForExit(20000))
                {
                    using (var client = new HttpClient { BaseAddress = new Uri($"http://localhost:{port}/") })
                    {
                        ZaldeRioHost.WaitUntilReady(client);
                        var request = new HttpRequestMessage(HttpMethod.Post, "api/support") { Content = new StringContent("{\"name\":\"Fine\",\"isCustom\":true,\"plugin\":2,\"domain\":2,\"application\":3}", Encoding.UTF8, "application/json") };
                        request.Headers.Add("plugin", "SLA");
                        request.Headers.Add("user-id", "7");
                        await client.SendAsync(request);
                    }
                }

                // In both cases the file must still hold exactly the truncated text.
                Assert.Equal("{\"Data\": {\"7\": ", File.ReadAllText(db));
            }
            finally
            {
                ZaldeRioHost.Stop(process);
            }
        }
    }
}
