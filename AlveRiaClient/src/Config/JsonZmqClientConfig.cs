/*
 * Loads client transport settings from a JSON file in the user's local application data. It first
 * makes sure a fixed parent folder and a per-product folder exist. It then copies the product's
 * default JSON file to a per-client copy and builds the configuration from that copy. With no
 * default file it returns null.
 */
using System;
using System.IO;
using FX.Configuration;

namespace AlveRiaClient.Config
{
    internal class JsonZmqClientConfig : JsonConfiguration, IZmqClientConfig
    {
        private JsonZmqClientConfig(string configPath) : base(configPath)
        {
        }

        /// <summary>
        /// Each level is created only if missing, so repeated calls reuse the same folders and
        /// return the same path.
        /// </summary>
        public static string GetUserLocalPath(string productName)
        {
            string productPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            productPath = Path.Combine(productPath, "Brisavia");
            if (!Directory.Exists(productPath))
            {
                Directory.CreateDirectory(productPath);
            }

            productPath = Path.Combine(productPath, productName);
            if (!Directory.Exists(productPath))
            {
                Directory.CreateDirectory(productPath);
            }
            return productPath;
        }

        public static IZmqClientConfig LoadClientConfig(string productName, string clientId, bool cleanup)
        {
            string defaultConfigFile = Path.Combine(GetUserLocalPath(productName), productName + ".json");
            // The copy is named with the client id so clients of the same product each read their
            // own file.
            string tempConfigFile = Path.Combine(GetUserLocalPath(productName), productName + "_" + clientId + ".json");

            if (File.Exists(defaultConfigFile))
            {
                try
                {
                    // Overwrite is on, so a leftover copy from a previous run is replaced.
                    File.Copy(defaultConfigFile, tempConfigFile, true);
                    return new JsonZmqClientConfig(tempConfigFile);
                }
                finally
                {
                    // With cleanup, the finally block deletes the copy after construction, whether
                    // construction returned or threw.
                    if (cleanup)
                    {
                        File.Delete(tempConfigFile);
                    }
                }
            }
            else
            {
                return null;
            }
        }

        public string TransportProtocol { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public int EventPort { get; set; }
        public int WorkerPort { get; set; }
    }
}
