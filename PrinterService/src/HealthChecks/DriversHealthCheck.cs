/*
 * Captures the number and names of the loaded plugin managers once, registers itself, and on each
 * check reports unhealthy when that count was zero, otherwise healthy with the count and the
 * names.
 */
using System.Collections.Generic;
using Metrics;
using Metrics.Core;

namespace PrinterService.HealthChecks
{
    class DriversHealthCheck : HealthCheck
    {
        private readonly int _driversLoaded;
        private readonly List<string> _driverNames = new List<string>();
        
        public DriversHealthCheck(List<IPluginPrinterManager> drivers) : base("DriversHealthCheck")
        {
            // Taken once at construction, so later changes to the list that was passed in are not
            // seen.
            _driversLoaded = drivers.Count;
            foreach (var manager in drivers)
            {
                _driverNames.Add(manager.Name);
            }
            global::Metrics.HealthChecks.RegisterHealthCheck(this);
        }
            
        protected override HealthCheckResult Check()
        {
            // No drivers were loaded, something is wrong
            if (_driversLoaded == 0)
            {
                return HealthCheckResult.Unhealthy("No printer drivers were loaded.");
            }
            // For example, drivers named A and B give the text "2 printer drivers successfully
            // loaded:" followed by a newline and "A,B".
            return HealthCheckResult.Healthy($"{_driversLoaded} printer drivers successfully loaded: \n" + string.Join(",", _driverNames));
        }
    }
}
