// Stand-in for WiX DTF's Installer and ProductInstallation (msi.dll wrappers, not served): with no Windows
// Installer here no product is installed, and configuring one fails.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum InstallUIOptions
    {
        Default = 1,
        Silent = 2
    }

    public enum InstallState
    {
        Absent = 2
    }

    public static class Installer
    {
        private static InstallUIOptions _internalUI = InstallUIOptions.Default;

        /// <summary>
        /// Returns the previous level.
        /// </summary>
        public static InstallUIOptions SetInternalUI(InstallUIOptions uiOptions)
        {
            var previous = _internalUI;
            _internalUI = uiOptions;
            return previous;
        }

        public static void ConfigureProduct(string productCode, int installLevel, InstallState installState, string commandLine)
        {
            throw new InstallerException("Windows Installer is not available on this system; cannot configure " + productCode);
        }
    }

    public class ProductInstallation
    {
        private ProductInstallation()
        {
        }

        public string ProductCode { get; private set; }
        public string ProductName { get; private set; }
        public System.Version ProductVersion { get; private set; }

        public static IEnumerable<ProductInstallation> GetRelatedProducts(string upgradeCode)
        {
            return Enumerable.Empty<ProductInstallation>();
        }
    }
}
