using AlveRia.Config;
using System.Collections.Generic;
using System.Linq;

namespace PrinterService.Config
{
    /// <summary>
    /// The configuration for the generic printer service.
    /// </summary>
    public interface IPrinterServiceConfig : IServiceConfig
    {
        string ProductName { get; set; }

        Dictionary<string, Dictionary<string, string>> DriverProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a property from the Configuration as a bool? if possible.  Returns null if the value does not exist.
        /// </summary>
        bool? GetDriverBoolProperty(string driverName, string name);
        /// <summary>
        /// Returns a property from the Configuration as a double? if possible.  Returns null if the value does not exist.
        /// </summary>
        double? GetDriverDoubleProperty(string driverName, string name);

        /// <summary>
        /// Directory to load driver DLLS from.
        /// </summary>
        string DriversDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// The path to the printer data file.
        /// </summary>
        string PrinterDataPath
        {
            get;
            set;
        }

        /// <summary>
        /// Automatically authenticate the printer upon discovery.
        /// </summary>
        bool AutomaticallyAuthenticate
        {
            get;
            set;
        }

        /// <summary>
        /// How many days to store a cached printer for.
        /// </summary>
        int DaysToStoreCachedPrinter
        {
            get;
            set;
        }

        /// <summary>
        /// The drivers to autoload. 
        /// </summary>
        string DriverLoadList
        {
            get;
            set;
        }

        /// <summary>
        /// The amount of time in seconds to refresh status after a printer job has ended.
        /// </summary>
        int QuickRefreshIntervalInSec
        {
            get;
            set;
        }

        /// <summary>
        /// Normal polling interval in seconds (outside of any period that has a shortened poll interval due to a print ending.
        /// </summary>
        int PollingInterval
        {
            get;
            set;
        }

        /// <summary>
        /// The length of time to wait between each cache cleanup pass.
        /// </summary>
        int WaitIntervalInSec
        {
            get;
            set;
        }

        /// <summary>
        /// The length of time an image is held in the cache.
        /// </summary>
        int ImageCacheTimeToLiveInSec
        {
            get;
            set;
        }

        /// <summary>
        /// Flag for only using the cached printer data file, and not refreshing while the service is running.
        /// </summary>
        bool ReadOnlyPrinterDataFile
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum time a plugin can take to return a response, in milli-seconds, before its processing is deemed to have gone astray and all
        /// is done to stop it (ex: by killing the isolated execution space).
        /// </summary>
        int IsolateSlowPluginTimeout
        {
            get;
            set;
        }
    }
}
