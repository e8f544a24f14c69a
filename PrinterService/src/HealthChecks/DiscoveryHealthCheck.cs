/*
 * Reports a driver's discovery as unhealthy whenever IsDiscoveryRunning returns false at check
 * time, and registers itself with the Metrics health-check registry when it is built.
 */
using Metrics;
using Metrics.Core;

namespace PrinterService.HealthChecks
{
    class DiscoveryHealthCheck : HealthCheck
    {
        private readonly IPrinterDriver _driver;

        /// <summary>
        /// The check's name is the driver's name followed by DiscoveryHealthCheck, so a driver
        /// named X gives XDiscoveryHealthCheck.
        /// </summary>
        public DiscoveryHealthCheck(IPrinterDriver driver) : base(driver.Name + "DiscoveryHealthCheck")
        {
            _driver = driver;
            global::Metrics.HealthChecks.RegisterHealthCheck(this);
        }
            
        protected override HealthCheckResult Check()
        {
            if (!_driver.IsDiscoveryRunning())
            {
                return HealthCheckResult.Unhealthy($"{_driver.Name} discovery not working");
            }
            return HealthCheckResult.Healthy();
        }
    }
}
