using System.Collections.Generic;
using System.Net;
using NeoApiHelper.API1;
using NeoPrinter;
using static Tests.Shared.TestPorts;

namespace PrinterDriverSLA.Tests
{
    /// <summary>
    /// Starts the Neo printer stand-in on a free port of 127.0.0.1 with two queued jobs, or the first
    /// <paramref name="jobs"/> of them.
    /// </summary>
    internal static class NeoStandIn
    {
        public static NeoPrinterServer Start(int port, int layerMilliseconds, int layers, int jobs = 2)
        {
            // jobs must be 0, 1 or 2, since GetRange throws for a negative count or one past the
            // list; 0 gives an empty queue.
            var state = new NeoPrinterState
            {
                Info = new Api1_T_NeoInfo
                {
                    ModelName = "800", SerialNumber = "NEO-0042", NeoName = "Neo Lab", TitaniumVersion = "4.2.1",
                    BuildLimits = new Api1_TD_BuildLimits(800, 750, 600)
                },
                LayerMilliseconds = layerMilliseconds,
                Queue = new List<Api1_TD_JobRecord>
                {
                    new Api1_TD_JobRecord { JobId = 101, BuildFile = @"C:\Jobs\bracket.neo", Owner = "ana", TotalLayers = layers },
                    new Api1_TD_JobRecord { JobId = 102, BuildFile = @"C:\Jobs\housing.neo", Owner = "ben", TotalLayers = layers }
                }.GetRange(0, jobs)
            };
            var server = new NeoPrinterServer(port, state);
            server.Start();
            return server;
        }
    }
}
