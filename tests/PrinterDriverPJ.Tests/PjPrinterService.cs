/*
 * Sets up an isolated environment for end-to-end PJ driver tests. It copies the test binaries into
 * separate job manager and printer service folders under a unique temp root, and moves every job
 * manager endpoint to a free port of the chosen address. The driver's client config is rewritten
 * to use the same ports. It then starts both processes, waits for the job manager to answer
 * IsAlive and for the printer service to write its ports file, and connects Client using that
 * file. Dispose stops both processes and deletes the root, and it also runs if startup fails.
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
using AlveRiaClient;
using Newtonsoft.Json.Linq;
using PrinterServiceServerConsole.Tests;
using static Tests.Shared.TestPorts;
using Tests.Shared;

namespace PrinterDriverPJ.Tests
{
    /// <summary>
    /// Starts the job manager program on free ports of one address and PrinterServiceServerConsole.exe
    /// with only PrinterDriverPJ in its driver list, each in a folder of its own; the driver's
    /// PrinterServiceConfig.xml is pointed at the job manager's ports.
    /// </summary>
    public class PjPrinterService : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps fixtures from sharing folders.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "pj-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Maps the last segment of each endpoint's contract name to its moved address; JobManager
        /// looks it up by the interface's type name, so the two must match.
        /// </summary>
        private readonly Dictionary<string, string> _jobManagerAddresses = new Dictionary<string, string>();
        private readonly Process _jobManager;
        private readonly Process _printerService;

        /// <summary>
        /// The default binds the job manager to loopback; DiscoveredJobManager passes another
        /// address.
        /// </summary>
        public PjPrinterService() : this(IPAddress.Loopback)
        {
        }

        protected PjPrinterService(IPAddress jobManagerAddress)
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            JobManagerFolder = Path.Combine(_root, "jm");
            var printerServiceFolder = Path.Combine(_root, "ps");
            Home = Path.Combine(_root, "home");
            Directory.CreateDirectory(Path.Combine(JobManagerFolder, "ServerDB"));
            Directory.CreateDirectory(printerServiceFolder);
            Directory.CreateDirectory(Path.Combine(Home, "tmp"));
            // GetFiles is not recursive, so only top-level files are copied into both folders; the
            // database under ServerDB is copied separately below.
            foreach (var file in Directory.GetFiles(bin))
            {
                File.Copy(file, Path.Combine(JobManagerFolder, Path.GetFileName(file)));
                File.Copy(file, Path.Combine(printerServiceFolder, Path.GetFileName(file)));
            }
            File.Copy(Path.Combine(bin, "ServerDB", "Studio.sqlite"), Path.Combine(JobManagerFolder, "ServerDB", "Studio.sqlite"));

            // The job manager's endpoints move to free ports of the address; the driver's
            // partialAddress templates follow them.
            var jobManagerConfig = XDocument.Load(Path.Combine(bin, "JobManager.exe.config"));
            foreach (var setting in jobManagerConfig.Descendants("appSettings").Elements("add"))
            {
                switch ((string)setting.Attribute("key"))
                {
                    // A short slice time and pending-job refresh interval keep job flows quick in
                    // tests.
                    case "simulatedSliceTime": setting.SetAttributeValue("value", "0.3"); break;
                    case "RefreshPendingJobsIntervalInMiliseconds": setting.SetAttributeValue("value", "50"); break;
                }
            }
            // Maps each original endpoint port to its new free port, so the driver's templates can
            // be rewritten to match below.
            var ports = new Dictionary<int, int>();
            foreach (var endpoint in jobManagerConfig.Descendants("endpoint"))
            {
                var address = new Uri((string)endpoint.Attribute("address"));
                ports[address.Port] = FreePort();
                var moved = $"net.tcp://{jobManagerAddress}:{ports[address.Port]}{address.AbsolutePath}";
                endpoint.SetAttributeValue("address", moved);
                _jobManagerAddresses[((string)endpoint.Attribute("contract")).Split('.').Last()] = moved;
            }
            jobManagerConfig.Save(Path.Combine(JobManagerFolder, "JobManager.exe.config"));
            var clientConfig = XDocument.Load(Path.Combine(bin, "PrinterServiceConfig.xml"));
            foreach (var partialAddress in clientConfig.Descendants("partialAddress"))
            {
                // The template holds a {0} host placeholder, swapped for a dummy host here only so
                // Uri can parse the port; the stored value keeps the placeholder.
                var template = new Uri(partialAddress.Value.Replace("{0}", "host"));
                // Only the ":port/" text is replaced, and the lookup throws if a template's port
                // belongs to no job manager endpoint.
                partialAddress.Value = partialAddress.Value.Replace(":" + template.Port + "/", ":" + ports[template.Port] + "/");
            }
            clientConfig.Save(Path.Combine(printerServiceFolder, "PrinterServiceConfig.xml"));

            var jobManagerStart = new ProcessStartInfo(Path.Combine(JobManagerFolder, "JobManager.exe"))
            {
                WorkingDirectory = JobManagerFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // MONO_IOMAP=all makes Mono tolerate path case and separator differences.
            jobManagerStart.EnvironmentVariables["MONO_IOMAP"] = "all";
            jobManagerStart.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(JobManagerFolder, "tmp")).FullName;
            _jobManager = Process.Start(jobManagerStart);
            // Output is redirected and drained by an empty handler so that a full pipe cannot
            // block the process.
            _jobManager.OutputDataReceived += (s, e) => { };
            _jobManager.BeginOutputReadLine();

            var userData = Path.Combine(Home, ".config", "Brisavia, Inc", "PrinterService");
            Directory.CreateDirectory(userData);
            // Limits the service to the PJ driver; the list is itself written as a string inside
            // the JSON.
            File.WriteAllText(Path.Combine(userData, "config.json"), "{ \"DriverLoadList\": \"['PrinterDriverPJ']\" }");
            var printerServiceStart = new ProcessStartInfo("mono", $"\"{Path.Combine(printerServiceFolder, "PrinterServiceServerConsole.exe")}\" -dynamic pj")
            {
                WorkingDirectory = Home,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // HOME and the XDG variables put the service's user config and data under Home, which
            // is where config.json was written and where the ports file is read from.
            printerServiceStart.EnvironmentVariables["HOME"] = Home;
            printerServiceStart.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Home, ".config");
            printerServiceStart.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Home, ".local", "share");
            printerServiceStart.EnvironmentVariables["TMPDIR"] = Path.Combine(Home, "tmp");
            printerServiceStart.EnvironmentVariables["MONO_IOMAP"] = "all";
            _printerService = Process.Start(printerServiceStart);
            _printerService.OutputDataReceived += (s, e) => { };
            _printerService.ErrorDataReceived += (s, e) => { };
            _printerService.BeginOutputReadLine();
            _printerService.BeginErrorReadLine();

            try
            {
                // Connection and socket failures count as not ready yet; any other exception
                // escapes and ends startup.
                Wait.Until(() =>
                {
                    try { return JobManager((JobManager.Logic.Interfaces.IPrinterService service) => service.IsAlive()); }
                    catch (Exception ex) when (ex is CommunicationException || ex is SocketException) { return false; }
                }, TimeSpan.FromSeconds(60));
                var portsFile = Path.Combine(Home, ".local", "share", "Brisavia", "PrinterService", "PrinterService.json");
                Wait.Until(() => File.Exists(portsFile), TimeSpan.FromSeconds(60));
                // A short pause gives the writer time to finish before the file is parsed.
                Thread.Sleep(500);
                var servicePorts = JObject.Parse(File.ReadAllText(portsFile));
                Client = new PrinterServiceClient(new ZmqTransportConfig("tcp", "127.0.0.1", (int)servicePorts["Port"], (int)servicePorts["EventPort"], null, null, 0, null));
                Client.Connect();
            }
            catch
            {
                // A failed startup still stops the processes and removes the folders before the
                // exception is rethrown.
                Dispose();
                throw;
            }
        }

        public PrinterServiceClient Client { get; }

        public string JobManagerFolder { get; }

        public string Home { get; }

        /// <summary>
        /// One call to the job manager as its own machine makes it (starting a print is done there),
        /// on a channel closed after the call.
        /// </summary>
        public TResult JobManager<T, TResult>(Func<T, TResult> call)
        {
            // Security is off and size quotas are raised to the maximum so that large replies are
            // not cut off by the default limits.
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            // The endpoint is chosen by T's type name, which must equal the last segment of a
            // contract name in the job manager config.
            var channel = ChannelFactory<T>.CreateChannel(binding, new EndpointAddress(_jobManagerAddresses[typeof(T).Name]));
            // The channel is aborted rather than closed, so a faulted channel cannot throw from
            // finally and hide the call's own exception.
            try
            {
                return call(channel);
            }
            finally
            {
                ((IClientChannel)channel).Abort();
            }
        }

        /// <summary>
        /// The client is terminated first, then the printer service is killed and awaited. A
        /// newline is written to the job manager's input, and it has 20 s to exit before it is
        /// killed.
        /// </summary>
        public void Dispose()
        {
            Client?.Terminate();
            if (!_printerService.HasExited)
            {
                _printerService.Kill();
            }
            _printerService.WaitForExit();
            _jobManager.StandardInput.WriteLine();
            if (!_jobManager.WaitForExit(20000))
            {
                _jobManager.Kill();
            }
            // A folder that is still locked is left behind rather than failing the test run.
            try { Directory.Delete(_root, true); } catch (IOException) { }
        }
    }
}
