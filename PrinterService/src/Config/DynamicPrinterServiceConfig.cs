using AlveRia.Config;

namespace PrinterService.Config
{
    /**
    * Configuration for Printer Service.
    */
    public class DynamicPrinterServiceConfig : DynamicServiceConfig<IPrinterServiceConfig>, IPrinterServiceConfig
    {
        /// <summary>
        /// Every setter here discards its value, and every read goes through to BaseConfig, so
        /// changes must be made in the base config.
        /// </summary>
        public DynamicPrinterServiceConfig(IPrinterServiceConfig baseConfig, string productName) : base(baseConfig, productName) { }
        /// <see cref="IPrinterServiceConfig"/>
        public string DriversDirectory { get => BaseConfig.DriversDirectory; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public string PrinterDataPath { get => BaseConfig.PrinterDataPath; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public bool AutomaticallyAuthenticate { get => BaseConfig.AutomaticallyAuthenticate; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public int DaysToStoreCachedPrinter { get => BaseConfig.DaysToStoreCachedPrinter; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public string DriverLoadList { get => BaseConfig.DriverLoadList; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public int QuickRefreshIntervalInSec { get => BaseConfig.QuickRefreshIntervalInSec; set { } }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int PollingInterval { get => BaseConfig.PollingInterval; set { } }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int WaitIntervalInSec { get => BaseConfig.WaitIntervalInSec; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public int ImageCacheTimeToLiveInSec { get => BaseConfig.ImageCacheTimeToLiveInSec; set { } }

        /// <summary>
        /// Per-driver lookups are passed to the base config unchanged.
        /// </summary>
        public bool? GetDriverBoolProperty(string driverName, string name)
        {
            return BaseConfig.GetDriverBoolProperty(driverName, name);
        }

        public double? GetDriverDoubleProperty(string driverName, string name)
        {
            return BaseConfig.GetDriverDoubleProperty(driverName, name);
        }

        /// <see cref="IPrinterServiceConfig"/>
        public int IsolateSlowPluginTimeout { get => BaseConfig.IsolateSlowPluginTimeout; set { } }

        /// <see cref="IPrinterServiceConfig"/>
        public bool ReadOnlyPrinterDataFile { get => BaseConfig.ReadOnlyPrinterDataFile; set { } }

    }
}
