/*
 * Checks that the PJ driver finds a printer from a UDP beacon. A fixture starts the job manager on
 * the local address this machine uses for broadcasts. The test then broadcasts a beacon carrying
 * the job manager's unique id and polls the printer list until that id appears. The address
 * assertion relies on BroadcastSource returning the address the beacon's packets leave from.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using PrinterService.Protobuf;
using Xunit;
using JobManagerService = JobManager.Logic.Interfaces.IPrinterService;
using Tests.Shared;

namespace PrinterDriverPJ.Tests
{
    /// <summary>
    /// The job manager on the address this machine answers a broadcast from, which is where the
    /// driver's discovery sees a beacon come from.
    /// </summary>
    public sealed class DiscoveredJobManager : PjPrinterService
    {
        /// <summary>
        /// Binds the job manager's endpoints to the broadcast source address, so they sit where
        /// discovery sees the beacon come from.
        /// </summary>
        public DiscoveredJobManager() : base(BroadcastSource())
        {
        }

        public static IPAddress BroadcastSource()
        {
            // Connecting a UDP socket sends nothing; it only makes the system choose a route and a
            // local address, which LocalEndPoint then reports. EnableBroadcast is set because the
            // destination is the broadcast address.
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true })
            {
                socket.Connect(IPAddress.Broadcast, 35891);
                return ((IPEndPoint)socket.LocalEndPoint).Address;
            }
        }
    }

    public class DiscoveryTests : IClassFixture<DiscoveredJobManager>
    {
        private readonly DiscoveredJobManager _service;

        public DiscoveryTests(DiscoveredJobManager service)
        {
            _service = service;
        }

        [Fact]
        public void ABeaconFromTheJobManagersMachineLetsDiscoveryFindThePrinter()
        {
            // The beacon must carry the job manager's own unique id, read over its service
            // contract, for the listed printer's id to match.
            var uniqueId = _service.JobManager((JobManagerService jobManager) => jobManager.GetPrinterUniqueId().UniqueId);
            Printer found = null;

            // The beacon a job manager's machine sends: its name and unique id.
            using (var beacon = new BeaconLib.Beacon("PJ_BRISAVIA_PRINTERS", 0) { BeaconData = "J850|" + uniqueId })
            {
                beacon.Start();
                // Discovery runs in the background, so the list is polled for up to 30 s while the
                // beacon keeps sending, and found holds the match.
                Wait.Until(() =>
                {
                    var listed = (GetPrintersResponse)_service.Client.Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest()).Message;
                    found = listed.printers.SingleOrDefault(p => p.id == uniqueId);
                    return found != null;
                }, TimeSpan.FromSeconds(30));
            }

            // The printer's address must be the address the beacon came from.
            Assert.Equal(DiscoveredJobManager.BroadcastSource().ToString(), found.ip_address);
            Assert.Equal("J850", found.name);
            Assert.True(found.connected);
        }
    }
}
