/*
 * Checks how an SLAPrinter handles losing and regaining its Neo. The printer is built from an
 * address with nothing listening, from stored data, or from a client whose answers a test swaps
 * between pings. The expected rules are that a failed ping clears Connected and keeps
 * LastSeenOnline, and that reconnecting needs both a status and the printer info.
 * PrinterBackOnline must not fire while the Neo reports itself disconnected or its info cannot be
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrinterDriverSLA.API;
using PrinterService;
using Xunit;
using static Tests.Shared.TestPorts;

namespace PrinterDriverSLA.Tests
{
    /// <summary>
    /// How an SLA printer is set up when its Neo cannot be reached, and how its ping takes it
    /// offline and back online.
    /// </summary>
    public class SLAPrinterConnectionTests
    {
        /// <summary>
        /// A Neo client whose answers a test sets: an idle status and a printer info by default,
        /// one queued job.
        /// </summary>
        private sealed class SetNeoClient : IAPIClient
        {
            /// <summary>
            /// The fields hold delegates rather than values, so a test can swap an answer between
            /// two pings; a delegate that throws acts as a Neo that stops answering.
            /// </summary>
            public Func<PrinterStatus> Status = () => new PrinterStatus { State = "Ready", GenericState = GenericPrinterState.Idle };
            public Func<SLAPrinterInfo> Info = () => new SLAPrinterInfo { SerialNumber = "NEO-0042", Name = "Neo Lab", Model = "Brisavia 800", IpAddress = "127.0.0.1" };

            public PrinterStatus GetPrinterStatus() => Status();
            /// <summary>
            /// No current job and exactly one queued job, 102, whatever the test sets.
            /// </summary>
            public PrintJob GetCurrentJob() => null;
            public SLAPrinterInfo GetPrinterInfo() => Info();
            public string GetIpAddress() => "127.0.0.1";
            public List<PrintJob> GetQueue() => new List<PrintJob> { new PrintJob { JobId = "102" } };
            public List<PrintJob> GetHistory(int maxJobCount) => new List<PrintJob>();
            public bool IsAlive() => true;
        }

        [Fact]
        public async Task APrinterAddedByAnAddressWithNoNeoHasADisconnectedStatusAndItsPingFails()
        {
            // FreePort gives a port with nothing listening, so the constructor cannot reach a Neo.
            var printer = new SLAPrinter("127.0.0.1:" + FreePort());

            Assert.Equal(GenericPrinterState.Offline, printer.Status().GenericState);
            Assert.False(await printer.Ping(CancellationToken.None));
            Assert.False(printer.Connected);
        }

        [Fact]
        public async Task APingFailsAndKeepsTheLastSeenTimeOnceTheNeoStopsAnswering()
        {
            var port = FreePort();
            SLAPrinter printer;
            using (NeoStandIn.Start(port, 1000, 3600))
            {
                printer = new SLAPrinter("127.0.0.1:" + port);
            }
            // Taken after construction, when the Neo last answered.
            var lastSeen = printer.LastSeenOnline;

            Assert.False(await printer.Ping(CancellationToken.None));
            Assert.False(printer.Connected);
            Assert.Equal(lastSeen, printer.LastSeenOnline);
        }

        [Fact]
        public void APrinterRebuiltFromStoredDataWhileItsNeoIsOffIsNotConnectedAndKeepsItsLastSeenTime()
        {
            var lastSeen = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);

            // LastSeenOnline comes from the stored data and must survive construction against an
            // unreachable Neo.
            var printer = new SLAPrinter(new PrinterData { IpAddress = "127.0.0.1:" + FreePort(), UniqueId = "NEO-0042", Name = "Neo Lab", LastSeenOnline = lastSeen });

            Assert.False(printer.Connected);
            Assert.Equal(lastSeen, printer.LastSeenOnline);
            Assert.Equal("Disconnected", printer.Status().State);
        }

        [Fact]
        public async Task APrinterThatReportsItIsDisconnectedFailsItsPingAndDoesNotComeBackOnline()
        {
            var neo = new SetNeoClient();
            var printer = new SLAPrinter(neo);
            var backOnline = 0;
            printer.PrinterBackOnline += p => backOnline++;

            // The client keeps answering but reports Disconnected, and the ping must treat that as
            // a failure.
            neo.Status = () => new PrinterStatus { State = "Disconnected", GenericState = GenericPrinterState.Offline };

            Assert.False(await printer.Ping(CancellationToken.None));
            Assert.False(printer.Connected);
            Assert.Equal(0, backOnline);
        }

        [Fact]
        public async Task APrinterThatAnswersAgainIsConnectedEvenWithNoBackOnlineHandler()
        {
            var neo = new SetNeoClient();
            var printer = new SLAPrinter(neo);
            // Keeps the default status delegate so it can be restored after the failed ping.
            var answering = neo.Status;

            // A null status is what makes this ping fail.
            neo.Status = () => null;
            Assert.False(await printer.Ping(CancellationToken.None));
            neo.Status = answering;

            // The reconnect succeeds even though no PrinterBackOnline handler is attached.
            Assert.True(await printer.Ping(CancellationToken.None));
            Assert.True(printer.Connected);
        }

        [Fact]
        public async Task NoBackOnlineEventFiresWhenReconnectingThePrinterFails()
        {
            var neo = new SetNeoClient();
            var printer = new SLAPrinter(neo);
            var backOnline = 0;
            printer.PrinterBackOnline += p => backOnline++;
            var answering = neo.Status;

            neo.Status = () => null;
            await printer.Ping(CancellationToken.None);
            neo.Status = answering;
            // The status answers again, but reading the info throws, so the reconnect fails.
            neo.Info = () => throw new TimeoutException();
            await printer.Ping(CancellationToken.None);

            Assert.False(printer.Connected);
            Assert.Equal(0, backOnline);
        }

        [Fact]
        public async Task APrinterWhoseInfoRequestFailsAtStartStillHasAJobQueueToRefresh()
        {
            // The info request throws from the start, yet RefreshJobs is still expected to fill
            // the queue from GetQueue.
            var printer = new SLAPrinter(new SetNeoClient { Info = () => throw new TimeoutException() });

            await printer.RefreshJobs();

            Assert.Equal(new[] { "102" }, printer.JobQueue().GetJobs().Select(j => j.JobId));
        }
    }
}
