// Stand-in for Metrics.NET's Counter, Meter and Timer: counting, rates and durations kept in memory.
using System;
using System.Diagnostics;
using System.Threading;
using static Metrics.MetricData;

namespace Metrics
{
    public class Counter
    {
        private readonly string _name;
        private readonly Unit _unit;
        private long _count;

        internal Counter(string name, Unit unit)
        {
            _name = name;
            _unit = unit;
        }

        public void Increment() => Interlocked.Increment(ref _count);

        public void Decrement() => Interlocked.Decrement(ref _count);

        internal CounterValue Value => new CounterValue { Name = _name, Unit = _unit.Name, Count = Interlocked.Read(ref _count) };
    }

    /// <summary>
    /// Counts marks and gives their mean rate since the meter was created.
    /// </summary>
    public class Meter
    {
        private readonly string _name;
        private readonly Unit _unit;
        private readonly TimeUnit _rateUnit;
        private readonly Stopwatch _age = Stopwatch.StartNew();
        private long _count;

        internal Meter(string name, Unit unit, TimeUnit rateUnit)
        {
            _name = name;
            _unit = unit;
            _rateUnit = rateUnit;
        }

        /// <summary>
        /// Only the count and the mean rate are kept here, whereas Metrics.NET's meter also reports
        /// one-, five- and fifteen-minute rates.
        /// </summary>
        public void Mark() => Interlocked.Increment(ref _count);

        internal MeterValue Value
        {
            get
            {
                var count = Interlocked.Read(ref _count);
                var elapsed = TimeUnits.Convert(_age.Elapsed.TotalSeconds, TimeUnit.Seconds, _rateUnit);
                return new MeterValue
                {
                    Name = _name, Unit = _unit.Name, Count = count, RateUnit = _rateUnit.ToString(),
                    MeanRate = elapsed > 0 ? count / elapsed : 0
                };
            }
        }
    }

    /// <summary>
    /// Records durations: count, min, max, mean and total, in its duration unit, plus the number
    /// of contexts still open.
    /// </summary>
    public class Timer
    {
        private static readonly double NanosPerTick = 1e9 / Stopwatch.Frequency;
        private readonly string _name;
        private readonly Unit _unit;
        private readonly TimeUnit _rateUnit;
        private readonly TimeUnit _durationUnit;
        private readonly object _lock = new object();
        private long _count;
        private long _totalNanos;
        private long _minNanos = long.MaxValue;
        private long _maxNanos;
        private long _active;

        internal Timer(string name, Unit unit, TimeUnit rateUnit, TimeUnit durationUnit)
        {
            _name = name;
            _unit = unit;
            _rateUnit = rateUnit;
            _durationUnit = durationUnit;
        }

        /// <summary>
        /// A timestamp in nanoseconds; EndRecording minus it is the elapsed time.
        /// </summary>
        public long StartRecording()
        {
            Interlocked.Increment(ref _active);
            return Now();
        }

        public long EndRecording()
        {
            Interlocked.Decrement(ref _active);
            return Now();
        }

        /// <summary>
        /// Only count, total, min and max are kept here, whereas Metrics.NET feeds a histogram
        /// reservoir that gives percentiles and also marks a rate.
        /// </summary>
        public void Record(long duration, TimeUnit unit)
        {
            var nanos = (long)TimeUnits.Convert(duration, unit, TimeUnit.Nanoseconds);
            lock (_lock)
            {
                _count++;
                _totalNanos += nanos;
                _minNanos = Math.Min(_minNanos, nanos);
                _maxNanos = Math.Max(_maxNanos, nanos);
            }
        }

        /// <summary>
        /// userValue is ignored here; in Metrics.NET it is attached to the recorded value and
        /// reported beside the min and max.
        /// </summary>
        public TimerContext NewContext(string userValue = null) => new TimerContext(this);

        private static long Now() => (long)(Stopwatch.GetTimestamp() * NanosPerTick);

        internal TimerValue Value
        {
            get
            {
                lock (_lock)
                {
                    return new TimerValue
                    {
                        Name = _name, Unit = _unit.Name, Count = _count, ActiveSessions = Interlocked.Read(ref _active),
                        RateUnit = _rateUnit.ToString(), DurationUnit = _durationUnit.ToString(),
                        Total = ToDuration(_totalNanos),
                        Min = _count == 0 ? 0 : ToDuration(_minNanos),
                        Max = ToDuration(_maxNanos),
                        Mean = _count == 0 ? 0 : ToDuration(_totalNanos) / _count
                    };
                }
            }
        }

        private double ToDuration(long nanos) => TimeUnits.Convert(nanos, TimeUnit.Nanoseconds, _durationUnit);
    }

    /// <summary>
    /// Records the time from its creation to its first Dispose.
    /// </summary>
    public class TimerContext : IDisposable
    {
        private readonly Timer _timer;
        private readonly long _start;
        private int _disposed;

        internal TimerContext(Timer timer)
        {
            _timer = timer;
            _start = timer.StartRecording();
        }

        public void Dispose()
        {
            if (Interlocked.Exchange(ref _disposed, 1) == 0)
            {
                _timer.Record(_timer.EndRecording() - _start, TimeUnit.Nanoseconds);
            }
        }
    }
}
