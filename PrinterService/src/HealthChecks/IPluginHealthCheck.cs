namespace PrinterService.HealthChecks
{
    /// <summary> Indicator of whether a plugin has been handling requests recently.</summary>
    public interface IPluginHealthCheck
    {
        /// <summary> Gets a value indicating whether indicator of whether the plugins is healthy. </summary>
        bool Healthy { get; }

        /// <summary> indicate that the plugin is healthy without doing the work. </summary>
        void MarkAsHealthy();

        /// <summary>Define the start of a plugin request.  Record the time.</summary>
        void Start();

        /// <summary>Mark the request as having completed successfully.</summary>
        void ReportCompletion();
    }
}
