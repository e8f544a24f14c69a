/*
 * Exposes the printer service settings by forwarding each property and driver-property lookup to
 * the configuration object held by the UserConfig base. The base is given two factories, one for
 * the main config and one for a per-path JSON config, both built for the same product name.
 */
using AlveRia.Config;

namespace PrinterService.Config
{
    /// <summary>
    /// This concrete class of <see cref="UserConfig"/> is special in that it allows derived settings
    /// from a main config file (<see cref="PrinterServiceMainConfig"/>) to be overridden on a user
    /// granularity (by utilizing <see cref="JsonPrinterServiceConfig"/> config files).
    /// </summary>
    public class PrinterServiceUserConfig : UserConfig, IPrinterServiceConfig
    {
        private readonly IPrinterServiceConfig _config;

        /// <summary>
        /// The product name goes to both factories and to the base, so the main and per-user
        /// configs agree on it.
        /// </summary>
        public PrinterServiceUserConfig(string productName)
            : base(
                  () => new PrinterServiceMainConfig(productName),
                  path => new JsonPrinterServiceConfig(path, productName),
                  productName)
        {
            // Gives a typed view of the base's config object. The cast throws InvalidCastException
            // if the base holds a config that does not implement IPrinterServiceConfig.
            _config = (IPrinterServiceConfig)base._config;
        }

        /// <summary>
        /// Setters write straight through to the underlying config object, so a change here is
        /// visible to anyone else holding it.
        /// </summary>
        public string DriversDirectory
        {
            get => _config.DriversDirectory;
            set => _config.DriversDirectory = value;
        }

        public string PrinterDataPath
        {
            get => _config.PrinterDataPath;
            set => _config.PrinterDataPath = value;
        }

        public bool AutomaticallyAuthenticate
        {
            get => _config.AutomaticallyAuthenticate;
            set => _config.AutomaticallyAuthenticate = value;
        }

        public int DaysToStoreCachedPrinter
        {
            get => _config.DaysToStoreCachedPrinter;
            set => _config.DaysToStoreCachedPrinter = value;
        }

        public string DriverLoadList
        {
            get => _config.DriverLoadList;
            set => _config.DriverLoadList = value;
        }

        public int QuickRefreshIntervalInSec
        {
            get => _config.QuickRefreshIntervalInSec;
            set => _config.QuickRefreshIntervalInSec = value;
        }

        public int PollingInterval
        {
            get => _config.PollingInterval;
            set => _config.PollingInterval = value;
        }

        public int WaitIntervalInSec
        {
            get => _config.WaitIntervalInSec;
            set => _config.WaitIntervalInSec = value;
        }

        public int ImageCacheTimeToLiveInSec
        {
            get => _config.ImageCacheTimeToLiveInSec;
            set => _config.ImageCacheTimeToLiveInSec = value;
        }

        public bool? GetDriverBoolProperty(string driverName, string name)
        {
            return _config.GetDriverBoolProperty(driverName, name);
        }

        public double? GetDriverDoubleProperty(string driverName, string name)
        {
            return _config.GetDriverDoubleProperty(driverName, name);
        }

        public int IsolateSlowPluginTimeout
        {
            get => _config.IsolateSlowPluginTimeout;
            set => _config.IsolateSlowPluginTimeout = value;
        }

        public bool ReadOnlyPrinterDataFile
        {
            get => _config.ReadOnlyPrinterDataFile;
            set => _config.ReadOnlyPrinterDataFile = value;
        }
    }
}
