/*
 * Tracks requests in flight, their duration, their rate and their errors. Start raises the Active
 * counter and returns a timer context, and disposing that context records the elapsed time. End
 * lowers Active and marks the Requests meter. Exception marks only the Errors meter.
 */
using System;
using AlveRia.ServiceMetrics;
using Metrics;

namespace PrinterService.RequestMetric
{
    public class PrinterServiceMetrics: IRequestMetric
    {
        private readonly Counter _active;
        private readonly Meter _errors;
        private readonly Meter _meter;

        private readonly Timer _timer;
       
        public PrinterServiceMetrics(MetricsContext context)
        {
            _active = context.Counter("Active",
                Unit.Custom("ActiveRequests"));

            _timer = context.Timer("Timer",
                Unit.Requests,
                SamplingType.Default,
                TimeUnit.Seconds,
                TimeUnit.Milliseconds);

            _meter = context.Meter("Requests",
                Unit.Requests,
                TimeUnit.Seconds);

            _errors = context.Meter("Errors",
                Unit.Errors,
                TimeUnit.Seconds);
        }

        public IDisposable Start()
        {
            _active.Increment();
            return _timer.NewContext(null);
        }

        /// <summary>
        /// Each Start needs a matching End, failed requests included, or Active stays raised. The
        /// duration is recorded when the context returned by Start is disposed, not here.
        /// </summary>
        public void End()
        {
            _active.Decrement();
            _meter.Mark();
        }

        public void Exception(Exception e) => _errors.Mark();
    }
}
