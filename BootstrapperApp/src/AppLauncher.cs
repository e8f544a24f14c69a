/*
 * Starts the installed target executable only when exactly one install mode is reported by
 * IApplicationUtilities. LaunchTargetApp checks CanLaunch, builds the path through GetLaunchTarget
 * and GetInstallFolder, and then Launch hands a shell-executed start request to StartProcess.
 * Nothing is cached, so each helper queries the install state again.
 */
using System;
using System.Diagnostics;

namespace BootstrapperApp
{
    public class AppLauncher : IAppLauncher
    {
        private IApplicationUtilities Apputils;
        private IErrorNotifier ErrorNotifier;
        
        public AppLauncher(IApplicationUtilities appUtils, IErrorNotifier errorNotifier)
        {
            this.Apputils = appUtils;
            this.ErrorNotifier = errorNotifier;
        }

        private void Launch(string command, string args)
        {
            var launchStartInfo = new ProcessStartInfo(command);

            launchStartInfo.UseShellExecute = true;
            launchStartInfo.LoadUserProfile = true;
            // The working directory comes from the same per-machine test as the executable path,
            // so the process starts inside its own install folder.
            launchStartInfo.WorkingDirectory = GetInstallFolder();
            if (!string.IsNullOrEmpty(args)) { launchStartInfo.Arguments = args; }
            Log.Standard("Installer launched with args: " + args);

            try
            {
                this.Apputils.StartProcess(launchStartInfo);
            }
            catch (Exception lE)
            {
                // Launch failures are logged and reported through ErrorNotifier but not rethrown,
                // so LaunchTargetApp returns normally either way.
                string msg = "Failed to launch " + command + " with args: " + args + " " + lE;
                Log.Error(msg);
                this.ErrorNotifier.Send(lE, msg, null, false);
            }
        }

        private string GetLaunchTarget()
        {
            string target = GetInstallFolder() + @"\ZalneVikPrint.exe";
            Log.Verbose("LaunchTarget = " + target);
            return target;
        }

        private string GetInstallFolder()
        {
            // Any state that is not per-machine falls to the per-user folder, even when nothing is
            // installed, and LaunchTargetApp relies on CanLaunch to exclude that case.
            if (this.isPerMachine())
            {
                return Apputils.ProgramFilesFolder + @"\Brisavia\ZalneVikPrint";
            }
            return Apputils.LocalAppDataFolder + @"\Programs\Brisavia\ZalneVikPrint";
        }

        private bool isPerMachine()
        {
            return ( Apputils.MivovexIsInstalledPerMachine() &&
                    ! Apputils.MivovexIsInstalledPerUser() );
        }

        private bool isPerUser()
        {
            return ( ! Apputils.MivovexIsInstalledPerMachine() &&
                    Apputils.MivovexIsInstalledPerUser() );
        }

        public void LaunchTargetApp(string args = null)
        {
            if (CanLaunch())
            {
                string command = GetLaunchTarget();
                Launch(command, args);
            }
        }

        public bool CanLaunch()
        {
            return (this.isPerMachine() || this.isPerUser());
        }
    }
}
