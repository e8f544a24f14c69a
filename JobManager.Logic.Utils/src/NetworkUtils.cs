using System;
using System.Linq;
using System.Net.NetworkInformation;
using Common.LoggerWrapper;

namespace JobManager.Logic.Utils
{
    /// <summary>
    /// MAC lookup preferring wired adapters over Wi-Fi; returns an empty string when no adapter is
    /// found or the read fails.
    /// </summary>
    public static class NetworkUtils
    {
        /// <summary>
        ///     Gets the MAC address of the first ethernet connection, or of the wireless adapter if there is none
        /// </summary>
        public static string GetMacAddress()
        {
            var macAddress = string.Empty;

            var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            // Get ethernet interfaces
            var nic = networkInterfaces.FirstOrDefault(networkInterface => networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                                  || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit
                                  || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                                  || networkInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT
                                  || networkInterface.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet
                                  && !(networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback));

            if (nic == null)
            {
                // Get the WIFI adapter
                nic = networkInterfaces.FirstOrDefault(networkInterface =>
                    networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211);
            }

            // If still null, then can't get the mac address since there is no network adapter
            if (nic != null)
            {
                try
                {
                    // Get the physical mac address
                    macAddress = nic.GetPhysicalAddress().ToString();
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("Failed to get MAC address", ex);
                }
            }

            return macAddress;
        }
    }
}
