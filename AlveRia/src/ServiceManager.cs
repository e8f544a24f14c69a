/*
 * Returns the process's current metrics and health-check results as JSON strings, computed
 * synchronously and wrapped in already-completed tasks. Checks added through RegisterHealthCheck
 * go into the library-wide HealthChecks registry that RunHealthCheck reads.
 */
using System.Threading.Tasks;
using Metrics;
using Metrics.Core;
using Metrics.Json;

namespace AlveRia
{
    /// <summary>
    /// Handles control or status messages provided by implementer
    /// </summary>
    public abstract class ServiceManager : IServiceApi
    {
        /// <summary>
        /// Get the current metrics as JSON
        /// </summary>
        public Task<string> GetMetrics()
        {
            MetricData.MetricsData data = GetCurrentMetricsData();
            string metricsJson = JsonBuilderV2.BuildJson(data);
            return Task.FromResult(metricsJson);
        }

        protected MetricData.MetricsData GetCurrentMetricsData()
        {
            MetricsContext adv = Metric.Advanced;
            var dataProvider = adv.DataProvider;
            // Metric.Advanced is static, so every ServiceManager instance reports the same
            // process-wide snapshot.
            return dataProvider.CurrentMetricsData;
        }

        public Task<string> RunHealthCheck()
        {
            HealthStatus healthStatus = HealthChecks.GetStatus();
            string healthJson = JsonHealthChecks.BuildJson(healthStatus);
            return Task.FromResult(healthJson);
        }

        protected static void RegisterHealthCheck(HealthCheck check)
        {
            // Registration is global to the process, not tied to this instance.
            HealthChecks.RegisterHealthCheck(check);
        }
    }
}
