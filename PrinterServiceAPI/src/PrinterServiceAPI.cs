/*
 * Wraps a Server over a LocalProcessTransport and exposes its lifecycle, connection state, event
 * and request handling through one object. Every member beyond the constructor forwards to the
 * server or to its transport.
 */
using AlveRia.Transports;
using PrinterService.Protobuf;
using PrinterServiceServer;
using System;
using System.Threading.Tasks;
using PrinterService.Config;

namespace PrinterServiceAPI
{
    public class PrinterServiceAPI
    {
        private readonly Server<LocalProcessTransport> _server;

        public PrinterServiceAPI(IPrinterServiceConfig config)
        {
            _server = new Server<LocalProcessTransport>(config, new ProxyTransportFactory());
        }

        public string ClientId => Transport.ClientId;

        /// <summary>
        /// Read again from the server on each access, so callers reach whatever transport the
        /// server holds at that moment.
        /// </summary>
        private LocalProcessTransport Transport => _server.Transport;

        public bool IsConnected => Transport.IsConnected;

        public void Start()
        {
            _server.Start();
        }

        public void Stop()
        {
            _server.Stop();
        }

        public event EventHandler<ServiceEvent<MessageType, EventType>> APIEvent
        {
            // Handlers are stored on the transport's event, not on this object.
            add => Transport.APIEvent += value;
            remove => Transport.APIEvent -= value;
        }

        public Task<Response<MessageType>> Request(Request<MessageType> request)
        {
            return Transport.HandleRequest(request);
        }
    }
}
