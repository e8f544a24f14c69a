using Common.LoggerWrapper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Common.Shared
{
    /// <summary>
    /// Maps an appSettings key holding a directory, which may contain placeholders, to a database
    /// or data path beneath that directory.
    /// </summary>
    public class DatabasesPathHelper : IDatabasesPathHelper
    {
        private const string ClientDatabasePath = @"Databases\";
        private const string defaultDatabaseName = "Studio.sqlite";
        private const string defaultBackupDatabaseName = "Studio_backup.sqlite";
        //PolyJet constants.
        private const string PolyJetClientDatabasePath = @"ClientDB\Studio.sqlite";
        private const string PolyJetClientDatabaseBackupPath = @"ClientDB\Studio_backup.sqlite";
        private const string PolyJetServerDatabasePath = @"ServerDB\Studio.sqlite";
        private const string PolyJetServerDatabaseBackupPath = @"ServerDB\Studio_backup.sqlite";

        public string DefaultDatabaseName
        {
            get { return defaultDatabaseName; }
        }

        /// <summary>
        /// Resolves the service working directory path in accordance with the given configuration key.
        /// </summary>
        /// <param name="configurationKey">Configuration key</param>
        /// <returns>Service working directory path.</returns>
        public string GetPolyJetServiceDataPath(string configurationKey)
        {
            // An empty postfix returns the configured directory itself. No file check applies, so
            // throwIfMissing is false.
            return ResolvePathWithConfigurationFile(configurationKey, "", false);
        }

        /// <summary>
        /// Resolves the database file path in accordance with the given configuration key.
        /// </summary>
        /// <param name="configurationKey">Configuration key</param>
        /// <returns>Database file path.</returns>
        public string GetPolyJetClientDatabasePath(string configurationKey)
        {
            return ResolvePathWithConfigurationFile(configurationKey, PolyJetClientDatabasePath);
        }

        /// <summary>
        /// Resolves the backup database file path in accordance with the given configuration key.
        /// </summary>
        /// <param name="configurationKey">Configuration key</param>
        /// <returns>Backup database file path.</returns>
        public string GetPolyJetClientDatabaseBackupPath(string configurationKey)
        {
            // A backup file may not exist yet, so its absence is not an error here.
            return ResolvePathWithConfigurationFile(configurationKey, PolyJetClientDatabaseBackupPath, false);
        }

        /// <summary>
        /// Resolves the database file path in accordance with the given configuration key.
        /// </summary>
        /// <param name="configurationKey">Configuration key</param>
        /// <returns>Database file path.</returns>
        public string GetPolyJetServerDatabasePath(string configurationKey)
        {
            return ResolvePathWithConfigurationFile(configurationKey, PolyJetServerDatabasePath);
        }

        /// <summary>
        /// Resolves the backup database file path in accordance with the given configuration key.
        /// </summary>
        /// <param name="configurationKey">Configuration key</param>
        /// <returns>Backup database file path.</returns>
        public string GetPolyJetServerDatabaseBackupPath(string configurationKey)
        {
            return ResolvePathWithConfigurationFile(configurationKey, PolyJetServerDatabaseBackupPath, false);
        }

        /// <summary>
        /// Resolves the given path in accordance with the given configuration key.
        /// </summary>
        /// <param name="configurationKey">Configuration key</param>
        /// <param name="postfixPath">Relative path to data</param>
        /// <returns>Referenced path.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="KeyNotFoundException">Configuration key was not found</exception>
        /// <exception cref="InvalidOperationException">Could not resolve directory</exception>
        /// <exception cref="DirectoryNotFoundException">Could not find specified directory</exception>
        private string ResolvePathWithConfigurationFile(string configurationKey, string postfixPath, bool throwIfMissing = true)
        {
            // A missing key, a blank value, or a directory that does not exist are always fatal.
            // Only the final file check honours throwIfMissing.
            if (ConfigurationManager.AppSettings.AllKeys.Contains(configurationKey) == false)
            {
                Logger.Instance.Fatal("Could not find configuration key {0} in current ConfigurationManager.");
                throw new KeyNotFoundException(configurationKey);
            }

            var relativeDirectoryPath = ConfigurationManager.AppSettings[configurationKey];
            if (string.IsNullOrWhiteSpace(relativeDirectoryPath))
            {
                Logger.Instance.Fatal("Relative path in configuration file is null or empty.");
                throw new ArgumentNullException();
            }

            relativeDirectoryPath = relativeDirectoryPath.ResolvePath();

            if (!Directory.Exists(relativeDirectoryPath))
            {
                Logger.Instance.Fatal("Relative path does not exists. Current directory is: {0}", new[] { Directory.GetCurrentDirectory() });
                throw new DirectoryNotFoundException(relativeDirectoryPath);
            }

            var result = Path.Combine(relativeDirectoryPath, postfixPath);
            result.ResolvePath();

            if (throwIfMissing && File.Exists(result) == false)
            {
                // A postfix ending in a backslash names a directory. An existing directory then
                // satisfies the check in place of a file.
                if (postfixPath.EndsWith("\\") == false || Directory.Exists(result) == false)
                {
                    Logger.Instance.Fatal("File/Directory {0} wasn't found.", new[] { result });
                    throw new FileNotFoundException(result);
                }
            }
            // Reached with a missing directory postfix only when throwIfMissing is false, because
            // the check above would otherwise have thrown. It logs a warning but still returns the
            // path.
            if (File.Exists(result) == false && postfixPath.EndsWith("\\") && Directory.Exists(result) == false)
            {
                Logger.Instance.Warn("File {0} wasn't found.", new[] { result });
            }

            return result;
        }
    }
}
