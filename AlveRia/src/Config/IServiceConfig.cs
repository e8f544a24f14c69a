/*
 * Holds a service's settings: whether it is dynamic, its transport names, ZeroMQ transport
 * settings, and a port increment and maximum.
 */
using System.Collections.Generic;

namespace AlveRia.Config
{
    public interface IServiceConfig
    { 
        bool IsDynamic { get; set; }

        List<string> Transports { get; set; }

        ZmqTransportConfig ZmqTransport { get; set; }

        int PortIncrement { get; set; }

        int PortMax { get; set; }   
    }
}
