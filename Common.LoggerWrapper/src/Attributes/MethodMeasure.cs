using System;
using System.Diagnostics;

namespace Common.LoggerWrapper.Attributes
{
    /// <summary>
    /// The scope returned by Logger.MeasureMethod: hands the time from its creation to its disposal
    /// to the logger.
    /// </summary>
    public sealed class MethodMeasure : IDisposable
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private readonly Action<TimeSpan> onEnd;

        public MethodMeasure(Action<TimeSpan> onEnd)
        {
            this.onEnd = onEnd;
        }

        public void Dispose()
        {
            stopwatch.Stop();
            onEnd(stopwatch.Elapsed);
        }
    }
}
