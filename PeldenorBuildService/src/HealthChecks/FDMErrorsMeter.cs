/*
 * Request metric that tracks only errors: each reported exception marks a per-second meter named
 * Generic, while Start and End record nothing and Start returns null.
 */
using System;
using AlveRia.ServiceMetrics;
using Metrics;

namespace PeldenorBuildService.HealthChecks
{
    public class FDMErrorsMeter : IRequestMetric
    {
        private readonly Metrics.Meter _meter;

        public FDMErrorsMeter(MetricsContext contex)
        {
            _meter = contex.Meter("Generic", Unit.Errors, TimeUnit.Seconds);
        }

        public IDisposable Start()
        {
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
