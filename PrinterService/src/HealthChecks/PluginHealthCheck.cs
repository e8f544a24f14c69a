/*
 * Counts a plugin's started attempts. MarkAsHealthy resets the count, and the check turns
 * unhealthy once five starts build up without a reset.
 */
using System.Threading;
using Metrics;
using Metrics.Core;

namespace PrinterService.HealthChecks
{
    public class PluginHealthCheck : HealthCheck, IPluginHealthCheck
    {
        private const int MaxAttempts = 5;

        private int _count;

        public PluginHealthCheck(string plugin) : base(plugin + "HealthCheck")
        {
            global::Metrics.HealthChecks.RegisterHealthCheck(this);
        }

        /// <summary>
        /// For example, five Start calls with no MarkAsHealthy make _count 5, and this becomes
        /// false.
        /// </summary>
        public bool Healthy => _count < MaxAttempts;

        public void MarkAsHealthy()
        {
            // Interlocked keeps the reset, the increment and the decrement atomic when several
            // threads use the check.
            Interlocked.Exchange(ref _count, 0);
        }

        public void Start()
        {
            Interlocked.Increment(ref _count);
        }

        protected override HealthCheckResult Check()
        {
            if (Healthy)
            {
                return HealthCheckResult.Healthy("Ok");
            }
            return HealthCheckResult.Unhealthy();
        }

        public void ReportCompletion()
        {
            // The count is lowered only while it is at or above MaxAttempts, so completions below
            // that limit leave it unchanged.
            if (!Healthy)
            {
                Interlocked.Decrement(ref _count);
            }
        }
    }
}
