// Stand-in for Fleck (WebSocket server library, not served by a registry): listens on the
// location's address and port and hands each upgraded client to the configured handlers.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Fleck
{
    public class WebSocketServer : IDisposable
    {
        private readonly Uri location;
        private TcpListener listener;

        public WebSocketServer(string location)
        {
            this.location = new Uri(location);
        }

        /// <summary>Binds the port (a SocketException when it is taken) and accepts clients in the background.</summary>
        public void Start(Action<IWebSocketConnection> config)
        {
            IPAddress address;
            if (!IPAddress.TryParse(location.Host, out address))
            {
                address = IPAddress.Any;
            }
            listener = new TcpListener(address, location.Port);
            listener.Start();
            var accepting = new Thread(() => Accept(config)) { IsBackground = true, Name = "Fleck accept " + location.Port };
            accepting.Start();
        }

        public void Dispose()
        {
            listener?.Stop();
        }

        private void Accept(Action<IWebSocketConnection> config)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    FleckLog.Log(LogLevel.Debug, "Listener stopped", ex);
                    return;
                }
                var connection = new WebSocketConnection(client);
                config(connection);
                new Thread(connection.Run) { IsBackground = true, Name = "Fleck connection" }.Start();
            }
        }
    }
}
