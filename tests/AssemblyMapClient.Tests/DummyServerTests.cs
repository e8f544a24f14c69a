using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AssemblyMapClient;
using Xunit;

namespace AssemblyMapClient.Tests
{
    public class DummyServerTests
    {
        // The server it starts asks for its password and never answers (and under Mono the client has
        // no net.pipe), so DummyServer waits the configured time, gives up and ends the process.
        [Fact]
        public void StartsConfiguredServerWaitsForItAndEndsIt()
        {
            string machine = Guid.NewGuid().ToString();
            var watch = Stopwatch.StartNew();
            var start = Task.Run(() => new DummyServer(machine, "Studio.sqlite"));
            var started = Started(machine);
            while (!started.Any() && !start.IsCompleted)
            {
                started = Started(machine);
            }
            Exception error = Record.Exception(() => start.GetAwaiter().GetResult());
            watch.Stop();

            var left = Started(machine);
            left.ForEach(p => p.Process.Kill());

            Assert.Equal("CommunicationFailedException", error?.GetType().Name);
            Assert.True(watch.ElapsedMilliseconds >= 1000);
            Assert.EndsWith("JobManager.AssemblyMap.exe\0/UsePort:57002\0/SrcMachine:" + machine + "\0/AMStudioDataFolderKeyToUse:StudioDataFolder\0/DatabasePath:Studio.sqlite\0",
                Assert.Single(started).CommandLine);
            Assert.Empty(left);
        }

        // Under Mono the started server is named after the runtime, so it is told by its arguments.
        private static List<(Process Process, string CommandLine)> Started(string machine)
        {
            return Process.GetProcesses()
                .Select(p => (Process: p, CommandLine: CommandLine(p)))
                .Where(p => p.CommandLine.Contains("/SrcMachine:" + machine))
                .ToList();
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
