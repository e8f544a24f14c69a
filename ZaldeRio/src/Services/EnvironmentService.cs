/*
 * Keeps one ConnectivityModel per ConnectivityIssuer in memory and mirrors the whole map to a JSON
 * file under CommonConsts.PERSISTENT_RESOURCES_PATH. ImportEnvironmentSettings replaces the map
 * only when the file parses to a non-empty set of models with no null property; otherwise it just
 * logs a warning. AddConnection updates one entry and rewrites the file, and GetEnvironmentModel
 * serves lookups, throwing for an issuer with no entry. Import and Export return the instance so
 * calls can be chained.
 */
using Newtonsoft.Json;
using ZaldeRio.Common;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.LoggerWrapper;

namespace ZaldeRio.Services
{
    public class EnvironmentService : IEnvironmentService
    {
        /// <summary>
        /// Starts empty, so every GetEnvironmentModel call throws until an import succeeds or
        /// AddConnection runs.
        /// </summary>
        private Dictionary<ConnectivityIssuer, ConnectivityModel> settings = new Dictionary<ConnectivityIssuer, ConnectivityModel>();

        public EnvironmentService()
        {
        }

        /// <summary>
        /// Import environment configuration settings from file at "Enviorment Setting file path"
        /// </summary>
        public IEnvironmentService ImportEnvironmentSettings()
        {
            // Creates the directory first, which does nothing if it already exists. The file path
            // is built by plain concatenation, so the directory constant must end with a
            // separator.
            Directory.CreateDirectory(CommonConsts.PERSISTENT_RESOURCES_PATH);
            string path = CommonConsts.PERSISTENT_RESOURCES_PATH + CommonConsts.ENVIORMENT_SETTINGS_FILE_NAME;
            try
            {
                // A missing or locked file throws here and lands in the catch, leaving settings as
                // they were.
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                using (var reader = new StreamReader(stream))
                {
                    Dictionary<ConnectivityIssuer, ConnectivityModel> result = JsonConvert.DeserializeObject<Dictionary<ConnectivityIssuer, ConnectivityModel>>(reader.ReadToEnd());

                    if (result == null || result.Count == 0)
                    {
                        throw new Exception("Environment Settings " + path + " is empty.");
                    }

                    // Reflection checks every public property of each model. For example, one
                    // model with a null DownloadCsvUrl makes Any true, makes All false, and
                    // rejects the whole file. Value-type properties are boxed and never null, so
                    // only reference-type ones can fail the check.
                    bool containsAllValues = result.Select(data => data.Value.GetType().GetProperties().Any(property => property.GetValue(data.Value) == null))
                        .All(hasNull => !hasNull);

                    if (!containsAllValues)
                    {
                        throw new Exception("Environment Settings " + path + " is invalid or missing data.");
                    }

                    settings = result;

                    Logger.Instance.Info("Environment Settings " + path + " imported successfully.");
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Warn("Failed to load environment settings: "+e.Message);
            }
            return this;
        }

        /// <summary>
        /// Export environment settings to file at "Enviorment Setting file path"
        /// </summary>
        public IEnvironmentService ExportEnvironmentSettings()
        {
            try
            {
                string path = CommonConsts.PERSISTENT_RESOURCES_PATH + CommonConsts.ENVIORMENT_SETTINGS_FILE_NAME;

                // FileMode.Create truncates any existing file, so the file ends up holding exactly
                // the current in-memory map.
                using (var stream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
                using (var writer = new StreamWriter(stream))
                using (JsonWriter jsonWriter = new JsonTextWriter(writer))
                {
                    jsonWriter.Formatting = Formatting.Indented;
                    JsonSerializer serializer = new JsonSerializer();

                    serializer.Serialize(jsonWriter, settings);

                    Logger.Instance.Info("Environment Settings saved to: " + path);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Warn("Failed to export environment settings: " + e.Message);
            }
            return this;
        }

        /// <summary>
        /// Add a new connection to have a new environment model per issuer
        /// </summary>
        /// <param name="model"></param>
        public void AddConnection(ConnectivityModel model)
        {
            // The indexer adds or replaces, so a second model for the same issuer overwrites the
            // first.
            settings[model.Issuer] = model;

            Logger.Instance.Info($"Environment configuration saved for - {model}");

            // Export failures are only logged, so the in-memory change stays even when the file
            // write fails.
            ExportEnvironmentSettings();
        }

        /// <summary>
        /// Return the environment model for the corresponding issuer
        /// </summary>
        /// <param name="issuer"></param>
        /// <returns></returns>
        public ConnectivityModel GetEnvironmentModel(ConnectivityIssuer issuer)
        {
            if (!settings.ContainsKey(issuer))
            {
                Logger.Instance.Error($"Issuer {issuer} trying to retrieve not provided configuration.");
                throw new SystemException($"Issuer {issuer} trying to retrieve not provided configuration.");
            }

            return settings[issuer];
        }
    }
}
