/*
 * Supplies the built-in fallback settings: a non-dynamic ZeroMQ setup on localhost with three
 * consecutive TCP ports, plus the step and ceiling used when ports are probed dynamically.
 */
using System.Collections.Generic;

namespace AlveRia.Config
{
    public class DefaultServiceConfig : IServiceConfig
    {
        public bool IsDynamic { get; set; }

        public List<string> Transports
        {
            // Returns a fresh one-item list on every read and ignores assignment, so callers
            // cannot change the transport list.
            get { return new List<string> { "zmq" }; }
            set
            { }
        }
        public DefaultServiceConfig()
        {
            IsDynamic = false;
            ZmqTransport = new ZmqTransportConfig
            {
                Host = "localhost",
                Port = 4536,
                EventPort = 4537,
                WorkerPort = 4538,
                TransportProtocol = "tcp"
            };
            // Starting at 4536 with a step of 3, probing visits 4536, 4539, … up to exactly 4635.
            PortIncrement = 3;
            PortMax = 4635;
        }

        public ZmqTransportConfig ZmqTransport { get; set; }
        public int PortIncrement { get; set; }
        public int PortMax { get;  set; }
    }
}
