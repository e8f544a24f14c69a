/*
 * Wraps one registry uninstall entry, reading its display values once at construction and later
 * running its uninstaller. IsMsi, derived from whether UninstallString starts with msiexec.exe,
 * picks between UninstallMsi, which reuses the registered msiexec arguments, and UninstallExe,
 * which runs the first quoted executable with /uninstall. Uninstall first reopens the registry key
 * through RegistryCompatabilityHelper and does nothing if the key has gone. Equality and hashing
 * use only DisplayName and DisplayVersion, which InstallationManager relies on to drop duplicates.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace WindowsInstallHelper
{
    class InstalledProgram : IEquatable<InstalledProgram>
    {
        const string MsiExec = "msiexec.exe";
        Logger logger;

        void Log(string s)
        {
            logger.Log($"{DisplayName}: {s}");
        }

        public InstalledProgram(Logger logger, RegistryKey key, string keyName, RegistryCompatabilityHelper.RegArea regArea, string registryPath)
        {
            this.logger = logger;
            // Convert.ToString turns a missing value (null) into an empty string, so these
            // properties are never null afterwards.
            DisplayName = Convert.ToString(key.GetValue("DisplayName"));
            Publisher = Convert.ToString(key.GetValue("Publisher"));
            DisplayVersion = Convert.ToString(key.GetValue("DisplayVersion"));
            UninstallString = Convert.ToString(key.GetValue("UninstallString"));

            KeyName = keyName;
            RegArea = regArea;
            RegistryPath = registryPath;
            try
            {
                // Any exception from the file probe, including one for an unrecognised
                // DisplayName, is swallowed, so construction does not fail here and IsPerMachine
                // falls back to false.
                if (!string.IsNullOrWhiteSpace(DisplayName))
                {
                    IsPerMachine = InstallationContextHelper.IsPerMachineInstall(DisplayName);
                }
                else
                {
                    IsPerMachine = false;
                }
            }
            catch(Exception)
            {
                IsPerMachine = false;
            }
        }

        /// <summary>
        /// Changes DisplayName and therefore also ToString, Equals and GetHashCode.
        /// InstallationManager calls it before Distinct, so the hashes are settled by then.
        /// </summary>
        public void UpdateNameForMSI() {
            DisplayName += " (MSI)";
        }

        public string DisplayName { get; private set; }
        public string Publisher { get; private set; }
        public string DisplayVersion { get; private set; }
        public string DisplayNameVersion { get { return $"{DisplayName}:{DisplayVersion}"; } }
        public string UninstallString { get; private set; }
        public RegistryCompatabilityHelper.RegArea RegArea { get; private set; }
        private string RegistryPath { get; }
        private string KeyName { get; }

        public bool IsPerMachine { get; }

        /// <summary>
        /// The comparison is case-insensitive but looks only at the start of the string, so a
        /// quoted or fully qualified msiexec path does not count as MSI.
        /// </summary>
        public bool IsMsi
        {
            get
            {
                return UninstallString.ToLower().StartsWith(MsiExec);
            }
        }

        private string ExeName
        {
            get
            {
                MatchCollection matches =  Regex.Matches(UninstallString, "\"([^\"]*)\"");
                if (matches.Count > 0)
                {
                    return matches[0].Value;
                }
                return "";
            }
        }

        private int UninstallMsi(bool elevate, bool quiet, string args)
        {
            string uninstall = UninstallString;
            int exitCode = 0;
            try
            {
                var startInfo = new System.Diagnostics.ProcessStartInfo(MsiExec);
                string logpath = Path.Combine(Environment.ExpandEnvironmentVariables(@"%TEMP%"), $"{DisplayName}-uninstall.log");
                if (string.IsNullOrEmpty(args))
                {
                    // Drops the leading "msiexec.exe " (11 + 1 = 12 characters) from the
                    // registered command. With quiet set, "MsiExec.exe /X{GUID}" becomes /X{GUID}
                    // /quiet /l*V followed by the quoted log path in the temp folder.
                    // Caller-supplied args replace this whole line, including the product code.
                    startInfo.Arguments = $"{uninstall.Remove(0, MsiExec.Length + 1)}{(quiet ? " /quiet" : "")} /l*V \"{logpath}\"";
                }
                else
                {
                    startInfo.Arguments = args;
                }

                startInfo.Verb = elevate ? "runas" : "open";
                Log("Uninstalling ...");
                Log(UninstallString);
                Log($"{startInfo.Verb} msiexec.exe {startInfo.Arguments}");

                var uninstallProcess = new System.Diagnostics.Process();
                uninstallProcess.StartInfo = startInfo;
                uninstallProcess.Start();
                uninstallProcess.WaitForExit();

                // Retry for MSI's which do not specify elevation as required
                // as there's no distiction between purely per-machine and 
                // per-user MSI's
                if (uninstallProcess.ExitCode == 1603)
                {
                    // The retry reuses the same arguments and forces elevation whatever elevate
                    // was.
                    startInfo.Verb = "runas";
                    Log("Uninstalling with elevation...");
                    Log($"{startInfo.Verb} msiexec.exe {startInfo.Arguments}");

                    var uninstallProcess2 = new System.Diagnostics.Process();
                    uninstallProcess2.StartInfo = startInfo;
                    uninstallProcess2.Start();
                    uninstallProcess2.WaitForExit();

                    exitCode = uninstallProcess2.ExitCode == 1605 ? 0 : uninstallProcess2.ExitCode;
                }
                else
                {
                    // 1605 from msiexec means the product is not installed, which counts as a
                    // successful removal.
                    exitCode = uninstallProcess.ExitCode == 1605 ? 0 : uninstallProcess.ExitCode;
                }
            }
            catch (Exception e)
            {
                Log($"Error uninstalling {DisplayNameVersion}");
                Log(e.ToString());
                exitCode = -1;
            }
            return exitCode;
        }

        private int UninstallExe(bool elevate, bool quiet, string args)
        {
            int exitCode;
            try
            {
                // Mono cannot start a file name that still holds its quotes.
                var startInfo = new System.Diagnostics.ProcessStartInfo(ExeName.Trim('"'));
                if (string.IsNullOrEmpty(args))
                {
                    // The default arguments are /uninstall, plus /quiet when requested. Any
                    // switches in the registered UninstallString are not used.
                    startInfo.Arguments = $"/uninstall{(quiet ? " /quiet" : "")}";
                }
                else
                {
                    startInfo.Arguments = args;
                }

                startInfo.Verb = elevate ? "runas" : "open";
                Log("Uninstalling ...");
                Log(UninstallString);
                Log($"{startInfo.Verb} {startInfo.FileName} {startInfo.Arguments}");

                var uninstallProcess = new System.Diagnostics.Process();
                uninstallProcess.StartInfo = startInfo;
                uninstallProcess.Start();
                uninstallProcess.WaitForExit();

                // An empty ExeName makes Start throw, which lands in the catch below and returns
                // -1.
                exitCode = uninstallProcess.ExitCode == 1605 ? 0 : uninstallProcess.ExitCode;
            }
            catch (Exception e)
            {
                Log($"Error uninstalling {DisplayNameVersion}");
                Log(e.ToString());
                exitCode = -1;
            }
            return exitCode;
        }

        /// <summary>
        /// Returns -1 without launching anything when the entry's subkey is no longer present, for
        /// example when it was already removed through another view.
        /// </summary>
        public int Uninstall(bool elevate, bool quiet, string args)
        {
            if (CheckIfKeyStillExists())
            {
                if (IsMsi)
                {
                    return UninstallMsi(elevate, quiet, args);
                }
                else
                {
                    return UninstallExe(elevate, quiet, args);
                }
            }
            else
            {
                return -1;
            }
        }

        public void DeleteFromRegistry()
        {
            // 38 is the length of a braced GUID such as {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX},
            // the form MSI product codes take, so entries keyed by plain names are refused.
            if (KeyName.Length != 38)
            {
                throw new Exception($"Cannot delete registry key due to bad key name ({KeyName}) for {DisplayNameVersion} from {RegArea.ToString()}: {RegistryPath}");
            }

            // Opening with writable set goes through CreateSubKey, so the parent path is created
            // if missing. DeleteSubKeyTree then removes KeyName with all its children and throws
            // if KeyName is absent.
            using (var uninstallKey = RegistryCompatabilityHelper.OpenSubKey(RegArea, RegistryPath, true))
            {
                uninstallKey.DeleteSubKeyTree(KeyName);
                Log($"Deleted: {DisplayNameVersion} from {RegArea.ToString()}: {RegistryPath}");
            }
        }

        /// <summary>
        /// Each alternative is anchored, so it must match the whole DisplayName: "Insight 2.1"
        /// matches but "Insight 2.1 Beta" does not.
        /// </summary>
        static readonly Regex NotMivovexBlacklist = new Regex("^ZalneVik Workbench for Desktop$|^ZalneVik Workbench$|^FenletorStudio$|^Insight [0-9.]+$|^Brisavia Update Manager$");

        /// <summary>
        /// Returns true for a blacklisted name, and InstallationManager keeps only entries for
        /// which this is false.
        /// </summary>
        public bool IsNotMivovexRelated()
        {
            return NotMivovexBlacklist.IsMatch(DisplayName);
        }

        public void FixUninstallString()
        {
            if (IsMsi && UninstallString.Contains("/I{"))
            {
                UninstallString = UninstallString.Replace("/I{", "/X{");
            }
        }

        /// <summary>
        /// Includes Publisher, unlike Equals; Disambiguate compares entries through this string.
        /// </summary>
        public override string ToString() {
            return $"[{{ DisplayName : {DisplayName}}}, {{Publisher : {Publisher}}}, {{DisplayVersion : {DisplayVersion}}}]";
        }

        public bool Equals( InstalledProgram other)
        {
            return other != null &&
                    DisplayName == other.DisplayName &&
                    DisplayVersion == other.DisplayVersion;
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as InstalledProgram);
        }

        static int GetHashCode(Object obj)
        {
            return obj != null ? obj.GetHashCode() : 0;
        }

        /// <summary>
        /// Sums the two field hashes, counting null as 0, which stays consistent with Equals
        /// because both use the same two fields.
        /// </summary>
        public override int GetHashCode()
        {
            return GetHashCode(DisplayName) + GetHashCode(DisplayVersion);
        }

        /// <summary>
        /// Reopens the parent key read-only in the stored area and path, and reports whether
        /// KeyName is still a subkey of it.
        /// </summary>
        private bool CheckIfKeyStillExists()
        {
            var uninstallKey = RegistryCompatabilityHelper.OpenSubKey(RegArea, RegistryPath, false);

            // If this registry is a read-only registry (eg: HKCR) then openSubKey will return null if the key does not exist
            var subKey = uninstallKey.OpenSubKey(KeyName);

            if (subKey == null)
            {
                return false;
            }
            return true;
        }
    }
}
