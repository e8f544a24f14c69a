// Stand-in for Metrics.NET's health checks: a process-wide registry of named checks run on demand.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Metrics.Core;

namespace Metrics
{
    public struct HealthCheckResult
    {
        private HealthCheckResult(bool isHealthy, string message)
        {
            IsHealthy = isHealthy;
            Message = message;
        }

        public bool IsHealthy { get; }
        public string Message { get; }

        public static HealthCheckResult Healthy(string message = "OK") => new HealthCheckResult(true, message);

        public static HealthCheckResult Unhealthy(string message = "FAILED") => new HealthCheckResult(false, message);
    }

    /// <summary>
    /// A check registered under a name already taken replaces the earlier one.
    /// </summary>
    public static class HealthChecks
    {
        private static readonly ConcurrentDictionary<string, HealthCheck> Checks = new ConcurrentDictionary<string, HealthCheck>();

        public static void RegisterHealthCheck(HealthCheck healthCheck)
        {
            Checks[healthCheck.Name] = healthCheck;
        }

        public static HealthStatus GetStatus()
        {
            return new HealthStatus(Checks.Values.OrderBy(c => c.Name).Select(c => c.Execute()).ToArray());
        }
    }

    public struct HealthStatus
    {
        public HealthStatus(HealthCheck.Result[] results)
        {
            Results = results;
            IsHealthy = results.All(r => r.Check.IsHealthy);
        }

        public bool IsHealthy { get; }
        public HealthCheck.Result[] Results { get; }
    }
}

namespace Metrics.Core
{
    public abstract class HealthCheck
    {
        protected HealthCheck(string name)
        {
            Name = name;
        }

        public string Name { get; }

        protected abstract HealthCheckResult Check();

        /// <summary>
        /// A check that throws is reported unhealthy with the exception's message.
        /// </summary>
        public Result Execute()
        {
            try
            {
                return new Result(Name, Check());
            }
            catch (Exception e)
            {
                return new Result(Name, HealthCheckResult.Unhealthy(e.GetType().Name + ": " + e.Message));
            }
        }

        public struct Result
        {
            public Result(string name, HealthCheckResult check)
            {
                Name = name;
                Check = check;
            }

            public string Name { get; }
            public HealthCheckResult Check { get; }
        }
    }
}
