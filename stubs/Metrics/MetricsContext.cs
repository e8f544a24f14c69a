// Stand-in for Metrics.NET (Metric, MetricsContext, Unit, TimeUnit): named contexts holding counters, meters and timers.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using static Metrics.MetricData;

namespace Metrics
{
    /// <summary>
    /// Entry point: one process-wide root context.
    /// </summary>
    public static class Metric
    {
        private static readonly MetricsContext Root = new MetricsContext(Process.GetCurrentProcess().ProcessName);

        public static MetricsContext Advanced => Root;

        public static MetricsContext Context(string name) => Root.Context(name);
    }

    /// <summary>
    /// A named group of metrics and child contexts. Asking twice for the same name returns the
    /// same metric, so callers may look them up on every use.
    /// </summary>
    public class MetricsContext
    {
        private readonly ConcurrentDictionary<string, MetricsContext> _children = new ConcurrentDictionary<string, MetricsContext>();
        private readonly ConcurrentDictionary<string, Counter> _counters = new ConcurrentDictionary<string, Counter>();
        private readonly ConcurrentDictionary<string, Meter> _meters = new ConcurrentDictionary<string, Meter>();
        private readonly ConcurrentDictionary<string, Timer> _timers = new ConcurrentDictionary<string, Timer>();

        public MetricsContext(string name)
        {
            Name = name;
            DataProvider = new MetricsDataProvider(this);
        }

        public string Name { get; }

        public MetricsDataProvider DataProvider { get; }

        public MetricsContext Context(string name) => _children.GetOrAdd(name, n => new MetricsContext(n));

        public Counter Counter(string name, Unit unit) => _counters.GetOrAdd(name, n => new Counter(n, unit));

        public Meter Meter(string name, Unit unit, TimeUnit rateUnit = TimeUnit.Seconds) =>
            _meters.GetOrAdd(name, n => new Meter(n, unit, rateUnit));

        /// <summary>
        /// samplingType is ignored here, and every timer keeps only count, total, min and max;
        /// Metrics.NET uses it to choose the timer's histogram reservoir.
        /// </summary>
        public Timer Timer(string name, Unit unit, SamplingType samplingType = SamplingType.Default,
            TimeUnit rateUnit = TimeUnit.Seconds, TimeUnit durationUnit = TimeUnit.Milliseconds) =>
            _timers.GetOrAdd(name, n => new Timer(n, unit, rateUnit, durationUnit));

        /// <summary>
        /// This snapshot has no gauges or histograms, which Metrics.NET's metrics data also holds.
        /// </summary>
        internal MetricsData Snapshot()
        {
            return new MetricsData
            {
                Context = Name,
                Timestamp = DateTime.UtcNow,
                Counters = _counters.Values.Select(c => c.Value).OrderBy(v => v.Name).ToList(),
                Meters = _meters.Values.Select(m => m.Value).OrderBy(v => v.Name).ToList(),
                Timers = _timers.Values.Select(t => t.Value).OrderBy(v => v.Name).ToList(),
                ChildMetrics = _children.Values.OrderBy(c => c.Name).Select(c => c.Snapshot()).ToList()
            };
        }
    }

    public class MetricsDataProvider
    {
        private readonly MetricsContext _context;

        internal MetricsDataProvider(MetricsContext context)
        {
            _context = context;
        }

        public MetricsData CurrentMetricsData => _context.Snapshot();
    }

    public class Unit
    {
        public static readonly Unit Requests = new Unit("Requests");
        public static readonly Unit Errors = new Unit("Errors");

        private Unit(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Unit Custom(string name) => new Unit(name);

        public override string ToString() => Name;
    }

    /// <summary>
    /// Only Default exists here; Metrics.NET also offers other reservoir choices.
    /// </summary>
    public enum SamplingType
    {
        Default
    }

    public enum TimeUnit
    {
        Nanoseconds,
        Microseconds,
        Milliseconds,
        Seconds,
        Minutes,
        Hours,
        Days
    }

    internal static class TimeUnits
    {
        private static readonly double[] Nanos = { 1, 1e3, 1e6, 1e9, 60e9, 3600e9, 86400e9 };

        public static double Convert(double value, TimeUnit from, TimeUnit to) => value * Nanos[(int)from] / Nanos[(int)to];
    }
}
