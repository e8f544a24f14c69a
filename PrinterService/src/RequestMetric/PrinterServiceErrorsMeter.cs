/*
 * Records only failures: each Exception call marks a "Generic" meter counted in errors per second.
 * Start and End do nothing.
 */
using System;
using AlveRia.ServiceMetrics;
using Metrics;

namespace PrinterService.RequestMetric
{
    public class PrinterServiceErrorsMeter : IRequestMetric
    {
        private readonly Meter _meter;

        public PrinterServiceErrorsMeter(MetricsContext contex)
        {
            _meter = contex.Meter("Generic",
                Unit.Errors,
                TimeUnit.Seconds);

        }

        public IDisposable Start()
        {
            // A using statement around Start still works, because using skips Dispose when the
            // resource is null.
            return null;
        }

        public void End()
        {
        }

        public void Exception(Exception e)
        {
            _meter.Mark();
        }
    }
}
