using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AssemblyMapClient;
using Xunit;

namespace AssemblyMapClient.Tests
{
    public class DummyServerTests
    {
        // The server it starts asks for its password and never answers (and under Mono the client has
        // no net.pipe), so DummyServer waits the configured time and gives up; the test ends the process.
        [Fact]
        public void StartsConfiguredServerAndWaitsForIt()
        {
            string machine = Guid.NewGuid().ToString();
            var watch = Stopwatch.StartNew();
            Exception error = Record.Exception(() => new DummyServer(machine, "Studio.sqlite"));
            watch.Stop();

            // Under Mono the started server is named after the runtime, so it is told by its arguments.
            var started = Process.GetProcesses()
                .Select(p => new { Process = p, CommandLine = CommandLine(p) })
                .Where(p => p.CommandLine.Contains("/SrcMachine:" + machine))
                .ToList();
            started.ForEach(p => p.Process.Kill());

            Assert.Equal("CommunicationFailedException", error?.GetType().Name);
            Assert.True(watch.ElapsedMilliseconds >= 1000);
            Assert.EndsWith("JobManager.AssemblyMap.exe\0/UsePort:57002\0/SrcMachine:" + machine + "\0/AMStudioDataFolderKeyToUse:StudioDataFolder\0/DatabasePath:Studio.sqlite\0",
                Assert.Single(started).CommandLine);
        }

        private static string CommandLine(Process process)
        {
            try
            {
                return File.ReadAllText($"/proc/{process.Id}/cmdline");
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}
