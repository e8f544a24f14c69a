/*
 * Runs GathererServiceLauncher.exe under mono, with HOME and the working directory set to a
 * private temporary folder. The data services it started are found by reading each process's /proc
 * command line. The test checks that a plain launch replaces a running data service with a new
 * one, and that -stop only stops it. Dispose kills any that remain and removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace GathererServiceLauncher.Tests
{
    public class LauncherTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
        private readonly string _dataService = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gc_print_data_service.exe");

        public LauncherTests()
        {
            Directory.CreateDirectory(_home);
        }

        private void Launch(string arguments)
        {
            var startInfo = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GathererServiceLauncher.exe")}\" {arguments}")
            {
                UseShellExecute = false,
                WorkingDirectory = _home
            };
            startInfo.EnvironmentVariables["HOME"] = _home;
            // MONO_IOMAP=all makes Mono match paths case-insensitively and accept backslashes.
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var launcher = Process.Start(startInfo))
            {
                // Only the launcher is awaited; the data service it starts keeps running and is
                // found later by polling.
                Assert.True(launcher.WaitForExit(60000));
            }
        }

        /// <summary>
        /// The data services started from this test's folder, found by the exe their command line runs.
        /// </summary>
        private int[] DataServices()
        {
            return Process.GetProcesses().Where(p =>
            {
                try
                {
                    // /proc/<pid>/cmdline holds the arguments separated by NUL bytes, so matching
                    // the exact exe path picks only data services run from these binaries. A
                    // process that exits or cannot be read counts as no match.
                    return File.ReadAllText($"/proc/{p.Id}/cmdline").Split('\0').Contains(_dataService);
                }
                catch (Exception)
                {
                    return false;
                }
            }).Select(p => p.Id).ToArray();
        }

        private int[] WaitFor(Func<int[], bool> done)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            var found = DataServices();
            // Polls every 200 ms for up to 20 seconds. It returns the last list even when the
            // condition never held, leaving the failure to the assertion.
            while (!done(found) && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(200);
                found = DataServices();
            }
            return found;
        }

        [Fact]
        public void StopsTheRunningDataServiceAndStartsANewOneAndWithStopOnlyStops()
        {
            Launch("");
            var first = Assert.Single(WaitFor(found => found.Length == 1));

            Launch("");
            // The second launch must leave exactly one data service, with a different id from the
            // first.
            var second = Assert.Single(WaitFor(found => found.Length == 1 && found[0] != first));
            Assert.NotEqual(first, second);

            Launch("-stop");
            Assert.Empty(WaitFor(found => found.Length == 0));
        }

        public void Dispose()
        {
            foreach (var id in DataServices())
            {
                Process.GetProcessById(id).Kill();
            }
            Directory.Delete(_home, true);
        }
    }
}
