/*
 * Tests JobManager.AssemblyMap in two ways. The first test runs the executable with a wrong
 * /SecretPass and expects it to exit within ten seconds without printing anything. The second test
 * hosts AssemblyMapService in this process and calls it through the generated client proxy. It
 * builds a zipped tray file and checks that previewing it succeeds and that the service's console
 * output names the tray entry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using AssemblyMapClient.SvcAssemblyMap;
using JobManager.AssemblyMapWcf;
using Xunit;
using static Tests.Shared.TestPorts;

namespace JobManager.AssemblyMap.Tests
{
    public class AssemblyMapTests
    {
        [Fact]
        public void WrongSecretPassEndsAtOnceWithoutHosting()
        {
            // Standard output is redirected so the test can check that it stays empty.
            var startInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JobManager.AssemblyMap.exe"), "/SecretPass:wrong")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(startInfo))
            {
                try
                {
                    Assert.True(process.WaitForExit(10000));
                    Assert.Equal(string.Empty, process.StandardOutput.ReadToEnd());
                }
                finally
                {
                    // A process still running after the wait is killed so it does not outlive the
                    // test.
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
            }
        }

        // net.pipe, the binding of the program and of the client, has no client side under Mono:
        // the service is hosted here over net.tcp on this machine and called through the client's proxy.
        [Fact]
        public void HostedServiceAnswersAndPreviewsTrayFile()
        {
            // The .objzf built here is a zip holding one tray.objtf entry whose text starts with a
            // Job Type line.
            string trayFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".objzf");
            using (ZipArchive tray = ZipFile.Open(trayFile, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(tray.CreateEntry("tray.objtf").Open()))
            {
                writer.Write("Job Type\n3");
            }

            int port = FreePort();

            var binding = new NetTcpBinding(SecurityMode.None);
            var address = new EndpointAddress($"net.tcp://127.0.0.1:{port}/JobManager.AssemblyMapWcf/AssemblyMap");
            var host = new ServiceHost(new AssemblyMapService("machine-1", Path.GetTempPath()));
            host.AddServiceEndpoint(typeof(JobManager.AssemblyMapWcf.IAssemblyMapService), binding, address.Uri);
            // Console output is captured only after the host opens, and restored in finally before
            // the host is aborted, so report holds only what the calls print.
            TextWriter console = Console.Out;
            var report = new StringWriter();
            try
            {
                host.Open();
                Console.SetOut(report);
                using (var client = new AssemblyMapServiceClient(binding, address))
                {
                    Assert.True(client.IsUp());
                    // The service is hosted in-process, so it reports this test's own process id.
                    Assert.Equal(Process.GetCurrentProcess().Id, client.GetProcessId());
                    Assert.True(client.PreviewFile(trayFile));
                }
            }
            finally
            {
                Console.SetOut(console);
                host.Abort();
                File.Delete(trayFile);
            }

            // Previewing wrote the entry name to the console, so it appears in the captured text.
            Assert.Contains("tray.objtf", report.ToString());
        }
    }
}
