using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace PrinterService
{
    public interface IPrinter
    {
        string IpAddress { get; }
        string Name { get; }
        string Vendor { get; }
        string Model { get; }
        string FirmwareVersion { get; }
        string Technology { get; }
        string ApiVersion { get; }

        // An identifer for the version of the firmware/printer combination.
        string Version { get; }

        // The number of decimal places for material (i.e. weight) used.
        // 1 means material has 1 decimal place of precision (e.g. 0.1).
        uint MaterialPrecision { get; }

        bool Authenticated { get; }
        bool ConnectedLocally { get; }
        bool Connected { get; }
        bool Reachable { get; }

        // Date last seen online.
        DateTime LastSeenOnline { get; }

        string SerialNumber { get; }

        // All clients talking to the specified printer should return the same
        // UID for the printer.  In other words, if four iPads are simultaneously
        // connected to the same printer, they should all return the same UID
        // for that printer.
        string UniqueId { get; }

        PropertyCollection PrinterProperties { get; }

        Dictionary<string, string> CustomDisplayableProperties { get; set; }

        ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }

        /// <summary>
        /// SerializeData and DeserializeData must round-trip, so that cached data restores an equal
        /// printer.
        /// </summary>
        object SerializeData();

        void DeserializeData(object data);

        IPrinterQueue JobQueue();

        PrinterStatus Status();
        void RefreshCache();
    }
}
