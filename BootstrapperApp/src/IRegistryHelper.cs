using System;
using System.Collections.Generic;

namespace BootstrapperApp
{
    /// <summary>
    /// Registry access for the shared-install reference count kept per upgrade code.
    /// </summary>
    public interface IRegistryHelper
    {
        // decrements the counter
        int DecrementInstallerReferenceCount(string upgradeCode, IErrorNotifier errorNotifier);

        // Retrieves the reference counter
        int GetInstallerReferenceCount(string upgradeCode);

        /// <summary>
        /// One upgrade code can map to several installed product codes, so an array is returned.
        /// </summary>
        Guid[] GetProductCodes(Guid upgradeCode);
        // Returns the uninstall string from the registry.
        String GetUninstallString(string upgradeCode);

        // increments the counter
        int IncrementInstallerReferenceCount(string upgradeCode);

        /// <summary>
        /// Force uninstall applies only to packages on ForceUninstallablePackagesWhiteList.
        /// </summary>
        List<string> ForceUninstallPackageList { get; set; }

        string[] ForceUninstallablePackagesWhiteList { get; }
    }
}
