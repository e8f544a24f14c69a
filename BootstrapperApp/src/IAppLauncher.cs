namespace BootstrapperApp
{
    /// <summary>
    /// Starts the installed application after the installer finishes.
    /// </summary>
    public interface IAppLauncher
    {
        void LaunchTargetApp(string args = null);
        bool CanLaunch();
    }
}
