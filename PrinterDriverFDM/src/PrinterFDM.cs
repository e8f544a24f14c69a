/*
 * Models one FDM printer as its identity, its status and its helper objects, all set up through a
 * chain of constructors. Every constructor except the parameterless one ends in the private base
 * constructor, which stores the collaborators, sets fixed vendor, technology and precision values,
 * and starts with an offline status and an empty property collection. The status-object
 * constructor then marks the printer connected and fills its details through
 * UpdatePrinterInfoFromStatus. The PrinterData constructor copies saved fields instead and derives
 * the model type from the model label.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using PrinterService;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Data;
using System.Collections.Generic;
using PrinterDriverFDM.Facade;
using FDMStatusTypes;
using PrinterDriverFDM.LogSanitizer;
using PrinterDriverFDM.PrinterConfig;
using NLog;

namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        public const String MaterialUnit = "cm³";
        public const string DisplayUnit = "cm3";
        public const string SliceHeightUnit = "cm";
        private const string LicenseModeInternalState = "licenseMode";
        /// <summary>
        /// Backs the Connected property; volatile makes a write from one thread visible to reads on
        /// other threads.
        /// </summary>
        private volatile bool _connected = false;

        /// <summary>
        /// Declared dynamic, so members of the status object are resolved at run time rather than
        /// checked at compile time.
        /// </summary>
        private dynamic _psi;

        private PrinterService.PrinterStatus _currentStatus;

        private IPrinterQueue _currentQueue;

        private readonly IPrinterDriverFDM _printerDriverFdm;

        private TimeSpan _printerTimeOffset;

        private readonly ILogParser _logParser;
        private readonly IFilesystem _filesystem;
        private global::PrinterDriverFDM.LogSanitizer.ILogSanitizer _jobLogSanitizer;
        private IFdmPrinterConfigParser _configParser;
        private const Int32 DefaultMaxRetryAttempts = 2;
        private const UInt32 FdmMaterialPrecision = 2;
        private const double MinRefreshRate = 15.0 * 1000;

        /// <summary>
        /// Win32 call that resolves an IPv4 address to a hardware address; pMacAddr receives the
        /// bytes and PhyAddrLen is both the buffer size in and the length written out.
        /// </summary>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(uint DestIP, uint SrcIP, byte[] pMacAddr, ref int PhyAddrLen);

        public string IpAddress { get; private set; }
        public string Name { get; private set; }
        public string Vendor { get; private set; }
        public string Model { get; private set; }
        public string Version { get; set; }
        public string Technology { get; private set; }
        public string ApiVersion { get; set; }
        public bool Authenticated { get; private set; }
        public bool ConnectedLocally { get; private set; }
        public string UniqueId { get; private set; }
        public Dictionary<String, String> CustomDisplayableProperties { get; set; }
        public ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }
        public PropertyCollection PrinterProperties { get; private set; }
        public bool Connected
        {
            get { return _connected; }
            private set { _connected = value; }
        }
        /// <summary>
        /// Simply mirrors Connected and makes no network check of its own.
        /// </summary>
        public bool Reachable { get { return Connected; } }
        public DateTime LastSeenOnline { get; private set; }
        public uint MaterialPrecision { get; private set; }
        public virtual PrinterTypes? ModelType { get; private set; }
        public virtual string FirmwareVersion { get; set; }
        public virtual string SerialNumber { get; private set; }
        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event PrinterOfflineHandler PrinterOffline = delegate { };
        public event PrinterBackOnlineHandler PrinterBackOnline = delegate { };
        private Int32 MaxRetryAttempts { get; set; }

        public PrinterFDM(object printerStatus, IPrinterDriverFDM printerDriverFdm) : this(printerStatus, printerDriverFdm, new Filesystem())
        {
        }

        private PrinterFDM(object printerStatus, IPrinterDriverFDM printerDriverFdm, IFilesystem filesystem) 
            : this(printerStatus, printerDriverFdm, new LogParser(), filesystem, new JobLogSanitizer(), new FdmPrinterConfigParser(filesystem), DefaultMaxRetryAttempts)
        {
        }

        /// <summary>
        /// Runs no constructor chain, so the collaborators, _currentStatus and PrinterProperties
        /// stay null and the string properties stay unset.
        /// </summary>
        public PrinterFDM()
        {
        }

        public PrinterFDM(object printerStatus, IPrinterDriverFDM printerDriverFdm, ILogParser logParser, IFilesystem filesystem, 
                          ILogSanitizer logSanitizer, IFdmPrinterConfigParser configParser, Int32 maxRetryAttempts)
            : this(printerDriverFdm, logParser, filesystem, logSanitizer, configParser, maxRetryAttempts)
        {
            // The chained constructor has already run, so Connected = true here replaces its
            // false, and _psi is stored before UpdatePrinterInfoFromStatus is called.
            _psi = printerStatus;
            Connected = true;
            UpdatePrinterInfoFromStatus();
        }
        
        /// <summary>
        /// Goes through the filesystem constructor, so this printer gets the default parser,
        /// sanitizer, config parser and two retry attempts, and Connected stays false.
        /// </summary>
        public PrinterFDM(PrinterData printerData, IPrinterDriverFDM printerDriverFdm) : this(printerDriverFdm, new Filesystem())
        {
            IpAddress = printerData.IpAddress;
            Name = printerData.Name;
            Authenticated = printerData.Authenticated;
            ConnectedLocally = printerData.ConnectedLocally;
            UniqueId = printerData.UniqueId;
            LastSeenOnline = printerData.LastSeenOnline;

            // A null model becomes an empty string, so FromPrinterTypeLabel always receives a
            // non-null label.
            Model = printerData.Model ?? "";
            ModelType = PrinterGender.FromPrinterTypeLabel(Model);

            _currentQueue = new PrinterQueueFDM();
            // PrinterProperties already exists because the base constructor created it;
            // gender_type is written only when the label maps to a known type.
            if (ModelType.HasValue)
                PrinterProperties["gender_type"] = ModelType.Value.ToPrinterTypeString();
        }

        /// <summary>
        /// Passes the same filesystem instance both to the instance and to the new
        /// FdmPrinterConfigParser.
        /// </summary>
        private PrinterFDM(IPrinterDriverFDM printerDriverFdm, IFilesystem filesystem) : this(printerDriverFdm, new LogParser(), filesystem, new JobLogSanitizer(), new FdmPrinterConfigParser(filesystem), DefaultMaxRetryAttempts)
        {
        }

        private PrinterFDM(IPrinterDriverFDM printerDriverFdm, ILogParser logParser, IFilesystem filesystem, ILogSanitizer logSanitizer, IFdmPrinterConfigParser _configSanitizer, Int32 maxRetryAttempts)
        {
            _printerDriverFdm = printerDriverFdm;
            _logParser = logParser;
            _filesystem = filesystem;
            _jobLogSanitizer = logSanitizer;
            // The config parser arrives under the parameter name _configSanitizer.
            _configParser = _configSanitizer;
            MaxRetryAttempts = maxRetryAttempts;

            Vendor = "Brisavia";
            Technology = "fdm";
            MaterialPrecision = FdmMaterialPrecision;
            FirmwareVersion = "";
            ApiVersion = "";
            Connected = false;
            ConnectedLocally = false;

            // Sets a placeholder status of Disconnected and Offline with no current job.
            _currentStatus = new PrinterService.PrinterStatus
            {
                State = "Disconnected",
                GenericState = GenericPrinterState.Offline,
                CurrentPrintJob = null
            };

            PrinterProperties = new PropertyCollection();
        }
    }
}
