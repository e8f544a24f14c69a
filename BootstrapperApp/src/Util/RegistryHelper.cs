/*
 * Stores one count per upgrade code under the current user's 64-bit hive.
 * GetInstallerReferenceCount reads it, and the increment and decrement calls read the old value
 * first and then rewrite it. Product codes for an upgrade code are gathered from the per-user and
 * per-machine Windows Installer keys. A bundle's uninstall command is found by scanning Uninstall
 * entries for a matching BundleUpgradeCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace BootstrapperApp.Util
{
    /// <summary>
    /// Installer reference counts are kept per upgrade code as DWORD values under
    /// HKCU\SOFTWARE\Brisavia\InstallerReferenceCounts. Product codes come from Windows Installer's
    /// UpgradeCodes keys, and bundle uninstall strings from the Uninstall entries Burn writes.
    /// </summary>
    public class RegistryHelper : IRegistryHelper
    {
        private const string ReferenceCountRegistryPath = @"SOFTWARE\Brisavia\InstallerReferenceCounts";
        private const string UninstallRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string PerUserUpgradeCodesPath = @"Software\Microsoft\Installer\UpgradeCodes\";
        private const string PerMachineUpgradeCodesPath = @"SOFTWARE\Classes\Installer\UpgradeCodes\";
        private static readonly RegistryCompatabilityHelper.RegArea[] CurrentUser = { RegistryCompatabilityHelper.RegArea.x64_HKCU };

        public List<string> ForceUninstallPackageList { get; set; } = new List<string>();

        /// <summary>
        /// Holds a single id, the data service's.
        /// </summary>
        public string[] ForceUninstallablePackagesWhiteList { get; } = { InstallerStateTable.DataServiceId };

        public int GetInstallerReferenceCount(string upgradeCode)
        {
            using (var key = RegistryCompatabilityHelper.OpenSubKey(RegistryCompatabilityHelper.RegArea.x64_HKCU, ReferenceCountRegistryPath, false))
            {
                // A missing key and a missing value both read as 0, so an upgrade code that was
                // never counted starts from 0.
                return key == null ? 0 : Convert.ToInt32(key.GetValue(upgradeCode, 0));
            }
        }

        public int IncrementInstallerReferenceCount(string upgradeCode)
        {
            // Writes the old count plus one and returns the new value, so 2 becomes 3.
            return SetInstallerReferenceCount(upgradeCode, GetInstallerReferenceCount(upgradeCode) + 1);
        }

        /// <summary>
        /// Never goes below 0; a failure is reported and 0 returned.
        /// </summary>
        public int DecrementInstallerReferenceCount(string upgradeCode, IErrorNotifier errorNotifier)
        {
            try
            {
                // Clamped at 0: a count of 1 becomes 0, and a count of 0 stays 0.
                return SetInstallerReferenceCount(upgradeCode, Math.Max(0, GetInstallerReferenceCount(upgradeCode) - 1));
            }
            catch (Exception e)
            {
                Log.Error("Failed to decrement the installer reference count of " + upgradeCode + ": ", e);
                errorNotifier.Send(e, "Failed to decrement the installer reference count of " + upgradeCode);
                return 0;
            }
        }

        private static int SetInstallerReferenceCount(string upgradeCode, int count)
        {
            using (var key = RegistryCompatabilityHelper.OpenSubKey(RegistryCompatabilityHelper.RegArea.x64_HKCU, ReferenceCountRegistryPath, true))
            {
                // Stored as a DWORD value whose name is the upgrade code string.
                key.SetValue(upgradeCode, count, RegistryValueKind.DWord);
            }
            return count;
        }

        public Guid[] GetProductCodes(Guid upgradeCode)
        {
            string packedUpgradeCode = PackGuid(upgradeCode);
            // Per-user entries are searched only in the x64 HKCU view, and per-machine entries in
            // the HKLM roots the compatibility helper lists. Each 32-character value name is a
            // packed product code, which is unpacked by PackGuid and parsed back into a Guid.
            // Distinct drops codes found in more than one place.
            return RegistryCompatabilityHelper.OpenAllSubKeys(PerUserUpgradeCodesPath + packedUpgradeCode, false, CurrentUser)
                .Concat(RegistryCompatabilityHelper.OpenAllSubKeys(PerMachineUpgradeCodesPath + packedUpgradeCode, false, RegistryCompatabilityHelper.ALL_HKLM_REGISTRY_ROOTS))
                .SelectMany(key => key.GetValueNames())
                .Where(name => name.Length == 32)
                .Select(name => new Guid(PackGuid(new Guid(name))))
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// Windows Installer's packed form of a GUID: the first three groups reversed, then each
        /// byte of the rest with its two hex digits swapped. Packing twice gives the GUID back.
        /// </summary>
        private static string PackGuid(Guid guid)
        {
            // Example: 12345678-ABCD-EF01-2345-6789ABCDEF01 gives 87654321, then DCBA, then 10FE,
            // then 32547698BADCFE10, so the packed text is 87654321DCBA10FE32547698BADCFE10.
            string hex = guid.ToString("N").ToUpperInvariant();
            var packed = new StringBuilder();
            packed.Append(hex.Substring(0, 8).Reverse().ToArray());
            packed.Append(hex.Substring(8, 4).Reverse().ToArray());
            packed.Append(hex.Substring(12, 4).Reverse().ToArray());
            for (int i = 16; i < 32; i += 2)
            {
                packed.Append(hex[i + 1]).Append(hex[i]);
            }
            return packed.ToString();
        }

        /// <summary>
        /// The UninstallString of the bundle registered with this upgrade code ("{...}"), or ""
        /// when none is registered.
        /// </summary>
        public string GetUninstallString(string upgradeCode)
        {
            foreach (var uninstallKey in RegistryCompatabilityHelper.OpenAllSubKeys(UninstallRegistryPath, false, null))
            {
                foreach (var name in uninstallKey.GetSubKeyNames())
                {
                    var bundle = uninstallKey.OpenSubKey(name);
                    var codes = bundle?.GetValue("BundleUpgradeCode");
                    // BundleUpgradeCode may be a multi-string or a single string. Any other type,
                    // or a missing value, becomes an empty list that matches nothing.
                    var codeList = codes as string[] ?? (codes is string code ? new[] { code } : new string[0]);
                    // Codes are compared ignoring case, and the first matching entry found wins.
                    if (codeList.Any(c => string.Equals(c, upgradeCode, StringComparison.OrdinalIgnoreCase)))
                    {
                        return Convert.ToString(bundle.GetValue("UninstallString"));
                    }
                }
            }
            return "";
        }
    }
}
