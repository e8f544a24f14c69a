/*
 * Contract for reading a WMI object's description and driver version as strings.
 */
using System.Management;

namespace JobManager.Logic.Utils
{
    public interface IDriverInfo
    {
        string GetDescription(ManagementObject mo);

        string GetVersion(ManagementObject mo);
    }
}
