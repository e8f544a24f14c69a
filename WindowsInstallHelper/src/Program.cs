/*
 * Command-line entry point that brings one application to the version held in an installer file.
 * It parses options, looks up installed copies through InstallationManager, and compares their
 * DisplayVersion values with the installer's file version. It then does nothing, installs over the
 * existing copies, or uninstalls every match before installing. The static logger must be set
 * before Log is called, which is why each parse branch creates one first.
 */
using CommandLine;
using System;
using System.IO;

namespace WindowsInstallHelper
{
    class Program
    {
        static Logger logger;
        static void Log(string s = "") {
            logger.Log($"Main: {s}");
        }

        static void Usage() 
        {
            Log(@"
This tool will look for installed applications from Vendor Brisavia which match the supplied
--app-name, and check for the installer in --installer.

It will get the installed version and the file version from the installer.

If the version in the installer is lower that the currently installed version it will: -
*   uninstall the current version (using the supplied uninstall-params)
*   install the new installer (using the supplied install-params)

Otherwise it will: -
*   install the new installer (using the supplied install-params)
");
        }

        public class Options
        {
            [Option('a', "app-name", Required = true, HelpText = "Name of application to look for previous versions")]
            public string AppName { get; set; }

            [Option('i', "installer", Required = true, HelpText = "Path of installer to upgrade to")]
            public string InstallerPath { get; set; }

            [Option('l', "log-path", Required = true, HelpText = "Path to log file")]
            public string LogPath { get; set; }

            [Option('u', "uninstall-params", Required = false, HelpText = "Parameters to use when running uninstall")]
            public string UninstallParams { get; set; }

            [Option('p', "install-params", Required = false, HelpText = "Parameters to use when running install")]
            public string InstallParams { get; set; }

            [Option('c', "clean-installer", Required = false, HelpText = "If supplied then the installer will be removed after successful install")]
            public bool CleanInstaller { get; set; }
        }

        static int Main(string[] args)
        {
            int exitCode = 0;
            // WithParsed and WithNotParsed handle opposite outcomes, so exitCode stays 0 on any
            // parsed run, whatever the install or uninstall returned.
            Parser.Default.ParseArguments<Options>(args).WithParsed(o =>
            {
                logger = new Logger(o.LogPath);
                Log ($"Attempting to upgrade/downgrade to installer in {o.InstallerPath}");

                var installHelper = new InstallationManager(logger);

                // AppName may be "*" for every filtered program, or "name@version" to narrow the
                // match to one version.
                var existingInstalls = installHelper.FindMatchingInstalledPrograms(o.AppName);
                var installedVersions = new System.Collections.Generic.List<Version>(0);
                bool unknownVersionFound = false;
                foreach (var installedProgram in existingInstalls)
                {
                    // An empty or non-numeric DisplayVersion such as "1.2-beta" cannot be
                    // compared, so such a copy is marked for uninstall.
                    if (Version.TryParse(installedProgram.DisplayVersion, out Version installedVersion))
                        installedVersions.Add(installedVersion);
                    else
                        unknownVersionFound = true;
                    Log($"Found {o.AppName} v{installedProgram.DisplayVersion}");
                }
                // A FileVersion that is missing or holds extra text is read from its numeric parts.
                var installerInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(o.InstallerPath);
                if (!Version.TryParse(installerInfo.FileVersion, out Version installerVersion))
                    installerVersion = new Version(installerInfo.FileMajorPart, installerInfo.FileMinorPart,
                        installerInfo.FileBuildPart, installerInfo.FilePrivatePart);

                if (!unknownVersionFound && installedVersions.Count == 1 && installedVersions[0].CompareTo(installerVersion) == 0)
                {
                    Log($"{o.AppName} v{installerVersion} is already installed - doing nothing");
                } 
                else 
                {
                    // Uninstalls first when a version could not be parsed, when several copies
                    // exist, or when the single installed copy is newer. For example, with
                    // installer 1.5 an installed 1.4 is simply installed over, while an installed
                    // 1.6 is removed first. Finding no copies at all also leads to a plain
                    // install.
                    if (unknownVersionFound || installedVersions.Count > 1 ||
                        (installedVersions.Count == 1 && installedVersions[0].CompareTo(installerVersion) > 0))
                    {
                        Log($"Uninstalling existing versions of {o.AppName}");
                        // Elevation and quiet mode are both forced, and the uninstall result is
                        // not checked before installing.
                        installHelper.Uninstall(existingInstalls, true, true, o.UninstallParams);
                    }

                    Log($"Installing {o.AppName} v{installerVersion} \"{o.InstallerPath}\"");
                    int installExitCode = installHelper.Install(o.InstallerPath, true, o.InstallParams);

                    // The installer is deleted only when Install returned 0, so a failed install
                    // can be retried with the same copy.
                    if (o.CleanInstaller && installExitCode == 0)
                    {
                        Log($"Removing \"{o.InstallerPath}\"");
                        File.Delete(o.InstallerPath);
                    }
                }
            })
            .WithNotParsed(errs => 
            {
                if (logger == null)
                {
                    // Used only when parsing failed, since --log-path is unavailable then. It
                    // creates a new file next to the executable, named with the current time as a
                    // Windows file time.
                    logger = new Logger(Path.Combine(AppContext.BaseDirectory, $"InstallHelper_{DateTime.Now.ToFileTime()}.log"));
                }
                Usage();
                exitCode = 1;
            });
            return exitCode;
        }
    }
}
