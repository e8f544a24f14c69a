/*
 * Holds the address, display name and unique id that SLAMapper reads from a discovery beacon.
 */
namespace PrinterDriverSLA
{
    public class SLADeviceInfo
    {
        public string IP { get; set; }
        public string Name { get; set; }
        public string UID { get; set; }
    }
}
