/*
 * Reads a JSON config file into a JObject once at construction, lets callers read or change its
 * DriverLoadList string array in memory, and writes the whole object back to the same path on
 * Save. An empty path or a missing file leaves _config null; after that, reads return null or an
 * empty list, and updates and saves log an error and return false. GetDriverLoadList sees changes
 * at once, but they reach disk only through Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace PrinterServiceConfigEditor
{
    internal class ConfigEditor
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private const string DriverLoadListPropertyName = "DriverLoadList";

        private readonly JObject _config;
        private readonly string _configFilePath;

        public ConfigEditor()
        {
            // The default location is config.json inside the directory that Util.GetUserDataPath
            // returns for "PrinterService".
            _configFilePath = Path.Combine(Util.GetUserDataPath("PrinterService"), "config.json");
            _config = GetJsonConfig(_configFilePath);
        }

        public ConfigEditor(string configFilePath)
        {
            _configFilePath = configFilePath;
            _config = GetJsonConfig(configFilePath);
        }

        public string GetJsonConfig()
        {
            return _config?.ToString();
        }

        public List<string> GetDriverLoadList()
        {
            if (_config == null)
            {
                Logger.Error("JSON config file has not been parsed");
                return new List<string>();
            }

            // JObject property names are unique, so the loop returns on its first and only match;
            // without the property the result is an empty list.
            foreach (var property in _config.Properties().Where(property => property.Name == DriverLoadListPropertyName))
            {
                return JsonConvert.DeserializeObject<List<string>>(property.Value.ToString());
            }
            return new List<string>();
        }

        public bool UpdateDriverLoadList(string driverName, DriverLoadListOperations operation = DriverLoadListOperations.Add)
        {
            if (_config == null)
            {
                Logger.Error("JSON config file has not been parsed");
                return false;
            }
            if (string.IsNullOrEmpty(driverName))
            {
                Logger.Error("null or empty driver name specified: {0}", driverName);
                return false;
            }

            var updated = false;
            // If the config has no DriverLoadList property, the loop body never runs and updated
            // stays false, so nothing changes and the caller sees failure.
            foreach (var property in _config.Properties().Where(property => property.Name == DriverLoadListPropertyName))
            {
                var driverList = JsonConvert.DeserializeObject<List<string>>(property.Value.ToString());
                switch (operation)
                {
                    case DriverLoadListOperations.Add:
                        // Add appends even when the name is already listed, so adding "x" twice
                        // gives two "x" entries.
                        driverList.Add(driverName);
                        break;
                    case DriverLoadListOperations.Remove:
                        // List.Remove drops only the first matching entry and does nothing when
                        // the name is absent; the method still returns true in that case.
                        driverList.Remove(driverName);
                        break;
                    default:
                        Logger.Error("Invalid operation specified: {0}", operation);
                        return false;
                }
                // The serialized array is stored back into the same property, so the next
                // GetDriverLoadList call deserializes the updated list.
                property.Value = JsonConvert.SerializeObject(driverList.ToArray());
                updated = true;
            }
            return updated;
        }

        public bool Save()
        {
            if (_config == null)
            {
                Logger.Error("JSON config file has not been parsed");
                return false;
            }

            var result = false;
            try
            {
                // JToken.ToString produces indented JSON that replaces the whole file; any IO
                // exception is logged and becomes a false result.
                File.WriteAllText(_configFilePath, _config.ToString());
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception while saving JSON config file");
            }
            return result;
        }

        private static JObject GetJsonConfig(string configFilePath)
        {
            if (string.IsNullOrEmpty(configFilePath))
            {
                Logger.Error("null or empty config file path specified: {0}", configFilePath);
                return null;
            }

            var configFile = new FileInfo(configFilePath);
            // Malformed JSON makes JObject.Parse throw out of the constructor rather than yielding
            // null.
            return configFile.Exists ? JObject.Parse(File.ReadAllText(configFile.FullName)) : null;
        }
    }
}
