// Stand-in for WinFDMDiscovery, the Windows UPnP discovery of FDM printers: there is no UPnP here, so it finds no device; printers are added by address.
using System;

namespace WinFDMDiscovery
{
    public class FDMUPnPDevice
    {
        public string Model { get; set; }
        public string UDN { get; set; }
        public string IPAddress { get; set; }
    }

    public class FDMUPnPEventArgs : EventArgs
    {
        public FDMUPnPEventArgs(FDMUPnPDevice device)
        {
            Device = device;
        }

        public FDMUPnPDevice Device { get; }
    }

    public sealed class FDMUPnP
    {
        public static FDMUPnP Instance { get; } = new FDMUPnP();

        private FDMUPnP()
        {
        }

        public event EventHandler<FDMUPnPEventArgs> DeviceAdded;
        public event EventHandler<FDMUPnPEventArgs> DeviceUpdated;

        public void Start(bool includeUnsupported, int searchIntervalMs)
        {
        }

        public void Stop()
        {
        }
    }
}
