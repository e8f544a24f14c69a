/*
 * Finds a process's parent id with a WMI query on Win32_Process.
 */
using System.Diagnostics;
using System.Linq;
using System.Management;

namespace BootstrapperApp
{
    public static class SingleInstanceHelper
    {
        /// <summary>
        /// Reads the parent's id from WMI's process table.
        /// </summary>
        public static int GetParentProcessId(Process process)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = " + process.Id))
            {
                // WMI boxes ParentProcessId as a uint, so it is unboxed as uint before the int
                // cast. First throws if no row comes back, for example when the process has
                // exited.
                return (int)(uint)searcher.Get().Cast<ManagementObject>().First()["ParentProcessId"];
            }
        }
    }
}
