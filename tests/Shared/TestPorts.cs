using System.Net;
using System.Net.Sockets;

namespace Tests.Shared
{
    internal static class TestPorts
    {
        /// <summary>A loopback TCP port that nothing listens on at the moment of asking.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
