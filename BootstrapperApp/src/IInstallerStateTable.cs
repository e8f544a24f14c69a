/*
 * Exposes the installer state data, an integer install result, and Start, which begins the run.
 */
namespace BootstrapperApp
{
    public interface IInstallerStateTable
    {
        int InstallResult { get; }
        IInstallerStateData InstallerStateData { get; }
        void Start();
    }
}
