/*
 * Checks that a progress report sent through the NotificationManager singleton reaches a connected
 * WebSocket client as JSON. The manager runs in its own AppDomain, whose config file sets the port
 * and socket name. The singleton therefore reads these settings instead of the test host's and
 * goes away when the domain unloads. The test calls into that domain through Reporter, a
 * MarshalByRefObject.
 */
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Xunit;
using static Tests.Shared.TestPorts;

namespace NotificationService.Tests
{
    public class NotificationManagerTests
    {
        [Fact]
        public async Task ReportProgress_ReachesConnectedWebSocketClientAsJson()
        {
            int port = FreePort();
            using (var service = new IsolatedNotifications(port))
            using (var client = new ClientWebSocket())
            {
                await client.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/PolyJetNotifications"), CancellationToken.None);
                // Starts receiving before any report, so the first message sent is not missed.
                Task<string> received = ReceiveText(client);

                // The server registers the client just after the handshake, so report until it arrives.
                for (int i = 0; i < 100 && !received.IsCompleted; i++)
                {
                    service.Reporter.Report("Pack", 0.5f, "op-1", 42);
                    await Task.WhenAny(received, Task.Delay(50));
                }

                Assert.True(received.IsCompleted, "no notification reached the client");
                // Every field sent in the report must come back the same after deserializing the
                // received text.
                var json = new JavaScriptSerializer().Deserialize<ProgressReportNotification>(await received);
                Assert.Equal("Pack", json.OperationName);
                Assert.Equal(0.5f, json.Progress);
                Assert.Equal("op-1", json.OperationId);
                Assert.Equal(42, json.TimeStamp);
            }
        }

        private static async Task<string> ReceiveText(ClientWebSocket client)
        {
            var buffer = new byte[4096];
            WebSocketReceiveResult result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
            return Encoding.UTF8.GetString(buffer, 0, result.Count);
        }

        /// <summary>The singleton NotificationManager in its own AppDomain, whose app settings name the port.</summary>
        private sealed class IsolatedNotifications : IDisposable
        {
            private readonly AppDomain domain;
            private readonly string configFile = Path.GetTempFileName();

            public IsolatedNotifications(int port)
            {
                // The port goes into ApiWsPort. The "{0}" in ApiUrlToUse is written literally.
                File.WriteAllText(configFile,
                    "<configuration><appSettings>" +
                    "<add key='ApiUrlToUse' value='http://localhost:{0}/' />" +
                    "<add key='ApiWsName' value='PolyJetNotifications' />" +
                    "<add key='ApiWsPort' value='" + port + "' />" +
                    "</appSettings></configuration>");
                // The new domain loads assemblies from the test's own folder but reads its
                // settings from the temp config file.
                domain = AppDomain.CreateDomain("notifications", null, new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = configFile
                });
                // Returns a proxy, so each call on Reporter runs inside the new domain against
                // that domain's singleton.
                Reporter = (Reporter)domain.CreateInstanceAndUnwrap(typeof(Reporter).Assembly.FullName, typeof(Reporter).FullName);
                Reporter.Start();
            }

            public Reporter Reporter { get; }

            public void Dispose()
            {
                // Disposes the singleton inside the domain before unloading it, then deletes the
                // temp config.
                Reporter.Stop();
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }

        public class Reporter : MarshalByRefObject
        {
            /// <summary>
            /// Reading Instance creates the singleton, and so starts the server, before the client
            /// connects.
            /// </summary>
            public void Start() => GC.KeepAlive(NotificationManager.Instance);

            public void Report(string name, float progress, string id, long timeStamp) =>
                NotificationManager.Instance.ReportProgress(new ProgressReportNotification(name, progress, id, timeStamp));

            public void Stop() => NotificationManager.Instance.Dispose();
        }
    }
}
