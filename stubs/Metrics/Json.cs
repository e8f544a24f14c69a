// Stand-in for Metrics.NET's metrics snapshot (MetricData) and its JSON builders (Metrics.Json).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Metrics
{
    /// <summary>
    /// Snapshot of a context: its metrics' values and its child contexts' snapshots.
    /// </summary>
    public static class MetricData
    {
        public class MetricsData
        {
            public string Context { get; set; }
            public DateTime Timestamp { get; set; }
            public List<CounterValue> Counters { get; set; }
            public List<MeterValue> Meters { get; set; }
            public List<TimerValue> Timers { get; set; }
            public List<MetricsData> ChildMetrics { get; set; }
        }

        public class CounterValue
        {
            public string Name { get; set; }
            public string Unit { get; set; }
            public long Count { get; set; }
        }

        public class MeterValue
        {
            public string Name { get; set; }
            public string Unit { get; set; }
            public long Count { get; set; }
            public double MeanRate { get; set; }
            public string RateUnit { get; set; }
        }

        public class TimerValue
        {
            public string Name { get; set; }
            public string Unit { get; set; }
            public long Count { get; set; }
            public long ActiveSessions { get; set; }
            public double Min { get; set; }
            public double Max { get; set; }
            public double Mean { get; set; }
            public double Total { get; set; }
            public string RateUnit { get; set; }
            public string DurationUnit { get; set; }
        }
    }
}

namespace Metrics.Json
{
    public static class JsonBuilderV2
    {
        /// <summary>
        /// Writes the snapshot as Newtonsoft lays out these classes; Metrics.NET's builder writes
        /// its own versioned layout, with gauges and histograms, which this snapshot lacks.
        /// </summary>
        public static string BuildJson(MetricData.MetricsData data) => JsonConvert.SerializeObject(data, Formatting.Indented);
    }

    public static class JsonHealthChecks
    {
        public static string BuildJson(HealthStatus status)
        {
            var results = status.Results ?? new Core.HealthCheck.Result[0];
            return JsonConvert.SerializeObject(new
            {
                IsHealthy = status.IsHealthy,
                Registered = results.Select(r => r.Name).ToArray(),
                Unhealthy = results.Where(r => !r.Check.IsHealthy).ToDictionary(r => r.Name, r => r.Check.Message),
                Healthy = results.Where(r => r.Check.IsHealthy).ToDictionary(r => r.Name, r => r.Check.Message)
            }, Formatting.Indented);
        }
    }
}
