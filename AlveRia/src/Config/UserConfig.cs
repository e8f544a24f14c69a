/*
 * Builds the effective service configuration by layering a user's config.json over the defaults.
 * When that file exists, the defaults are serialized to JSON, the user's object is merged on top,
 * and the result is written to a temporary file. The supplied creator then turns that file into an
 * IServiceConfig. Without the file, or on any error, the default object is used as is. Every
 * property reads and writes through to whichever config was chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace AlveRia.Config
{
    public class UserConfig: IServiceConfig
    {
        protected readonly IServiceConfig _config;
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();


        public UserConfig(Func<DefaultServiceConfig> defaultConfigCreator, Func<string,IServiceConfig> jsonConfigCreator, string productName)
        {
            var defaultConfig = defaultConfigCreator();
            try
            {
                var userDataDir = Util.Util.GetUserDataPath(productName);
                var userConfigFilePath = Path.Combine(userDataDir, "config.json");

                if (File.Exists(userConfigFilePath))
                {
                    Logger.Info("Config file exists at: {0}", userConfigFilePath);
                    //convert both jsons to JObject
                    var defaultConfigJobject =
                        JObject.Parse(JsonConvert.SerializeObject(defaultConfig, Formatting.Indented));
                    var userConfigJsonObj = JObject.Parse(File.ReadAllText(userConfigFilePath));

                    // Nested objects merge key by key, while arrays are replaced. Example: default
                    // Transports ["zmq"] merged with user ["tcp"] gives ["tcp"]. A user object
                    // holding only ZmqTransport.Port keeps the default host and other ports.
                    defaultConfigJobject.Merge(userConfigJsonObj, new JsonMergeSettings
                    {
                        MergeArrayHandling = MergeArrayHandling.Replace
                    });
                    // The temporary file is deleted as soon as the creator returns, so the creator
                    // has to read it eagerly. If the creator throws, the file is left behind and
                    // the defaults are used.
                    var tempConfigFile = Path.GetTempFileName();
                    File.WriteAllText(tempConfigFile, defaultConfigJobject.ToString());

                    _config = jsonConfigCreator.Invoke(tempConfigFile);
                    File.Delete(tempConfigFile);

                }
                else
                {
                    Logger.Info("No config file found. Using default settings.");
                    _config = defaultConfig;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                _config = defaultConfig;
            }
        }

        public List<string> Transports
        {
            get => _config.Transports;
            set => _config.Transports = value;
        }
        public bool IsDynamic
        {
            get => _config.IsDynamic;
            set => _config.IsDynamic = value;
        }

        public int PortIncrement
        {
            get => _config.PortIncrement;
            set => _config.PortIncrement = value;
        }

        public int PortMax
        {
            get  => _config.PortMax;
            set => _config.PortMax = value;
        }
        public ZmqTransportConfig ZmqTransport
        {
            get => _config.ZmqTransport;
            set => _config.ZmqTransport = value;
        }
    }
}
