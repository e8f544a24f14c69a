/*
 * Request metric built from three instruments of one metrics context. Start increments a running
 * request counter, End marks a per-second request meter, and each reported exception marks a
 * per-second error meter.
 */
using System;
using AlveRia.ServiceMetrics;
using Metrics;

namespace PeldenorBuildService.HealthChecks
{
    public class FDMServiceMetrics : IRequestMetric
    {
        private readonly Metrics.Meter _errors;
        private readonly Metrics.Meter _meter;
        private readonly Metrics.Counter _counts;

        public FDMServiceMetrics(MetricsContext context)
        {
            _counts = context.Counter("Counters", Unit.Requests);
            _meter = context.Meter("Requests", Unit.Requests, TimeUnit.Seconds);
            _errors = context.Meter("Errors", Unit.Errors, TimeUnit.Seconds);
        }

        public IDisposable Start()
        {
            _counts.Increment();
            // No disposable scope is returned, so the length of a request is not timed here.
            return null;
        }

        public void End()
        {
            _meter.Mark();
        }

        public void Exception(Exception e)
        {
            _errors.Mark();
        }
    }
}
