using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AlveRia.Config;
using AlveRia.Util;
using NLog;

namespace PrinterService.Config
{
    /// <summary>
    /// Reads overrides from config.json in the executable's folder when that file exists. Otherwise
    /// the defaults apply, except that no drivers are loaded.
    /// </summary>
    public class PrinterServiceMainConfig : DefaultPrinterServiceConfig
    {
        private readonly Lazy<string> _driversLoadList;
        private readonly Lazy<Dictionary<string, Dictionary<string, string>>> _driversProperties;
        private readonly JsonPrinterServiceConfig _jsonConfig;
        private readonly string _productName;
        
        public PrinterServiceMainConfig(string productName)
        {
            _productName = productName;
            // This replaces the base default: printer data is kept in the product's user data
            // folder, not next to the executable.
            PrinterDataPath = Path.Combine(Util.GetUserDataPath(_productName), "printers.json");
            _jsonConfig = GetJsonConfig();
            
            // These are read on first use and only once, even when several threads ask at the same
            // time.
            _driversLoadList = new Lazy<string>(GetDriverLoadList, LazyThreadSafetyMode.ExecutionAndPublication);
            _driversProperties = new Lazy<Dictionary<string, Dictionary<string, string>>>(GetDriversProperties, LazyThreadSafetyMode.ExecutionAndPublication);
            
            // Each transport setting taken from the JSON config replaces the current static value,
            // which is kept when the setting is missing.
            ZmqTransport.EventPort = _jsonConfig?.ZmqTransport?.EventPort ?? ZmqTransport.EventPort;
            ZmqTransport.Host = _jsonConfig?.ZmqTransport?.Host ?? ZmqTransport.Host;
            ZmqTransport.Port = _jsonConfig?.ZmqTransport?.Port ?? ZmqTransport.Port;
            ZmqTransport.TransportProtocol = _jsonConfig?.ZmqTransport?.TransportProtocol ?? ZmqTransport.TransportProtocol;
            ZmqTransport.WorkerPort = _jsonConfig?.ZmqTransport?.WorkerPort ?? ZmqTransport.WorkerPort;
        }

        public override string DriverLoadList
        {
            get => _driversLoadList.Value;
            set {}
        }

        /// <summary>
        /// The config file is in the directory the executable is running from
        /// </summary>
        private JsonPrinterServiceConfig GetJsonConfig()
        {
            var fileInfo = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json"));
            return fileInfo.Exists ? new JsonPrinterServiceConfig(fileInfo.FullName, _productName) : null;
        }

        private string GetDriverLoadList()
        {
            // With no config.json, or with an empty list, no drivers load at all, unlike the base
            // class's fixed list.
            if (string.IsNullOrEmpty(_jsonConfig?.DriverLoadList))
            { // if this is null or an empty string then we really don't want to load any drivers
                return "";
            }
            return _jsonConfig.DriverLoadList;
        }

        /// <summary>
        /// This may return null when there is no config.json.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> GetDriversProperties()
        {
            return _jsonConfig?.DriverProperties;
        }

        /// <summary>
        /// The lookup is given the property dictionary, which may be null.
        /// </summary>
        public override bool? GetDriverBoolProperty(string driverName, string name)
        {
            return JsonPrinterServiceConfig.GetDriverBoolProperty(_driversProperties.Value, driverName, name);
        }

        public override double? GetDriverDoubleProperty(string driverName, string name)
        {
            return JsonPrinterServiceConfig.GetDriverDoubleProperty(_driversProperties.Value, driverName, name);
        }
    }
}
