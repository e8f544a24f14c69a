using AlveRia.Config;

namespace PrinterService.Config
{
    public interface IPrinterServiceConfig : IServiceConfig
    {
        /// <summary>
        /// Folder scanned for printer driver plugins.
        /// </summary>
        string DriversDirectory { get; set; }

        /// <summary>
        /// This is the full path to where you want the printer data file to go.  The file name is
        /// to be printerData.json.  The printer service will create the folders if they don't
        /// already exist.  Note to be safe please use '/' instead of '\' in the path.
        ///
        /// If you don't specify this the default will be, C$\ProgramData\Brisavia\Insight\Config
        /// </summary>
        /// Note: Path should not include '\'.  Please use '/' instead.
        string PrinterDataPath { get; set; }

        /// <summary>
        /// When true, printers are authenticated without a separate Authenticate call from a
        /// client.
        /// </summary>
        bool AutomaticallyAuthenticate { get; set; }

        /// <summary>
        /// How many days a printer not seen again stays in the cache before it is dropped.
        /// </summary>
        int DaysToStoreCachedPrinter { get; set; }

        /// <summary>
        /// Restricts which drivers are loaded from DriversDirectory.
        /// </summary>
        string DriverLoadList { get; set; }

        /// <summary>
        /// Fast Refresh interval in seconds. Use to know how often to refresh.
        /// </summary>
        int QuickRefreshIntervalInSec { get; set; }

        /// <summary>
        /// Polling interval in milliseconds. Use to know how often to fetch the printerData.
        /// </summary>
        int PollingInterval { get; set; }

        /// <summary>
        /// Wait interval before it marks the printer as offline.
        /// </summary>
        int WaitIntervalInSec { get; set; }

        /// <summary> plugin configuration values. </summary>
        /// <param name="driverName">driver name. </param>
        /// <param name="name"> name. </param>
        /// <returns> nullable value type bool. </returns>
        bool? GetDriverBoolProperty(string driverName, string name);

        /// <summary> plugin configuration values. </summary>
        /// <param name="driverName">driver name. </param>
        /// <param name="name"> name. </param>
        /// <returns> nullable value type double. </returns>
        double? GetDriverDoubleProperty(string driverName, string name);

        /// <summary>
        /// Time after which a plugin that has not answered is treated as slow and kept apart so it
        /// does not hold back other plugins.
        /// </summary>
        int IsolateSlowPluginTimeout { get; set; }

        /// <summary>
        /// How long, in seconds, a fetched image is reused before being fetched again.
        /// </summary>
        int ImageCacheTimeToLiveInSec { get; set; }

        /// <summary>
        /// When true, the printer data file is read but never written back.
        /// </summary>
        bool ReadOnlyPrinterDataFile { get; set; }
    }
}
