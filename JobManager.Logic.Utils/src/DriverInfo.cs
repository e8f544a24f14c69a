/*
 * Reads the description and driver version of a WMI ManagementObject as strings, both going
 * through one shared lookup that turns an absent or null value into an empty string.
 */
using System.Management;
using JobManager.Logic.Interfaces;

namespace JobManager.Logic.Utils
{
    public class DriverInfo : IDriverInfo
    {
        private const string DESCRIPTION_KEY = "Description";
        private const string DRIVER_VERSION_KEY = "DriverVersion";

        public string GetDescription(ManagementObject mo)
        {
            return GetManagementObjectValue(mo, DESCRIPTION_KEY);
        }

        public string GetVersion(ManagementObject mo)
        {
            return GetManagementObjectValue(mo, DRIVER_VERSION_KEY);
        }

        private string GetManagementObjectValue(ManagementObject mo, string key)
        {
            // A null property entry or a null value yields string.Empty, so callers never receive
            // null.
            if (mo.Properties[key] != null && mo.Properties[key].Value != null)
            {
                return mo.Properties[key].Value.ToString();
            }
            return string.Empty;
        }
    }
}
