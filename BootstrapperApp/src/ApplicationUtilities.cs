/*
 * Answers install-state questions for the bootstrapper by reading the registry, the file system
 * and the environment, and carries out the process and file actions that go with them. Per-machine
 * and per-user state come from one HKLM value read by GetMivovexPerMachineInstallDir and an
 * uninstall-entry scan in MivovexIsInstalled, and most public checks are built from those two. The
 * list of other users' per-user installs is passed between processes:
 * WriteOtherUsersWithPerUserToTemp writes it to a temp file named by a process id, and
 * ReadOtherUsersWithPerUserFromTemp later reads and deletes that file. Nothing is cached, so each
 * call queries the system again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace BootstrapperApp
{
    public class ApplicationUtilities : IApplicationUtilities
    {
        // Registry locations
        private const string SwaiBaseRegistryPath = @"SOFTWARE\Brisavia\ZalneVik Print for SolidWorks";
        /// <summary>
        /// Appended to SwaiBaseRegistryPath, and SwaiIsInstalled only tests whether the combined
        /// key exists.
        /// </summary>
        private const string SwaiInstalledRegistryKey = @"\Application";

        // Registry locations
        private const string MivovexBaseRegistryPath = @"SOFTWARE\Brisavia\ZalneVikPrint";
        private const string MivovexBaseUninstallRegistryKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Value name read under MivovexBaseRegistryPath; a non-null string there is what marks a
        /// per-machine install.
        /// </summary>
        private const string MivovexPerMachineInstallDirKey = @"ZalneVikPrintPerMachineInstallDir";

        // Paths
        private const string PackageCacheRelative = @"\AppData\Local\Package Cache";
        /// <summary>
        /// Joined after each folder under C:\Users to rebuild that user's local app data path, and
        /// MivovexExecutableRelativePath is then appended.
        /// </summary>
        private const string AppDataLocal = @"\AppData\Local";
        /// <summary>
        /// Relative to a local app data folder; it is used both with the current user's
        /// LocalAppDataFolder and with every profile folder scanned under C:\Users.
        /// </summary>
        private const string MivovexExecutableRelativePath = @"\Programs\Brisavia\ZalneVikPrint\ZalneVikPrint.exe";

        // Cloud Agent registry locations
        private const string UNINSTALL_REGISTRY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string DISPLAYNAME_REGISTRY_VALUENAME = @"DisplayName";
        /// <summary>
        /// RegistryValueContains matches this as a substring of DisplayName, not as an exact value.
        /// </summary>
        private const string CLOUD_AGENT_BUNDLE_DISPLAY_NAME = @"ZalneVik Print Server";
 
        // Constant for DotNet version
        private const int DotNet462 = 394802;

        // Member variables
        private static readonly Version minimumSupportedOS = new Version("10.0.0.0");
        /// <summary>
        /// Receives reports just before several methods throw, for example
        /// GetCurrentUsersHomeFolderName and ReadOtherUsersWithPerUserFromTemp.
        /// </summary>
        private IErrorNotifier ErrorNotifier;

        public ApplicationUtilities(IErrorNotifier errorNotifier)
        {
            this.ErrorNotifier = errorNotifier;
        }

        private RegistryKey GetLocalMachineRegistryKey(string subKeyName)
        {
            // Hands the lookup to RegistryCompatabilityHelper.OpenFirstSubKey over
            // ALL_HKLM_REGISTRY_ROOTS; callers must handle a null result.
            return RegistryCompatabilityHelper.OpenFirstSubKey(subKeyName, writable: false, area: RegistryCompatabilityHelper.ALL_HKLM_REGISTRY_ROOTS);
        }

        private int GetDotNetFrameworkVersion()
        {
            RegistryKey ndpKey = GetLocalMachineRegistryKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\");
            // A missing key and a missing Release value both map to 0, which
            // IsDontNet462OrLaterInstalled treats as below DotNet462.
            if (ndpKey != null && ndpKey.GetValue("Release") != null)
                return (int) ndpKey.GetValue("Release");
            else
                return 0; // .NET Framework version 4.5 or later is not detected.
        }

        public bool SolidworksIsRunning
        {
            get
            {
                var processList = Process.GetProcesses();
                foreach (Process p in processList)
                {
                    // ProcessName carries no extension, and upper-casing it makes the match
                    // case-insensitive; the loop stops at the first match.
                    if (p.ProcessName.ToUpper() == "SLDWORKS")
                    {
                        Log.Verbose("SolidWorks is running: " + p.ProcessName);
                        return true;
                    }
                }
                Log.Verbose("SolidWorks is not running");
                return false;
            }
        }

        public bool SwaiIsInstalled
        {
            get
            {
                // A null area leaves the choice of roots to OpenFirstSubKey. Only the key's
                // existence counts, and no value is read.
                RegistryKey localKey = RegistryCompatabilityHelper.OpenFirstSubKey( SwaiBaseRegistryPath + SwaiInstalledRegistryKey, false, null);
                if (localKey != null)
                {
                    Log.Verbose("ZalneVik Print for SolidWorks installed");
                    return true;
                }
                Log.Verbose("ZalneVik Print for SolidWorks is not installed");
                return false;
            }
        }

        public bool MivovexIsInstalled()
        {
            try
            {
                // Only RegArea.x64_HKLM is opened here, whereas GetCloudAgentRegistryKey walks
                // every area that OpenAllSubKeys returns.
                var uninstallKey = RegistryCompatabilityHelper.OpenSubKey(RegistryCompatabilityHelper.RegArea.x64_HKLM, MivovexBaseUninstallRegistryKey, false);
                if (uninstallKey == null)
                {
                    return false;
                }
                foreach (var subKeyName in uninstallKey.GetSubKeyNames())
                {
                    var subKey = uninstallKey.OpenSubKey(subKeyName, false);
                    if (subKey != null)
                    {
                        try
                        {
                            var value = subKey.GetValue(DISPLAYNAME_REGISTRY_VALUENAME);
                            // The comparison is exact after lower-casing, so a DisplayName with
                            // extra text does not match. A missing value makes the whole
                            // expression null, and that subkey is skipped.
                            if (value?.ToString().ToLower() == "zalnevikprint")
                            {
                                Log.Verbose("ZalneVik Print detected");
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure on one subkey is logged and the scan goes on to the next
                            // one. A failure opening the uninstall key itself ends in false.
                            Log.Verbose("Error reading registry key: " + e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Verbose("Error accessing registry key: " + e.ToString());
            }
            Log.Verbose("ZalneVik Print not detected");
            return false;
        }
        
        public string GetMivovexPerMachineInstallDir()
        {
            try
            {
                var mivovexKey = RegistryCompatabilityHelper.OpenSubKey(RegistryCompatabilityHelper.RegArea.x64_HKLM, MivovexBaseRegistryPath, false);
                if (mivovexKey != null)
                {
                    // An existing key without this value also gives null. A non-string value makes
                    // the cast throw, and the catch turns that into null.
                    var installPath = (string)mivovexKey.GetValue(MivovexPerMachineInstallDirKey);
                    Log.Verbose("Returning per-machine install path: " + installPath);
                    return installPath;
                }
            }
            catch (Exception e)
            {
                Log.Verbose("Error accessing registry key: " + e.ToString());
            }
            Log.Verbose("No per-machine install path found, returning null");
            return null;
        }

        public bool MivovexIsInstalledPerMachine()
        {
            if (GetMivovexPerMachineInstallDir() != null)
            {
                return true;
            }
            return false;
        }

        public bool MivovexIsInstalledPerUser()
        {
            // This requires that no per-machine dir exists, so per-machine and per-user can never
            // both be true. Each call reads the registry again.
            if (GetMivovexPerMachineInstallDir() == null && MivovexIsInstalled())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flattens the subkeys of every key that OpenAllSubKeys returns, and FirstOrDefault stops
        /// the lazy scan at the first one whose DisplayName contains the bundle name. OpenSubKey
        /// can yield null, and RegistryValueContains answers that with false.
        /// </summary>
        private RegistryKey GetCloudAgentRegistryKey()
        {
            // Search x86 and x64 registers for CloudAgent Bundle
            return RegistryCompatabilityHelper
                .OpenAllSubKeys(UNINSTALL_REGISTRY_PATH, writable: false, area: null)
                .SelectMany(key =>
                    key.GetSubKeyNames()
                    .Select(name => key.OpenSubKey(name))
                )
                .Where(subkey =>
                    RegistryValueContains(subkey, DISPLAYNAME_REGISTRY_VALUENAME, CLOUD_AGENT_BUNDLE_DISPLAY_NAME)
                ).FirstOrDefault();
        }

        public bool IsCloudAgentBundleInstalled()
        {
            RegistryKey CloudAgentRegistryKey = GetCloudAgentRegistryKey();
            bool result = CloudAgentRegistryKey != null;

            if (result)
            {
                Log.Verbose($"Cloud Agent bundle found at {CloudAgentRegistryKey.Name} in {CloudAgentRegistryKey.View}");
            }
            else
            {
                Log.Verbose("Cloud Agent bundle not found");
            }

            return result;
        }

        public Version GetCloudAgentVersion()
        {
            RegistryKey CloudAgentRegistryKey = GetCloudAgentRegistryKey();
            bool foundAgent = CloudAgentRegistryKey != null;

            // A default Version is 0.0, so callers get 0.0 both when no bundle is found and when
            // its key holds no version value.
            Version version = new Version();
            if (foundAgent)
            {
                version = GetVersionFromRegistryKey(CloudAgentRegistryKey);
            }

            return version;
        }

        private static Version GetVersionFromRegistryKey(RegistryKey regKey)
        {
            // Old CloudAgents registry description had a BundleVersion property with their version.
            // New CloudAgents registry description has a DisplayVersion property instead.
            string[] valueNames = regKey.GetValueNames();
            // BundleVersion wins when both values exist. A string that Version cannot parse makes
            // the constructor throw, and nothing here catches it.
            if (Array.Exists(valueNames, (s => s.Equals("BundleVersion"))))
            {
                return new Version((string)regKey.GetValue("BundleVersion"));
            }
            else if (Array.Exists(valueNames, (s => s.Equals("DisplayVersion"))))
            {
                return new Version((string)regKey.GetValue("DisplayVersion"));
            }

            Log.Verbose($"No version available for registry key: {regKey.Name}");
            return new Version();
        }

        private static bool RegistryValueContains(RegistryKey key, string valName, string valToFind)
        {
            if (key == null)
            {
                return false;
            }

            var value = key.GetValue(valName);
            if (value == null)
            {
                return false;
            }

            var values = Enumerable.Empty<string>();
            // Only String and MultiString values are searched; any other kind, such as DWord,
            // leaves values empty and gives false. The match is a case-sensitive substring, so the
            // bundle name followed by extra words still matches.
            switch (key.GetValueKind(valName))
            {
                case RegistryValueKind.String:
                    values = new[] { (string)value };
                    break;
                case RegistryValueKind.MultiString:
                    values = (string[])value;
                    break;
            }

            return values.Any(s => s != null && s.Contains(valToFind));
        }

        public bool AttemptingToUpgradeFromPerUserToPerMachine(bool currentSessionIsPerMachine)
        {
            // The non-short-circuit & evaluates MivovexIsInstalledPerUser even when
            // currentSessionIsPerMachine is false.
            if (this.MivovexIsInstalledPerUser() & currentSessionIsPerMachine)
            {
                return true;
            }
            return false;
        }

        public bool AttemptingToUpgradeFromPerMachineToPerUser(bool currentSessionIsPerMachine)
        {
            // True only when a per-machine install exists and the current session is per-user.
            if (this.MivovexIsInstalledPerMachine() && !currentSessionIsPerMachine)
            {
                return true;
            }
            return false;
        }

        public void RemoveOutdatedInstallsFolder()
        {
            string installsPath = Path.Combine(
                LocalAppDataFolder, "Programs", "Brisavia", "Installs");

            Log.Verbose("Removing outdated installs folder: " + installsPath);
            try
            {
                // The delete is recursive. A missing folder or a locked file is only logged, so
                // this method does not throw.
                Directory.Delete(installsPath, true);
            }
            catch (Exception e)
            {
                Log.Verbose(String.Format("Failed to delete {0}, {1}", 
                    installsPath, e.Message));
            }
        }


        public string GetCurrentUsersHomeFolderName()
        {
            string path = "";
            string name = "";
            try
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // Falls back to %HOMEPATH% only when the UserProfile lookup comes back blank.
                if (string.IsNullOrWhiteSpace(path))
                {
                    path = Environment.ExpandEnvironmentVariables("%HOMEPATH%");
                }
                if (string.IsNullOrWhiteSpace(path))
                {
                    throw new Exception("Path is empty");
                }

                name = path.Split(new[] { '\\' }).Last();
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new Exception("Name is empty");
                }

                return name;
            }
            catch (Exception e)
            {
                // Both local throws and environment failures land here. The error is reported with
                // the partial path and name, and then a new Exception carrying only the message is
                // thrown.
                string message = "Failed to retrieve user's home folder: " + e.Message;
                Log.Verbose(message);

                var data = new Dictionary<string, object>
                {
                    ["homeFolderPath"] = path,
                    ["homeFolderName"] = name
                };
                this.ErrorNotifier.Send(null, message, data);
                throw new Exception(message);
            }
        }

        
        public bool PerUserInstalledForCurrentUser()
        {
            // Both the registry entry and the executable under this user's local app data folder
            // must exist.
            string perUserMivovexPath = LocalAppDataFolder + MivovexExecutableRelativePath;
            if (MivovexIsInstalledPerUser() && File.Exists(perUserMivovexPath))
            {
                return true;
            }
            return false;
        }

        public bool PerUserInstalledForOtherUsers(string username)
        {
            // Returns false only when a per-user install is registered and no other profile has
            // the executable. Every other case returns true, including when no per-user install
            // exists at all, and in that case the directory scan is skipped.
            if (MivovexIsInstalledPerUser() && OtherUsersWithPerUserInstalled(username).Count == 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns list of other user names that have per-user installed of ZalneVik.
        /// </summary>
        /// <param name="username">Name of the user</param>
        private List<string> OtherUsersWithPerUserInstalled(string username)
        {
            var otherUsersWithPerUserInstalled = new List<string>();
            // Profiles are read from the fixed C:\Users folder, and an enumeration failure
            // propagates to the caller.
            var usersHoldingFilesDir = new DirectoryInfo(@"C:\Users");

            // check each user directory that has files present for
            // currently installed version of ZalneVik Print.
            foreach (var userDir in usersHoldingFilesDir.EnumerateDirectories())
            {
                string mivovexExecPath = userDir.FullName + AppDataLocal + MivovexExecutableRelativePath;
                // The name comparison is exact and case-sensitive, so a differently cased folder
                // name counts as another user.
                if (File.Exists(mivovexExecPath) && userDir.Name != username)
                {
                    otherUsersWithPerUserInstalled.Add(userDir.Name);
                }
            }
            return otherUsersWithPerUserInstalled;
        }
        
        
        private string GetOtherUsersWithPerUserTempPath(int parentProcessId, string username = "")
        {
            string basePath = "";
            try
            {
                // GetTempPath ends with a separator, so the file name below is appended directly.
                basePath = Path.GetTempPath();

                // It is assumed that an elevated (per-machine) process, has the same IPC directory
                // as the non-elevated user process.
                // An override is required to verify that we don't assume that.
                if (!string.IsNullOrWhiteSpace(username))
                {
                    var currentUser = GetCurrentUsersHomeFolderName();
                    if (currentUser != username)
                    {
                        basePath = basePath.Replace(currentUser, username);
                    }
                }

                var perUserFilePath = string.Format("{0}{1}.txt",
                    basePath, parentProcessId);
                return perUserFilePath;
            }
            catch (Exception e)
            {
                string message = "Failed to retrieve user's temp directory: " + e.Message;
                Log.Verbose(message);

                var data = new Dictionary<string, object>
                {
                    ["tempDirPath"] = basePath
                };
                this.ErrorNotifier.Send(null, message, data);
                throw new Exception(message);
            }
        }

        public bool WriteOtherUsersWithPerUserToTemp(string username)
        {
            try
            {
                // The file is keyed by the parent's process id, so a reader must pass that same id
                // to ReadOtherUsersWithPerUserFromTemp. One name is written per line, and an empty
                // list still produces an empty file. Any failure returns false instead of
                // throwing.
                int parentProcessId = SingleInstanceHelper.GetParentProcessId(Process.GetCurrentProcess());
                string path = this.GetOtherUsersWithPerUserTempPath(parentProcessId, username);
                Log.Verbose("Writing file with other users with per-user to " + path);

                List<string> usersToWrite = OtherUsersWithPerUserInstalled(username); 
                File.WriteAllLines(path, usersToWrite.ToArray());
            }
            catch (Exception e)
            {
                Log.Verbose("Unable to write users with per-user installed to temp dir: " + e.Message);
                return false;
            }
            return true;
        }

        public List<string> ReadOtherUsersWithPerUserFromTemp(int processId)
        {
            // No username is passed, so this resolves the reader's own temp folder, which must
            // match the one the writer used. The call sits outside the try, so its exceptions
            // propagate as they are.
            string path = this.GetOtherUsersWithPerUserTempPath(processId);
            var otherUsers = new List<string>();

            try
            {
                Log.Verbose("Reading file with other users with per-user from " + path);
                var usersFromTemp = File.ReadLines(path).ToList();
                otherUsers.AddRange(usersFromTemp);
            }
            catch (Exception e)
            {
                // A missing or unreadable file is reported and then turned into an exception that
                // stops the caller.
                Log.Verbose("Failed to get other users with per-user from temp: " + e.Message);
                var data = new Dictionary<string, object>
                {
                    ["path"] = path,
                    ["reason"] = e.Message
                };
                this.ErrorNotifier.Send(null, "Unable to read per-machine elevated child process IPC temp file", data);
                throw new Exception("Installation of per-machine ZalneVik Print failed while detecting existing per-user installations. The installation of per-machine cannot safely proceed."); 
            }

            // The file is deleted after a successful read, so a second read with the same id
            // throws. A failed delete is only logged.
            try
            {
                if (File.Exists(path))
                {
                    Log.Verbose("Deleting file");
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Log.Verbose("Failed to delete other users with per-user temp file: " + e.Message);
                // this is fine
            }

            return otherUsers;
        }


        private string GetCachedInstallerPath()
        {
            try
            {
                // Get cached installer for current user
                string[] fileList = Directory.GetFiles(
                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + PackageCacheRelative,
                    "ZalneVikPrintInstaller.exe",
                    SearchOption.AllDirectories);

                if (fileList.Length == 0)
                {
                    return "";
                }

                // Files may have been left behind, so log every
                // cached installer that was found.
                if (fileList.Length >= 1)
                {
                    Log.Standard("Found cached installers:");
                    foreach (string file in fileList)
                    {
                        Log.Standard("  " + file);
                    }
                }

                // Directory.GetFiles guarantees no order, so when several cached installers exist,
                // this code does not determine which one is returned.
                Log.Standard("Returning first cached installer found: " + fileList[0]);
                return fileList[0];
            }
            catch (System.IO.DirectoryNotFoundException dnfe)
            {
                Log.Verbose("The package cache does not exist: " + dnfe.Message);
            }
            catch (Exception e)
            {
                Log.Verbose("Unknown error looking for package cache: " + e.Message);
            }

            // An empty string is the not-found result for both no match and any error, and
            // CurrentUserHasCachedInstaller tests for it.
            return "";
        }

        public bool CurrentUserHasCachedInstaller()
        {
            if (this.GetCachedInstallerPath() == "")
            {
                return false;
            }
            return true;
        }

        public void UninstallMivovexPerUser(UninstallationCallback callback)
        {
            // When GetCachedInstallerPath returns an empty string, Start throws and the callback
            // never runs, so callers need CurrentUserHasCachedInstaller to be true first.
            Process process = new Process()
            {
                StartInfo = {
                    FileName = this.GetCachedInstallerPath(),
                    Arguments = "/uninstall /quiet"
                },
                EnableRaisingEvents = true
            };

            // EnableRaisingEvents must be set for Exited to fire. The callback runs after the
            // uninstaller exits, while this method returns right after starting it.
            process.Exited += (sender, args) => { callback(); };

            process.Start();
        }

        public bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public bool IsOSSupported
        {
            get { return Environment.OSVersion.Version >= minimumSupportedOS; }
        }

        public string LocalAppDataFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
        }

        public string ProgramFilesFolder
        {
            // ProgramW6432 names the 64-bit Program Files folder even inside a 32-bit process,
            // where %ProgramFiles% would point to the x86 folder.
            get { return Environment.ExpandEnvironmentVariables("%ProgramW6432%"); }
        }

        public bool IsDontNet462OrLaterInstalled
        {
            get
            {
                return this.GetDotNetFrameworkVersion() >= DotNet462;
            }
        }

        public void StartProcess(ProcessStartInfo processInfo)
        {
            Process.Start(processInfo);
        }

        public string GetNumberedStringFromListOfStrings(List<string> list)
        {
            var str = "";
            for(int i = 0; i < list.Count; i++)
            {
                // Each item gets a leading newline and its 1-based number, so ["a","b"] gives
                // "\n1. a\n2. b", and an empty list gives "".
                str = str + "\n" + (i + 1).ToString() + ". " + list[i];
            }
            return str;
        }

        public virtual int RelaunchElevated()
        {
            var currentProcess = Process.GetCurrentProcess();
            string currentProcFilePath = currentProcess.MainModule.FileName;
            var procInfo = new ProcessStartInfo();
            procInfo.FileName = currentProcFilePath;
            // The child receives -quiet, /relaunch and the current home folder name in quotes. The
            // name lookup can throw before anything starts.
            procInfo.Arguments = string.Format("-quiet /relaunch \"{0}\"", this.GetCurrentUsersHomeFolderName());
            // The runas verb requests elevation through the UAC prompt, and declining it makes
            // Start throw Win32Exception.
            procInfo.Verb = "runas";

            var proc = new Process { StartInfo = procInfo };
            Log.Verbose("Launching elevated child process at: " + proc.StartInfo.FileName);

            proc.Start();
            // Blocks until the elevated child exits, then returns its id, which can still be read
            // from the exited Process object.
            proc.WaitForExit();
            Log.Verbose("Child process ID: " + proc.Id);

            return proc.Id;
        }

        public int? TryRelaunchElevated()
        {
            try
            {
                // Only Win32Exception becomes null; other failures, such as those from
                // GetCurrentUsersHomeFolderName, still propagate.
                return this.RelaunchElevated();
            }
            catch (Win32Exception)
            {
                // The most likely exception is "The operation was canceled by
                // the user", which is expected when the user doesn't accept
                // the UAC prompt.
            }

            return null;
        }

        public void ExitGracefully(int exitCode)
        {
            Log.Verbose("Exiting gracefully");
            // Environment.Exit ends the process, so this call does not return.
            Environment.Exit(exitCode);
        }

        public void WaitForDebugger(string whatToDebug)
        {
        }
    }
}
