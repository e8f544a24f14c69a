using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApp
{
    /// <summary>
    /// The state the engine last detected for one package.
    /// </summary>
    public class PackageStateObject
    {
        public PackageStateObject(PackageState state)
        {
            State = state;
        }

        public PackageState State { get; private set; }

        /// <summary>
        /// A newer version of the package is already installed.
        /// </summary>
        public bool IsObsolete()
        {
            return State == PackageState.Obsolete;
        }
    }
}
