/*
 * Declares the host-environment queries and actions the bootstrapper relies on: what is installed
 * and in which scope (per-machine or per-user), OS and .NET checks, process launch, elevated
 * relaunch and exit. Callers hold it as an interface, so a substitute implementation can be
 * supplied. The file also declares the parameterless callback type that the per-user uninstall
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BootstrapperApp
{
    public interface IApplicationUtilities
    {
        bool SolidworksIsRunning { get; }
        bool SwaiIsInstalled { get; }
        bool Is64BitOperatingSystem { get; }
        bool IsOSSupported { get; }
        bool IsDontNet462OrLaterInstalled { get; }
        string LocalAppDataFolder { get; }
        string ProgramFilesFolder { get; }
        void StartProcess(ProcessStartInfo processInfo);
        bool MivovexIsInstalled();
        bool MivovexIsInstalledPerMachine();
        bool MivovexIsInstalledPerUser();
        bool IsCloudAgentBundleInstalled();
        Version GetCloudAgentVersion();
        /// <summary>
        /// Both upgrade checks take the running session's scope as a flag instead of reading it
        /// themselves, so the caller decides which scope counts as current.
        /// </summary>
        bool AttemptingToUpgradeFromPerUserToPerMachine(bool currentSessionIsPerMachine);
        bool AttemptingToUpgradeFromPerMachineToPerUser(bool currentSessionIsPerMachine);
        void RemoveOutdatedInstallsFolder();
        string GetCurrentUsersHomeFolderName();
        bool PerUserInstalledForCurrentUser();
        bool PerUserInstalledForOtherUsers(string username);
        bool WriteOtherUsersWithPerUserToTemp(string username);
        List<string> ReadOtherUsersWithPerUserFromTemp(int processId);
        bool CurrentUserHasCachedInstaller();
        void UninstallMivovexPerUser(UninstallationCallback callback);
        String GetNumberedStringFromListOfStrings(List<string> list);
        int RelaunchElevated();
        int? TryRelaunchElevated();
        void ExitGracefully(int exitCode);
        void WaitForDebugger(string whatToDebug);
    }

    public delegate void UninstallationCallback();
}
