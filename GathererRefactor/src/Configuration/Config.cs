using System;
using System.IO;
using Newtonsoft.Json;

namespace GathererRefactor.Configuration
{
    public class Config : IConfig
    {
        public Config()
        {
            ErrorTrackerConfig = new ErrorTrackerConfig();
            ReportingApi = new ReportingApiConfig();
            OnDemandGatherer = new OnDemandGatherer();
            // 600000 ms is 10 minutes, the startup timeout for the printer service.
            PrinterServiceStartupTime = 600000; // 10 minutes because the service is blocking and needs to check for updates
            PrinterServiceOnDemandWaitTimeMs = 1000; // a second
            // Together with the 1000 ms wait above, 60 tries gives about 60 seconds in total
            // before giving up.
            PrinterServiceOnDemandMaxTries = 60; // 60 tries will wait for 1 minute total
            ConcurrencyLevel = 2;
            // One day in milliseconds, 86,400,000.
            UpdateInterval = TimeSpan.FromDays(1).TotalMilliseconds;
            IsOfflineModeEnabled = false;
            IsPersonalizedAnalyticsEnabled = true;
            IsLogProcessingEnabled = true;
            InstallationId = null;
            IsStartedByPrintServer = false;
            IsStartedByInsight = false;
        }

        public string CommonDataDir { get; set; }

        public string DataDir {get; set;}

        public ReportingApiConfig ReportingApi { get; set; }
        [Obsolete("This is replaced by ErrorTrackerConfig")] public RaygunConfig Raygun { get; set; }
        public ErrorTrackerConfig ErrorTrackerConfig { get; set; }

        public double UpdateInterval { get; set; }

        public bool IsOfflineModeEnabled { get; set; }
        public bool IsLogProcessingEnabled { get; set; }

        public bool IsPersonalizedAnalyticsEnabled { get; set; }

        /// <summary>
        /// Timeout value for server in milliseconds.
        /// It needs to be long because the printer can take several minutes to startup
        /// </summary>
        public int PrinterServiceStartupTime { get; set; }

        /// <summary>
        /// This goes along with PrinterServiceOnDemandMaxTries to define how we should wait for the edge to startup
        /// </summary>
        public int PrinterServiceOnDemandWaitTimeMs { get; set; }

        /// <summary>
        /// This goes along with PrinterServiceOnDemandWaitTimeMs to define how we should wait for the edge to startup
        /// </summary>
        public int PrinterServiceOnDemandMaxTries { get; set; }

        public string AccountId { get; set; }
        public String InstallationId { get; set; }

        public Boolean IsStartedByPrintServer { get; set; }

        public Boolean IsStartedByInsight { get; set; }

        public string DebugDestinationFilesPath { get; set; }

        public OnDemandGatherer OnDemandGatherer { get; set; }
        /// <summary>
        /// Raw backing value; reads always go through the getter below, which clamps it.
        /// </summary>
        private int _concurrencyLevel;

        public int ConcurrencyLevel {
            // our reporting api can only handle 1 file at a time so this prevents accidental badness
            get => Math.Max(_concurrencyLevel, 1);
            set => _concurrencyLevel = value;
        }

        /// <summary>
        /// Always derived from DataDir, so setting it has no effect, and reading it throws if
        /// DataDir is null.
        /// </summary>
        public string PrinterLogFilesDirectory
        {
            get => Path.Combine(DataDir, "printerLogs");
            set { }
        }
    }

    public static class ConfigExtensions
    {
        /// <summary>
        /// Makes common.json the single source of the installation id: an id stored there always
        /// overrides the one in config, and a new one is created only when the file holds none.
        /// </summary>
        public static void EnsureInstallationIdCreatedOrThrow(this IConfig config)
        {
            var log = log4net.LogManager.GetLogger(typeof(ConfigExtensions));
            var fileService = new Util.FileService();
            // A fresh GUID is generated on every call, but it is used only when common.json has no
            // id yet.
            var newGatheredId = Guid.NewGuid().ToString();   
            var commonFile = Path.Combine(config.CommonDataDir, "common.json");
            var gathererCommonConfiguration = fileService.Exists(commonFile)
                    ? JsonConvert.DeserializeObject<CommonConfig>(fileService.ReadAllText(commonFile))
                    : new CommonConfig();
            
            // This branch also runs when common.json exists but has a null InstallationId, and
            // then it rewrites the file.
            if (gathererCommonConfiguration.InstallationId == null)
            {
                gathererCommonConfiguration.InstallationId = newGatheredId;
                var content = JsonConvert.SerializeObject(gathererCommonConfiguration);
                log.Info($"New InstallationId {newGatheredId} being written to {commonFile}");
                var dir = Path.GetDirectoryName(commonFile);

                if (dir != null)
                {
                    // Creates the folder first, because the write below fails if the directory is
                    // missing.
                    Directory.CreateDirectory(dir);
                }
                else
                {
                    log.Info($"Cannot get base path for {commonFile}");
                }

                // If this write throws, config.InstallationId stays unchanged, so a failure
                // surfaces as an exception.
                fileService.WriteAllText(commonFile, content);
                config.InstallationId = newGatheredId;
            }
            else
            {
                var commonInstallationId = gathererCommonConfiguration.InstallationId;
                // The id stored on disk wins over whatever config was loaded with.
                if (config.InstallationId != commonInstallationId)
                {
                    config.InstallationId = commonInstallationId;
                }
            }

            log.Info($"Using InstallationId: {config.InstallationId}");
        }        
    }
}
