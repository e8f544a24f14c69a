/*
 * Implements IServiceConfig as plain settable properties on a JsonConfiguration, which is
 * constructed from the given configuration file path.
 */
using FX.Configuration;
using System.Collections.Generic;

namespace AlveRia.Config
{
    public class JsonServiceConfig : JsonConfiguration, IServiceConfig
    {
        public JsonServiceConfig(string configFilePath) : base(configFilePath)
        {
        }
        public bool IsDynamic { get; set; }
        
        public List<string> Transports { get; set; }

        public ZmqTransportConfig ZmqTransport { get; set; }
        public int PortIncrement { get; set; }
        public int PortMax { get; set; }
    }
}
