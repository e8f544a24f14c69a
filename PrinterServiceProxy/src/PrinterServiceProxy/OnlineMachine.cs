/*
 * Holds plain settable properties describing a reachable printer host; GetMachineOnlineData in
 * PrinterServiceWrapper fills them, leaving DefaultComputer and the three embedded or
 * service-version fields unset.
 */
namespace PrinterServiceProxy
{
    public class OnlineMachine
    {
        public string PrinterUniqueId { get; set; }

        public string HostName { get; set; }

        public string IP { get; set; }

        public string DisplayName { get; set; }

        public int DefaultComputer { get; set; }

        public bool SyncEnabled { get; set; }

        public string ServiceVersionNumber { get; set; }

        public string EmbeddedSoftwareVersion { get; set; }

        public string EmbeddedIpAddress { get; set; }

        public string JmServerVersion { get; set; }
    }
}
