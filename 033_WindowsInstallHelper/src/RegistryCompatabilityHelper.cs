using Microsoft.Win32;
using System;

namespace WindowsInstallHelper
{
    /// <summary>
    /// Opens a subkey under HKLM or HKCU in a chosen 32- or 64-bit registry view.
    /// </summary>
    class RegistryCompatabilityHelper
    {
        public enum RegArea { x64_HKLM, x86_HKLM, x64_HKCU, x86_HKCU }

        public static RegistryKey OpenSubKey(RegArea area, string subKeyName, bool writable)
        {
            RegistryKey key;

            switch (area)
            {
                case RegArea.x64_HKLM:
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    break;
                case RegArea.x86_HKLM:
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    break;
                case RegArea.x64_HKCU:
                    key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                    break;
                case RegArea.x86_HKCU:
                    key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
                    break;
                default:
                    throw new ArgumentException($"Invalid area option");
            }

            // When writable, the subkey is created if it is absent, so this never returns null.
            // The read-only path returns null for a missing key.
            if (writable)
            {
                return key.CreateSubKey(subKeyName);
            }
            else
            {
                return key.OpenSubKey(subKeyName);
            }
        }
    }
}
