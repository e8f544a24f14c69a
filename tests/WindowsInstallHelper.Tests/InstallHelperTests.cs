/*
 * Drives WindowsInstallHelper.exe as a separate process and reads its results from files. Each
 * test compiles small recorder programs into a private temporary folder, may register a fake
 * installed product under the current user's uninstall key, runs the helper, then checks which
 * recorders left an .args file and what it holds. The folder, product name and registry key are
 * unique per test instance, and Dispose removes the key and the folder afterwards.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

namespace WindowsInstallHelper.Tests
{
    /// <summary>
    /// Runs WindowsInstallHelper.exe as its user would, against products registered in this
    /// machine's registry (Mono's own store here) and installers built for the test that record
    /// the arguments they were started with.
    /// </summary>
    public class InstallHelperTests : IDisposable
    {
        private const string UninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "InstallHelperTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The same name is passed with -a and written as DisplayName, so only this test's
        /// registration can match.
        /// </summary>
        private readonly string _appName = "ZalneVik Test " + Guid.NewGuid().ToString("N");
        private readonly string _keyName = Guid.NewGuid().ToString("B").ToUpper();

        public InstallHelperTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The false argument makes a missing key not an error, as in tests that never register
            // a product.
            Registry.CurrentUser.DeleteSubKeyTree(UninstallPath + _keyName, false);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A program with the given file version that writes its arguments to &lt;exe&gt;.args and
        /// ends with the given exit code.
        /// </summary>
        private string BuildRecorder(string name, string version, int exitCode = 0)
        {
            string exe = Path.Combine(_dir, name + ".exe");
            var options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe };
            // Arguments are joined with single spaces, so the file records their text but not how
            // they were split or quoted.
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "[assembly: System.Reflection.AssemblyFileVersion(\"" + version + "\")]\n" +
                "class Recorder { static int Main(string[] args) { " +
                "System.IO.File.WriteAllText(System.Reflection.Assembly.GetEntryAssembly().Location + \".args\", string.Join(\" \", args)); return " + exitCode + "; } }");
            Assert.False(result.Errors.HasErrors);
            return exe;
        }

        private void RegisterInstalled(string version, string uninstaller)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(UninstallPath + _keyName))
            {
                key.SetValue("DisplayName", _appName);
                key.SetValue("Publisher", "Brisavia");
                key.SetValue("DisplayVersion", version);
                // The helper is expected to add the install parameters after this string's own
                // /uninstall switch, as the '/uninstall /quiet' check in the theory shows.
                key.SetValue("UninstallString", "\"" + uninstaller + "\" /uninstall");
            }
        }

        private int RunHelper(params string[] args)
        {
            // Each argument is wrapped in quotes so values with spaces, such as the product name
            // or '/quiet /norestart', reach the helper as one argument.
            var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "WindowsInstallHelper.exe"))
            {
                Arguments = string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Lets Mono map Windows-style paths, with backslashes and any letter case, onto the
            // file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                // Output is read and thrown away; only the exit code is returned.
                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void WithNoMatchingProductTheInstallerRunsWithTheInstallParameters()
        {
            string installer = BuildRecorder("installer", "2.0.0.0");

            int exitCode = RunHelper("-a", _appName, "-i", installer, "-l", Path.Combine(_dir, "helper.log"), "-p", "/quiet /norestart");

            Assert.Equal(0, exitCode);
            Assert.Equal("/quiet /norestart", File.ReadAllText(installer + ".args"));
        }

        /// <summary>
        /// Only a newer installed copy (a downgrade) is uninstalled first; an older one is upgraded
        /// in place, and the same version is left alone. A version that cannot be compared is
        /// uninstalled first.
        /// </summary>
        [Theory]
        [InlineData("3.0.0.0", true, true)]
        [InlineData("2.0-beta", true, true)]
        [InlineData("1.0.0.0", false, true)]
        [InlineData("2.0.0.0", false, false)]
        public void TheInstalledVersionDecidesWhatRuns(string installedVersion, bool uninstalled, bool installed)
        {
            string installer = BuildRecorder("installer", "2.0.0.0");
            string uninstaller = BuildRecorder("uninstaller", "1.0.0.0");
            // Which recorder wrote an .args file shows whether the uninstaller, the installer,
            // both or neither ran.
            RegisterInstalled(installedVersion, uninstaller);
            string log = Path.Combine(_dir, "helper.log");

            int exitCode = RunHelper("-a", _appName, "-i", installer, "-l", log, "-p", "/quiet");

            Assert.Equal(0, exitCode);
            Assert.Equal(uninstalled, File.Exists(uninstaller + ".args"));
            Assert.Equal(installed, File.Exists(installer + ".args"));
            if (uninstalled)
            {
                Assert.Equal("/uninstall /quiet", File.ReadAllText(uninstaller + ".args"));
                string text = File.ReadAllText(log);
                // The log must mention the uninstall before the install.
                Assert.True(text.IndexOf("Uninstalling existing versions") < text.IndexOf("Installing " + _appName));
            }
        }

        [Fact]
        public void WithCleanInstallerAFailedInstallLeavesTheInstallerInPlace()
        {
            // The non-zero exit code makes the installer run fail.
            string installer = BuildRecorder("installer", "2.0.0.0", 1603);

            RunHelper("-a", _appName, "-i", installer, "-l", Path.Combine(_dir, "helper.log"), "-c");

            // With -c, the installer must have run and must still be on disk after failing.
            Assert.True(File.Exists(installer + ".args"));
            Assert.True(File.Exists(installer));
        }

        [Fact]
        public void AMissingInstallerArgumentEndsWithExitCode1()
        {
            Assert.Equal(1, RunHelper("-a", _appName, "-l", Path.Combine(_dir, "helper.log")));
        }
    }
}
