/*
 * Finds a MAC address for this machine, which the metrics upload sends as its macAddress query
 * value.
 */
using log4net;
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace GathererRefactor.Util
{
    public class SystemUtilService : ISystemUtilService
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(SystemUtilService));
    
        public string GetMac()
        {
            try
            {
                // Picks the fastest interface that is up and not loopback and returns its address
                // as hex digits without separators. If no interface qualifies, First throws, the
                // error is logged, and an empty string is returned.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(ni => ni.OperationalStatus == OperationalStatus.Up &&
                                 ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .OrderByDescending(ni => ni.Speed)
                    .First()
                    .GetPhysicalAddress().ToString();
            }
            catch (Exception e)
            {
                _log.Error("Could not fetch MAC address: " + e);
            }
    
            return string.Empty;
        }
    }
}
