/*
 * Stores the driver configuration, currently a single environment URL, as indented JSON in
 * config.json under the user's local application data folder. The static constructor runs once
 * before first use. It creates the folder and writes the default config if there is no file yet.
 * It then moves the value from a config file in an older location, one folder up, into the new
 * file and deletes the old one. GetDriverConfig reads the file again on every call and falls back
 * to the production URL whenever the file is missing, unreadable or has no URL.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using PrinterDriverORIGIN.Models;

namespace PrinterDriverORIGIN.Services
{
    internal static class OriginConfigurationService
    {
        private static string localConfigDirectoryPath;

        private static string localConfigFilePath;
        /// <summary>
        /// Builds a new instance on each access, so changing a returned default cannot alter later
        /// ones.
        /// </summary>
        public static OriginDriverConfiguration DefaultConfig => new OriginDriverConfiguration()
        {
            EnvironmentUrl = ORIGINConstants.Environments[OriginEnvironment.Production]
        };

        static OriginConfigurationService()
        {
            localConfigDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brisavia", "PrinterService", "ORIGIN");
            localConfigFilePath = Path.Combine(localConfigDirectoryPath, "config.json");
            // This must run before the migration, because UpdateConfig writes into this folder and
            // reads the current file.
            InitDefaultConfig();
            ProcessBackwardCompatibility();
        }

        private static void InitDefaultConfig()
        {
            if (!Directory.Exists(localConfigDirectoryPath))
            {
                Directory.CreateDirectory(localConfigDirectoryPath);
            }

            if (!File.Exists(localConfigFilePath))
            {
                var data = JsonConvert.SerializeObject(DefaultConfig, Formatting.Indented);
                File.WriteAllText(localConfigFilePath, data);
            }
        }

        private static void ProcessBackwardCompatibility()
        {
            var oldLocalConfigFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brisavia", "PrinterService", "config.json");
            if (File.Exists(oldLocalConfigFilePath))
            {
                using (var sr = new StreamReader(oldLocalConfigFilePath))
                {
                    // A legacy file without ServiceENV gives a null URL, which UpdateConfig
                    // replaces with the stored value, so the new file keeps what it had.
                    var oldConfigData = JsonConvert.DeserializeObject<OriginLegacyConfig>(sr.ReadToEnd());
                    UpdateConfig(new OriginDriverConfiguration()
                    {
                        EnvironmentUrl = oldConfigData.ServiceENV
                    });
                }

                // The old file is deleted only after its value has been written into the new
                // location.
                File.Delete(oldLocalConfigFilePath);
            }
        }

        /// <summary>
        /// Merges rather than replaces: a null EnvironmentUrl in the argument keeps the URL already
        /// stored, and the whole file is then rewritten.
        /// </summary>
        private static void UpdateConfig(OriginDriverConfiguration config)
        {
            var currentConfig = GetDriverConfig();
            var data = JsonConvert.SerializeObject(new OriginDriverConfiguration()
            {
                EnvironmentUrl = config.EnvironmentUrl ?? currentConfig.EnvironmentUrl,
            }, Formatting.Indented);

            File.WriteAllText(localConfigFilePath, data);
        }

        public static OriginDriverConfiguration GetDriverConfig()
        {
            var drivingConfig = DefaultConfig;
            if (File.Exists(localConfigFilePath))
            {
                using (var sr = new StreamReader(localConfigFilePath))
                {
                    var savedConfig = sr.ReadToEnd();
                    try
                    {
                        drivingConfig = JsonConvert.DeserializeObject<OriginDriverConfiguration>(savedConfig);
                        // A file that holds JSON null or has no EnvironmentUrl is treated the same
                        // as a missing file.
                        if (drivingConfig == null || drivingConfig.EnvironmentUrl == null)
                        {
                            drivingConfig = DefaultConfig;
                        }
                    }
                    catch
                    {
                        // If something went wrong while reading the configuration from file - use default behavior
                        drivingConfig = DefaultConfig;
                    }
                }
            }

            return drivingConfig;
        }
    }
}
