/*
 * Exposes the bundle data parsed from a file, its packages by id or as a list, per-package state
 * to read and set, and checks that all packages are installed or present, where the presence check
 * skips a list of excluded ids.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApp
{
    public interface IBootstrapperApplicationData
    {
        BootstrapperApplicationData.Bundle Data { get; }
        FileInfo DataFile { get; }
        bool AllPackagesInstalled();
        bool AllPackagesPresent(List<string> exclusions);
        BootstrapperApplicationData.Package GetPackage(string id);
        List<BootstrapperApplicationData.Package> GetPackages();
        PackageStateObject GetPackageState(string id);
        void SetPackageState(string id, PackageState state);
    }
}
