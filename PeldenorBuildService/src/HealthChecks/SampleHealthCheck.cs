/*
 * Health check named "name" that registers itself with the global registry when constructed and
 * always reports healthy.
 */
using Metrics;
using Metrics.Core;

namespace PeldenorBuildService.HealthChecks
{
    class SampleHealthCheck : HealthCheck
    {
        public SampleHealthCheck() : base("name")
        {
            Metrics.HealthChecks.RegisterHealthCheck(this);
        }

        protected override HealthCheckResult Check()
        {
            return HealthCheckResult.Healthy();
        }
    }
}
