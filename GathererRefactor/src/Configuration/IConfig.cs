/*
 * Contract for the gatherer's settings: reporting API, error tracking, printer-service startup
 * waits, concurrency, update interval, feature switches, data directories and identifiers. Every
 * property is settable, and the container shares one instance among all consumers.
 */
using System;

namespace GathererRefactor.Configuration
{
    public interface IConfig
    {
        OnDemandGatherer OnDemandGatherer { get; set; }
        ReportingApiConfig ReportingApi { get; set; }
        RaygunConfig Raygun { get; set; }
        ErrorTrackerConfig ErrorTrackerConfig { get; set; }

        /// <summary>
        /// Config builds this path from DataDir and ignores any value that is set.
        /// </summary>
        string PrinterLogFilesDirectory { get; set; }

        int PrinterServiceStartupTime { get; set; }
        int PrinterServiceOnDemandWaitTimeMs { get; set; }
        int PrinterServiceOnDemandMaxTries { get; set; }
        /// <summary>
        /// Config's getter never returns less than 1, whatever value is set.
        /// </summary>
        int ConcurrencyLevel { get; set; }
        double UpdateInterval { get; set; }
        bool IsOfflineModeEnabled { get; set; }
        bool IsPersonalizedAnalyticsEnabled { get; set; }
        bool IsLogProcessingEnabled { get; set; }


        string CommonDataDir { get; set; }
        string DataDir { get; set; }
        string AccountId { get; set; }
        String InstallationId { get; set; }

        Boolean IsStartedByPrintServer { get; set; }
        
        Boolean IsStartedByInsight { get; set; }
        
        string DebugDestinationFilesPath { get; set; }

    }
}
