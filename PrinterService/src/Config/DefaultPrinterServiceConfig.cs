using System;
using System.IO;
using AlveRia.Config;

namespace PrinterService.Config
{
    public abstract class DefaultPrinterServiceConfig : DefaultServiceConfig, IPrinterServiceConfig
    {

        /// <summary>
        /// Sets the initial configuration values.
        /// </summary>
        protected DefaultPrinterServiceConfig()
        {
            // Both defaults are relative to the executable's folder. Subclasses may override them
            // after this constructor runs.
            DriversDirectory = AppDomain.CurrentDomain.BaseDirectory;
            PrinterDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printers.json");
            AutomaticallyAuthenticate = true;
            // The default is 0 days.
            DaysToStoreCachedPrinter = 0;
            StatusInterval = 3;
            PollingInterval = 1;
            WaitIntervalInSec = 3;
            ImageCacheTimeToLiveInSec = 20;
            // The default is -1.
            IsolateSlowPluginTimeout = -1;
            QuickRefreshIntervalInSec = 10;
            ReadOnlyPrinterDataFile = false;
        }

        /// <summary>
        /// When the Status service is supported by the protocol, this is the interval in seconds until new information
        /// is retrieved.
        /// </summary>
        public int StatusInterval { get; set; }

        /// <summary>
        /// The directory that is scanned for *.dlls that contain <see cref="IPluginPrinterManager"/> to load.
        /// </summary>
        public string DriversDirectory { get; set; }

        /// <see cref="IPrinterServiceConfig"/>
        public string PrinterDataPath { get; set; }

        /// <see cref="IPrinterServiceConfig"/>
        public bool AutomaticallyAuthenticate { get; set; }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int DaysToStoreCachedPrinter { get; set; }

        /// <see cref="IPrinterServiceConfig"/>
        public virtual string DriverLoadList
        {
            // The built-in driver list is fixed, and the setter discards what is assigned.
            // Subclasses override this property to change the list.
            get => "['PrinterDriverFDM', 'PrinterDriverPJ', 'PrinterDriverPBF']";
            set { }
        }

        /// <see cref="IPrinterServiceConfig"/>
        public int PollingInterval { get; set; }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int WaitIntervalInSec { get; set; }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int ImageCacheTimeToLiveInSec { get; set; }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int IsolateSlowPluginTimeout { get; set; }
        
        /// <see cref="IPrinterServiceConfig"/>
        public int QuickRefreshIntervalInSec { get; set; }
        
        /// <see cref="IPrinterServiceConfig"/>
        public bool ReadOnlyPrinterDataFile { get; set; }

        /// <see cref="IPrinterServiceConfig"/>
        public virtual string ServiceENV { get => "production"; set { } }


        /// <see cref="IPrinterServiceConfig"/>
        public virtual bool? GetDriverBoolProperty(string driverName, string name)
        {
            return default(bool?);
        }

        /// <see cref="IPrinterServiceConfig"/>
        public virtual double? GetDriverDoubleProperty(string driverName, string name)
        {
            return default(double?);
        }
    }
}
