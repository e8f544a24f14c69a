/*
 * Runs the job manager executable as a child process for one test. The constructor copies the test
 * binaries and a studio database into a new temp folder. It rewrites the program's config to
 * shorten its timings and to put every endpoint on its own loopback port, recording each address
 * under the contract's short name. It then blocks until the printer service answers IsAlive. Open
 * looks an address up by the interface's type name to build a channel. Dispose sends a line to
 * stdin, kills the process if it outlives the wait, and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using JobManager.Logic.Interfaces;
using static Tests.Shared.TestPorts;
using Tests.Shared;

namespace JobManager.Tests
{
    /// <summary>
    /// Starts the job manager program in a folder of its own, on free ports of 127.0.0.1, and ends
    /// it as its user does: with a line on its console.
    /// </summary>
    internal sealed class JobManagerProcess : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// Maps a contract's last dot-separated name part to the endpoint address written into the
        /// config. The constructor fills it and Open reads it.
        /// </summary>
        private readonly Dictionary<string, string> _addresses = new Dictionary<string, string>();

        public string Folder { get; }

        public JobManagerProcess(string studioDatabase = null)
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // A GUID in N format gives each instance its own folder, so tests never share database
            // or data files.
            Folder = Path.Combine(Path.GetTempPath(), "jm-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "ServerDB"));
            foreach (var file in Directory.GetFiles(bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".json")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            // A database text passed by the caller replaces the copied Studio.sqlite. With null,
            // the file from the test output folder is used, read and written as text.
            File.WriteAllText(Path.Combine(Folder, "ServerDB", "Studio.sqlite"),
                              studioDatabase ?? File.ReadAllText(Path.Combine(bin, "ServerDB", "Studio.sqlite")));

            var config = XDocument.Load(Path.Combine(bin, "JobManager.exe.config"));
            foreach (var setting in config.Descendants("appSettings").Elements("add"))
            {
                switch ((string)setting.Attribute("key"))
                {
                    // Short slice and polling times let the printing tests reach their end states
                    // within PrintTimeout.
                    case "simulatedSliceTime": setting.SetAttributeValue("value", "0.3"); break;
                    case "RefreshPendingJobsIntervalInMiliseconds": setting.SetAttributeValue("value", "50"); break;
                }
            }
            foreach (var endpoint in config.Descendants("endpoint"))
            {
                // Each endpoint gets a port from FreePort and a random path segment, so two
                // processes never collide on an address.
                var address = $"net.tcp://127.0.0.1:{FreePort()}/JobManager/{Guid.NewGuid():N}";
                endpoint.SetAttributeValue("address", address);
                // For example, the contract "JobManager.Logic.Interfaces.IPrinterService" is
                // stored under "IPrinterService". Two endpoints with the same short name leave
                // only the later address.
                _addresses[((string)endpoint.Attribute("contract")).Split('.').Last()] = address;
            }
            config.Save(Path.Combine(Folder, "JobManager.exe.config"));

            var startInfo = new ProcessStartInfo(Path.Combine(Folder, "JobManager.exe"))
            {
                WorkingDirectory = Folder,
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Points the child's temp directory inside Folder, so its temp files are deleted with
            // the folder.
            startInfo.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(Folder, "tmp")).FullName;
            _process = Process.Start(startInfo);

            try
            {
                // Polls for up to 60 seconds. Communication and socket errors mean the listener is
                // not up yet and count as not ready; any other exception ends the wait.
                Wait.Until(() =>
                {
                    try { return Open<IPrinterService>().IsAlive(); }
                    catch (Exception ex) when (ex is CommunicationException || ex is SocketException) { return false; }
                }, TimeSpan.FromSeconds(60));
            }
            catch
            {
                // Stops the process and deletes the folder before rethrowing, so a failed start
                // leaves nothing running. The bare throw keeps the original exception.
                Dispose();
                throw;
            }
        }

        public T Open<T>()
        {
            // No security and maximal sizes and quotas let large uploads and zipped results pass
            // in one message.
            var binding = new NetTcpBinding(SecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(1)
            };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            // Throws KeyNotFoundException if no endpoint's contract ends with T's name.
            return ChannelFactory<T>.CreateChannel(binding, new EndpointAddress(_addresses[typeof(T).Name]));
        }

        public void Dispose()
        {
            // A newline on stdin asks the program to shut down; it gets 20000 ms before it is
            // killed.
            _process.StandardInput.WriteLine();
            if (!_process.WaitForExit(20000))
            {
                _process.Kill();
            }
            _process.Dispose();
            // IOException is ignored, so a file still locked after exit leaves the folder behind
            // instead of failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
