/*
 * Tests how OperationTracker<string>.LaunchExclusive runs operations one at a time, and how Cancel
 * makes a waiting operation's caller get a TaskCanceledException. The first test runs the tracker
 * in a separate AppDomain built by IsolatedTracker, whose config file gives the
 * NotificationManager singleton there a port. The test listens on a WebSocket for the progress
 * that singleton publishes, while TrackerHost operations keep reporting until a shared event is
 * set. The second test uses a tracker with no notification manager and checks that canceling a
 * waiting operation leaves the running one alone.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using NotificationService;
using Xunit;
using static Tests.Shared.TestPorts;

namespace Common.Shared.Tests
{
    public class OperationTrackerTests
    {
        [Fact]
        public async Task LaunchExclusive_RunsQueuedOperationsOneAtATime_ReportsProgress_AndCancelStopsAWaitingOne()
        {
            int port = FreePort();
            using (var isolated = new IsolatedTracker(port))
            using (var client = new ClientWebSocket())
            {
                TrackerHost host = isolated.Host;
                await client.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/PolyJetNotifications"), CancellationToken.None);
                // Started before any operation, so the first message the server sends is captured.
                Task<string> progress = ReceiveText(client);

                Task<string> first = Task.Run(() => host.Launch("Pack", "op-1"));
                // Waits until op-1 has logged its start, so it holds the tracker before op-2 and
                // op-3 are launched and both have to queue behind it.
                Assert.True(SpinWait.SpinUntil(() => host.Log().Length == 1, 5000));
                Task<string> second = Task.Run(() => host.Launch("Validate", "op-2"));
                Task<string> third = Task.Run(() => host.Launch("Estimate", "op-3"));

                // Cancel answers false until op-3 is queued.
                Task<bool> cancel;
                // Each attempt runs Cancel on the pool. The loop repeats only when an attempt
                // answers false within 200 ms. It stops when an attempt answers true, or when one
                // is still running after 200 ms; that late answer is awaited and checked after the
                // release.
                do
                {
                    cancel = Task.Run(() => host.Cancel("op-3"));
                }
                while (await Task.WhenAny(cancel, Task.Delay(200)) == cancel && !await cancel);

                // op-3 never ran; TrackerHost.Launch turns its TaskCanceledException into the
                // string "canceled".
                Assert.Equal("canceled", await third);
                Assert.True(await Task.WhenAny(progress, Task.Delay(5000)) == progress, "no progress reached the client");
                var report = new JavaScriptSerializer().Deserialize<ProgressReportNotification>(await progress);
                Assert.Equal("Pack", report.OperationName);
                Assert.Equal("op-1", report.OperationId);
                // Every report from TrackerHost passes 1f as the second argument to
                // ReportFloatProgressHandler, so the notification carries a progress of 1.
                Assert.Equal(1f, report.Progress);
                // op-2 has not started while op-1 still holds the tracker.
                Assert.Equal(new[] { "start op-1" }, host.Log());

                // The event stays set, so op-1's loop ends, and op-2's do-while body runs once
                // before it ends too. The log then shows op-2 starting only after op-1 ended.
                host.Release();
                Assert.Equal("op-1", await first);
                Assert.Equal("op-2", await second);
                Assert.True(await cancel);
                Assert.Equal(new[] { "start op-1", "end op-1", "start op-2", "end op-2" }, host.Log());
            }
        }

        [Fact]
        public async Task Cancel_OfAWaitingOperation_LeavesTheRunningOneGoing()
        {
            var tracker = new OperationTracker<string>();
            var started = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            // op-1 polls every 50 ms until it is released or its handle reports cancellation, and
            // answers "canceled" in the second case.
            Task<string> first = Task.Run(() => tracker.LaunchExclusive(th =>
            {
                started.Set();
                while (!release.Wait(50) && !th.IsCanceled()) { }
                return th.IsCanceled() ? "canceled" : "op-1";
            }, "Pack", "op-1"));
            // Ensures op-1 is running before op-2 is launched, so op-2 has to wait.
            Assert.True(started.Wait(5000));
            Task<string> second = Task.Run(() => tracker.LaunchExclusive(th => "op-2", "Validate", "op-2"));

            // Cancel answers false until op-2 is queued, so it is retried for up to five seconds.
            Assert.True(SpinWait.SpinUntil(() => tracker.Cancel("op-2"), 5000));
            await Assert.ThrowsAsync<TaskCanceledException>(() => second);
            release.Set();
            // Canceling op-2 did not cancel op-1, which still finishes with its own result once
            // released.
            Assert.Equal("op-1", await first);
        }

        private static async Task<string> ReceiveText(ClientWebSocket client)
        {
            // Only the first receive is read, at most 4096 bytes, and only result.Count of them
            // are decoded as UTF-8.
            var buffer = new byte[4096];
            WebSocketReceiveResult result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
            return Encoding.UTF8.GetString(buffer, 0, result.Count);
        }

        /// <summary>A tracker over the singleton NotificationManager, in an AppDomain whose app settings name the port.</summary>
        private sealed class IsolatedTracker : IDisposable
        {
            private readonly AppDomain domain;
            private readonly string configFile = Path.GetTempFileName();

            public IsolatedTracker(int port)
            {
                // The new domain reads this file as its app config, so the NotificationManager
                // created there uses this port and path. It does not use the test process's
                // settings.
                File.WriteAllText(configFile,
                    "<configuration><appSettings>" +
                    "<add key='ApiUrlToUse' value='http://localhost:{0}/' />" +
                    "<add key='ApiWsName' value='PolyJetNotifications' />" +
                    "<add key='ApiWsPort' value='" + port + "' />" +
                    "</appSettings></configuration>");
                domain = AppDomain.CreateDomain("tracker", null, new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = configFile
                });
                // Creating TrackerHost in the new domain and unwrapping it gives a proxy. Every
                // call through it runs inside that domain, against that domain's
                // NotificationManager.
                Host = (TrackerHost)domain.CreateInstanceAndUnwrap(typeof(TrackerHost).Assembly.FullName, typeof(TrackerHost).FullName);
            }

            public TrackerHost Host { get; }

            public void Dispose()
            {
                // Disposes the NotificationManager inside the domain before the domain is unloaded
                // and its config file deleted.
                Host.Stop();
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }

        /// <summary>Operations that report progress until released, as the service's exclusive routes do.</summary>
        public class TrackerHost : MarshalByRefObject
        {
            /// <summary>
            /// Built with this domain's NotificationManager.Instance, which is how its progress
            /// reports reach the WebSocket client in the test.
            /// </summary>
            private readonly OperationTracker<string> tracker = new OperationTracker<string>(NotificationManager.Instance);
            /// <summary>
            /// Shared by every operation; once set it stays set, so each later operation ends after
            /// a single progress report.
            /// </summary>
            private readonly ManualResetEventSlim release = new ManualResetEventSlim();
            private readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();

            public string Launch(string name, string id)
            {
                try
                {
                    return tracker.LaunchExclusive(th =>
                    {
                        log.Enqueue("start " + id);
                        do
                        {
                            th.ReportFloatProgressHandler(0, 1f);
                        }
                        while (!release.Wait(50));
                        log.Enqueue("end " + id);
                        return id;
                    }, name, id);
                }
                catch (TaskCanceledException)
                {
                    // A waiting operation that was canceled surfaces here and crosses back to the
                    // caller as a plain string.
                    return "canceled";
                }
            }

            public bool Cancel(string id) => tracker.Cancel(id);

            public void Release() => release.Set();

            public string[] Log() => log.ToArray();

            public void Stop() => NotificationManager.Instance.Dispose();
        }
    }
}
