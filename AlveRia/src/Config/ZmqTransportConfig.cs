/*
 * Holds one ZeroMQ endpoint: host, protocol, and separate request, event and worker ports.
 */
namespace AlveRia.Config
{
    public class ZmqTransportConfig
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public int EventPort { get; set; }
        public int WorkerPort { get; set; }
        public string TransportProtocol { get; set; }
    }
}
