/*
 * Supplies the driver's settings. Each is read once through SLADriverHelper by key, with a
 * built-in default as fallback: the discovery port, the vendor name used as the driver's Name, the
 * beacon key, and a switch that turns discovery off.
 */
using PrinterDriverSLA.Helpers;

namespace PrinterDriverSLA
{
    static class SLADriverSettings
    {
        /// <summary>
        /// Caps how many history jobs SLAPrinterQueue fetches from a printer.
        /// </summary>
        public static int MaxJobsCount => 100;
        private const string DEFAULT_DRIVER_NAME = "VALMEMEX";
        private const string DEFAULT_DISCOVERY_KEY = "VALMEMEX_BRISAVIA_PRINTERS";
        private const bool DEFAULT_DISABLE_DISCOVERY = false;
        private const int DEFAULT_SLA_DISCOVERY_PORT = 35891;

        public static int DiscoveryPort { get; } = SLADriverHelper.GetIntValue("SLADiscoveryPort", DEFAULT_SLA_DISCOVERY_PORT);
        public static string Vendor { get; } = SLADriverHelper.GetStringValue("SLADriverName", DEFAULT_DRIVER_NAME);
        public static string DiscoveryKey { get; } = SLADriverHelper.GetStringValue("SLADiscoveryKey", DEFAULT_DISCOVERY_KEY);
        public static bool DisableDiscovery { get; } = SLADriverHelper.GetBooleanValue("SLADisableDiscovery", DEFAULT_DISABLE_DISCOVERY);
    }
}
