/*
 * Maps four hive and view combinations onto .NET registry base keys and opens subkeys beneath
 * them. OpenSubKey is the single place that chooses the hive and the 32- or 64-bit view.
 * OpenAllSubKeys and OpenFirstSubKey run it over several areas lazily, so OpenFirstSubKey stops
 * opening keys at the first area that yields one.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WindowsInstallHelper
{
    class RegistryCompatabilityHelper
    {
        public enum RegArea { x64_HKLM, x86_HKLM, x64_HKCU, x86_HKCU }

        public static readonly RegArea[] ALL_HKLM_REGISTRY_ROOTS = { RegArea.x64_HKLM, RegArea.x86_HKLM };

        /// <summary>
        /// Opens the subkey in each of the given areas, or in all four when area is null, and
        /// returns the ones that exist.
        /// </summary>
        public static IEnumerable<RegistryKey> OpenAllSubKeys(string subKeyName, bool writable, RegArea[] area)
        {
            return (area ?? (RegArea[])Enum.GetValues(typeof(RegArea)))
                .Select(a => OpenSubKey(a, subKeyName, writable))
                .Where(key => key != null);
        }

        /// <summary>
        /// With area null, the search order is the enum order: x64_HKLM, x86_HKLM, x64_HKCU,
        /// x86_HKCU.
        /// </summary>
        public static RegistryKey OpenFirstSubKey(string subKeyName, bool writable, RegArea[] area)
        {
            return OpenAllSubKeys(subKeyName, writable, area).FirstOrDefault();
        }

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

            // Mono's registry throws for a name that starts with a backslash.
            if (Type.GetType("Mono.Runtime") != null)
            {
                subKeyName = subKeyName.TrimStart('\\');
            }

            // Writable access creates the key if it is missing, whereas read access returns null
            // for a missing key. OpenAllSubKeys relies on that null to skip absent areas.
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
