/*
 * Collects installed programs from the Windows uninstall registry, keeps those with a listed
 * publisher and a name outside the blacklist, and runs their uninstallers or a new installer. The
 * constructor scans ten hive, view and path combinations through FindEarlierProductsHelper, merges
 * the results with Disambiguate and Distinct, and caches the list. FindMatchingInstalledPrograms
 * only filters that snapshot, so programs installed or removed afterwards are not seen. Uninstall
 * hands each match to InstalledProgram.Uninstall, while Install starts an installer directly and
 * waits for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace WindowsInstallHelper
{
    class InstallationManager
    {
        /// <summary>
        /// Passing this exact string to FindMatchingInstalledPrograms returns the whole cached list
        /// unfiltered.
        /// </summary>
        public static string ANY_NAME_PROGRAM = "*";
        readonly IReadOnlyList<InstalledProgram> _installedSoftware;
        const string MsiExec = "msiexec.exe";
        private Logger logger;

        public InstallationManager(Logger logger)
        {
            this.logger = logger;

            _installedSoftware = FindAllInstalledPrograms();
        }

        private void Log(string s)
        {
            logger.Log($"InstallationManager: {s}");
        }

        /// <summary>
        /// Returns an empty list instead of throwing when the hive cannot be read for lack of
        /// rights, or when the path does not exist so OpenSubKey gives null. Other registry errors
        /// are logged and rethrown, which aborts the constructor.
        /// </summary>
        private IList<InstalledProgram> FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea area, string registryPath)
        {
            var installed = new List<InstalledProgram>();
            Microsoft.Win32.RegistryKey uninstallKeyComponents;
            try
            {
                uninstallKeyComponents = RegistryCompatabilityHelper.OpenSubKey(area, registryPath, false);
            }
            catch (UnauthorizedAccessException e)
            {
                Log($"Cannot find products from registry for {area.ToString()}:{registryPath} due to {e.ToString()}");
                return installed;
            }

            try
            {
                if (uninstallKeyComponents != null)
                {
                    foreach (string subKeyName in uninstallKeyComponents.GetSubKeyNames())
                    {
                        var subkey = uninstallKeyComponents.OpenSubKey(subKeyName);
                        if (subkey != null)
                        {
                            var program = new InstalledProgram(logger, subkey, subKeyName, area, registryPath);
                            // Publisher must exactly equal one of these names, ignoring case.
                            // Variants such as "Brisavia Ltd" are skipped.
                            if (!program.IsNotMivovexRelated() &&
                                new string[] { "brisavia", "zalnevik", "zalnevik, inc." }.Any(s => string.Equals(s, program.Publisher, StringComparison.OrdinalIgnoreCase)))
                            {
                                // Turns an MSI /I{ install command into /X{ so that msiexec is
                                // later asked to remove the product instead of installing it.
                                program.FixUninstallString();
                                installed.Add(program);
                            }
                        }
                    }
                }
                return installed;
            }
            catch (Exception e)
            {
                Log($"Error accessing registry: {e.Message}: {uninstallKeyComponents.Name}, {uninstallKeyComponents.SubKeyCount} subkeys, {uninstallKeyComponents.View}\n{e.StackTrace}");
                throw e;
            }
        }

        private IReadOnlyList<InstalledProgram> FindAllInstalledPrograms()
        {
            var fullInstalled = new List<InstalledProgram>();

            // The same entry can be reached through several of these combinations, so duplicates
            // are expected here and are removed below. The leading backslash on the WOW6432Node
            // paths is trimmed only under Mono.
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x86_HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x86_HKCU, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x64_HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x64_HKCU, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x86_HKLM, @"\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x86_HKCU, @"\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x64_HKLM, @"\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x64_HKCU, @"\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x86_HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes"));
            fullInstalled.AddRange(FindEarlierProductsHelper(RegistryCompatabilityHelper.RegArea.x64_HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes"));

            // Disambiguate runs first, so MSI and non-MSI entries that share a name are kept apart
            // by renaming. Distinct then drops entries that are equal by DisplayName and
            // DisplayVersion only, ignoring Publisher and hive.
            fullInstalled = Disambiguate(fullInstalled);
            fullInstalled = fullInstalled.Distinct().ToList();

            return fullInstalled;
        }

        /// <summary>
        /// Keeps the first of several entries whose ToString (name, publisher, version) matches.
        /// The exception is when exactly one MSI and one non-MSI entry collide: then the MSI one
        /// gets " (MSI)" appended and both are kept. Example: an MSI "Tool 1.0" already in output
        /// and an EXE "Tool 1.0" arriving leaves "Tool (MSI) 1.0" and "Tool 1.0". A second EXE
        /// "Tool 1.0" arriving later matches the EXE entry with the same IsMsi and is dropped.
        /// </summary>
        private List<InstalledProgram> Disambiguate(List<InstalledProgram> input)
        {
            var output = new List<InstalledProgram>();
            input.ForEach( installedProgram => 
            {
                var existing = output.Where( candidate => candidate.ToString() == installedProgram.ToString());
                if (existing.Count() == 1)
                {
                    var existingItem = existing.First();
                    if (existingItem.IsMsi != installedProgram.IsMsi)
                    {
                        if (existingItem.IsMsi)
                        {
                            output.Remove(existingItem);
                            existingItem.UpdateNameForMSI();
                            output.Add(existingItem);
                            output.Add(installedProgram);
                        } 
                        else
                        {
                            installedProgram.UpdateNameForMSI();
                            output.Add(installedProgram);
                        }
                    }
                }
                else
                {
                    output.Add(installedProgram);
                }
            });
            return output;
        }

        /// <summary>
        /// Starts the installer at path, with the runas verb when elevate is set, and blocks until
        /// it exits. Exit code 1605, Windows Installer's code for a product that is not currently
        /// installed, is reported as 0. Any exception, such as a refused elevation prompt or a
        /// missing file, is logged and gives -1.
        /// </summary>
        public int Install(string path, bool elevate, string args)
        {
            int exitCode;

            try
            {
                var startInfo = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = path,
                    Arguments = args,
                    Verb = elevate ? "runas" : "open"
                };
                Log($"Installing ....");
                Log(Path.GetFileName(path));
                Log($"{startInfo.Verb} {path} {startInfo.Arguments}");
                var installProcess = new System.Diagnostics.Process();
                installProcess.StartInfo = startInfo;

                installProcess.Start();
                installProcess.WaitForExit();

                exitCode = installProcess.ExitCode == 1605 ? 0 : installProcess.ExitCode;
            }
            catch (Exception e)
            {
                Log($"Error installing {path}");
                Log(e.ToString());
                exitCode = -1;
            }
            return exitCode;
        }

        public IReadOnlyList<InstalledProgram> FindMatchingInstalledPrograms(string nameWithOptVersion)
        {
            if (nameWithOptVersion == ANY_NAME_PROGRAM)
            {
                return _installedSoftware;
            }

            var appArray = nameWithOptVersion.Split('@');
            var name = appArray[0];
            var existingSoftware = _installedSoftware.Where(s => s.DisplayName == name);

            if (appArray.Length == 2)
            {
                var version = appArray[1];
                existingSoftware = existingSoftware.Where(s => s.DisplayVersion == version);
            }

            return existingSoftware.ToList();
        }

        /// <summary>
        /// Tries every program in the list even after a failure. The result is -1 only when an
        /// uninstall threw; a non-zero exit code from InstalledProgram.Uninstall just skips the
        /// "Removed" log line and still returns 0.
        /// </summary>
        public int Uninstall(IReadOnlyList<InstalledProgram> toRemove, bool elevate, bool quiet, string args)
        {
            int exitCode = 0;
            foreach (var p in toRemove)
            {
                try
                {
                    if (p.Uninstall(elevate, quiet, args) == 0)
                    {
                        Log($" Removed {p.DisplayNameVersion}");
                    }
                }
                catch (Exception e)
                {
                    Log($"Cannot uninstall {p.DisplayNameVersion} due to {e?.ToString()}");
                    exitCode = -1;
                }
            }
            return exitCode;
        }
    }
}
