/*
 * Reads the printer service settings from a JSON configuration file through the JsonServiceConfig
 * base. Each setting carries a ConfigProperty attribute that names its key and default value.
 * Per-driver settings sit in a nested dictionary of driver name to setting name to string. Static
 * helpers look a setting up there and parse it into a nullable bool or double.
 */
using AlveRia.Config;
using FX.Configuration;
using System.Collections.Generic;

namespace PrinterService.Config
{
    /// <summary>
    /// An implementation of <see cref="IServiceConfig"/> that works with JSON configuration files.
    /// </summary>
    public class JsonPrinterServiceConfig : JsonServiceConfig, IPrinterServiceConfig
    {
        /// <summary>
        /// ProductName is assigned after the base constructor runs, so the argument replaces any
        /// value set during base construction.
        /// </summary>
        public JsonPrinterServiceConfig(string configFilePath, string productName)
            : base(configFilePath)
        {
            ProductName = productName;
        }

        [ConfigProperty(Key = "ProductName", DefaultValue = "")]
        public string ProductName
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to null, which the lookup helpers treat as having no driver settings.
        /// </summary>
        [ConfigProperty(Key = "DriverProperties", DefaultValue = null)]
        public Dictionary<string, Dictionary<string, string>> DriverProperties
        {
            get;
            set;
        }

        [ConfigProperty(Key = "DriversDirectory", DefaultValue = "")]
        public string DriversDirectory
        {
            get;
            set;
        }

        [ConfigProperty(Key = "PrinterDataPath", DefaultValue = "")]
        public string PrinterDataPath
        {
            get;
            set;
        }

        [ConfigProperty(Key = "AutomaticallyAuthenticate", DefaultValue = true)]
        public bool AutomaticallyAuthenticate
        {
            get;
            set;
        }

        [ConfigProperty(Key = "DaysToStoreCachedPrinter", DefaultValue = 7)]
        public int DaysToStoreCachedPrinter
        {
            get;
            set;
        }

        /// <summary>
        /// Drivers are listed by DLL name as a JSON array, for example "['PrinterDriverFDM']".
        /// </summary>
        [ConfigProperty(Key = "DriverLoadList", DefaultValue = "[]")]
        public string DriverLoadList
        {
            get;
            set;
        }

        /// <summary>
        /// The key comes from nameof, so renaming the property also changes the key expected in the
        /// JSON file.
        /// </summary>
        [ConfigProperty(
           Key = nameof(QuickRefreshIntervalInSec),
           DefaultValue = 15)]
        public int QuickRefreshIntervalInSec
        {
            get;
            set;
        }

        [ConfigProperty(
           Key = nameof(PollingInterval),
           DefaultValue = 60)]
        public int PollingInterval
        {
            get;
            set;
        }

        [ConfigProperty(
            Key = nameof(WaitIntervalInSec),
            DefaultValue = 2
            )]
        public int WaitIntervalInSec
        {
            get;
            set;
        }

        [ConfigProperty(
            Key = nameof(ImageCacheTimeToLiveInSec),
            DefaultValue = 10
        )]
        public int ImageCacheTimeToLiveInSec
        {
            get;
            set;
        }

        [ConfigProperty(
            Key = nameof(ReadOnlyPrinterDataFile),
            DefaultValue = false)]
        public bool ReadOnlyPrinterDataFile
        {
            get;
            set;
        }

        /// <summary>
        /// The instance wrappers pass the current DriverProperties to the static helpers below.
        /// </summary>
        public bool? GetDriverBoolProperty(string driverName, string name)
        {
            return GetDriverBoolProperty(DriverProperties, driverName, name);
        }

        public double? GetDriverDoubleProperty(string driverName, string name)
        {
            return GetDriverDoubleProperty(DriverProperties, driverName, name);
        }

        [ConfigProperty(
            Key = nameof(IsolateSlowPluginTimeout),
            DefaultValue = 30000)]
        public int IsolateSlowPluginTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case. A missing value or any other
        /// text yields null rather than false.
        /// </summary>
        public static bool? GetDriverBoolProperty(
            Dictionary<string, Dictionary<string, string>> properties,
            string driverName,
            string name)
        {
            if (!bool.TryParse(GetDriverProperty(properties, driverName, name), out bool value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// double.TryParse uses the current culture's number format, so whether text such as "1,5"
        /// or "1.5" parses depends on the machine's culture. Failure yields null.
        /// </summary>
        public static double? GetDriverDoubleProperty
            (Dictionary<string, Dictionary<string, string>> properties,
             string driverName,
             string name)
        {
            if (!double.TryParse(GetDriverProperty(properties, driverName, name), out double value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Returns null at the first missing level: no dictionary, an empty one, an unknown driver,
        /// an empty driver map, an unknown name, or an empty value. A null driverName or name given
        /// to a non-empty dictionary throws ArgumentNullException from TryGetValue.
        /// </summary>
        public static string GetDriverProperty(
            Dictionary<string, Dictionary<string, string>> properties,
            string driverName,
            string name)
        {
            if (properties == null || properties.Count == 0)
            {
                return null;
            }

            if (!properties.TryGetValue(driverName, out Dictionary<string, string> driverProperties))
            {
                return null;
            }

            if (driverProperties == null || driverProperties.Count == 0)
            {
                return null;
            }

            if (!driverProperties.TryGetValue(name, out string value))
            {
                return null;
            }

            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            return value;
        }
    }
}
