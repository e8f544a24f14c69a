/*
 * Sets up what the gatherer tests need and runs the gatherer twice on demand. The constructor
 * writes a printer service configuration that loads the FDM driver from the test folder. It also
 * starts the reporting server, whose uploads are read back from received.json under Storage.
 * TwoRuns starts an FDM printer server, runs the gatherer, restarts the printer with one more job
 * and runs again, so tests can compare the uploads of each run. Entry and Entries read a stored
 * upload's zip, and Dispose stops the servers and deletes the home folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using GathererRefactor.Configuration;
using Newtonsoft.Json;
using PrinterService.Config;
using PrinterServiceAPI;
using Sentry.Extensibility;
using static Tests.Shared.TestPorts;

namespace Gatherer.Tests
{
    /// <summary>
    /// A home folder of its own with the data service's folders, the reporting server stand-in on a
    /// free port, and the printer service's configuration with the FDM driver; an FDM printer
    /// stand-in answers on 127.0.0.18.
    /// </summary>
    public sealed class DataServiceFixture : IDisposable
    {
        public const string PrinterAddress = "127.0.0.18";

        /// <summary>
        /// A fresh folder for each fixture instance, so separate fixtures never see each other's
        /// files.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "gatherer-" + Guid.NewGuid().ToString("N"));
        private readonly List<FDMPrinter.CommServer> _printers = new List<FDMPrinter.CommServer>();

        public DataServiceFixture()
        {
            Directory.CreateDirectory(Home);
            // Keeps the FDM driver's firmware version table off the update server.
            Environment.SetEnvironmentVariable("IS_TEAMCITY", "true");
            var configFile = Path.Combine(Home, "printerservice.json");
            // DriversDirectory points at the test output folder and PrinterDataPath into this
            // home, where StartPrinter checks for printers.json.
            File.WriteAllText(configFile, JsonConvert.SerializeObject(new
            {
                DriverLoadList = "['PrinterDriverFDM']",
                DriversDirectory = AppDomain.CurrentDomain.BaseDirectory,
                PrinterDataPath = Path.Combine(Home, "printers.json"),
                DriverProperties = new { FDM = new { StatusUpdateTimeout = "1" } }
            }));
            PrinterServiceConfig = new JsonPrinterServiceConfig(configFile, "PrinterService");
            ReportingPort = FreePort();
            Storage = Path.Combine(Home, "received");
            Reporting = new ReportingServer.Server(ReportingPort, Storage);
            Reporting.Start();
            // Lazy defers both runs until a test first reads TwoRuns, then gives every later
            // reader the same result.
            _twoRuns = new Lazy<Runs>(RunTwice);
        }

        public IPrinterServiceConfig PrinterServiceConfig { get; }

        /// <summary>
        /// Two gathering runs against the reporting server: the printer's job log gains a job between them.
        /// </summary>
        public Runs TwoRuns => _twoRuns.Value;
        private readonly Lazy<Runs> _twoRuns;

        public class Runs
        {
            public ZalneVikConfig Config;
            public List<ReportingServer.Upload> First;
            public List<ReportingServer.Upload> Second;
        }

        private Runs RunTwice()
        {
            // The job log template from the data folder in the test output.
            var jobLog = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "joblog.log"));
            StartPrinter(jobLog);
            // One config serves both runs, so the second run works in the data folder the first
            // one left.
            var runs = new Runs { Config = Config($"http://localhost:{ReportingPort}/", "DataService") };
            Gatherer(runs.Config).ExceptionSafeExecute();
            runs.First = Received();
            // The next job repeats job 1001 a day later.
            StartPrinter(jobLog + string.Join("", jobLog.Split('\n').Where(l => l.Contains("-id 1001"))
                .Select(l => l.Replace("-id 1001", "-id 1002").Replace("{17145", "{17146") + "\n")));
            // Runs again against the restarted printer, whose log now has the copied job appended.
            // Split dropped each newline, so one is added back after every copied line.
            Gatherer(runs.Config).ExceptionSafeExecute();
            // received.json lists every upload so far, so skipping the first run's count leaves
            // only the second run's uploads.
            runs.Second = Received().Skip(runs.First.Count).ToList();
            return runs;
        }

        /// <summary>
        /// Reads the whole list again on each call.
        /// </summary>
        public List<ReportingServer.Upload> Received() =>
            JsonConvert.DeserializeObject<List<ReportingServer.Upload>>(File.ReadAllText(Path.Combine(Storage, "received.json")));

        /// <summary>
        /// The text of one entry of an uploaded zip.
        /// </summary>
        public string Entry(ReportingServer.Upload upload, Func<string, bool> name)
        {
            // Single throws unless exactly one entry matches; the predicate sees each entry's file
            // name without its folder.
            using (var zip = ZipFile.OpenRead(Path.Combine(Storage, upload.File)))
            using (var reader = new StreamReader(zip.Entries.Single(e => name(e.Name)).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        public List<string> Entries(ReportingServer.Upload upload)
        {
            using (var zip = ZipFile.OpenRead(Path.Combine(Storage, upload.File)))
            {
                return zip.Entries.Select(e => e.Name).ToList();
            }
        }
        public int ReportingPort { get; }
        public string Storage { get; }
        public ReportingServer.Server Reporting { get; }

        /// <summary>
        /// The data service's configuration as its start builds it, in this home folder.
        /// </summary>
        public ZalneVikConfig Config(string reportingUrl, string dataFolder)
        {
            // DataDir varies with dataFolder, while CommonDataDir is one folder under this home
            // for every config built here.
            var config = new ZalneVikConfig
            {
                DataDir = Path.Combine(Home, dataFolder),
                CommonDataDir = Path.Combine(Home, "CommonDataService"),
                PrinterServiceStartupTime = 3000
            };
            config.ReportingApi.Url = reportingUrl;
            config.EnsureInstallationIdCreatedOrThrow();
            return config;
        }

        public ZalneVikGathererMain Gatherer(ZalneVikConfig config) =>
            new ZalneVikGathererMain(config, new SentryErrorTracker(HubAdapter.Instance, config), new PrinterServiceClient(PrinterServiceConfig));

        /// <summary>
        /// (Re)starts the stand-in printer with the given job log and makes it known to the printer service.
        /// </summary>
        public void StartPrinter(string jobLog)
        {
            // Earlier servers are stopped first, because the new one uses the same address.
            _printers.ForEach(p => p.Stop());
            var dir = Path.Combine(Home, "printer");
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
            {
                // Copied with overwrite so a restart refreshes the files; joblog.log is then
                // replaced by the given text.
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            }
            File.WriteAllText(Path.Combine(dir, "joblog.log"), jobLog);
            var server = new FDMPrinter.CommServer(new FDMPrinter.Printer("lffs", "Idle", dir, "SN" + PrinterAddress.Replace(".", "")), IPAddress.Parse(PrinterAddress));
            server.Start();
            _printers.Add(server);
            // Checking for the file at PrinterDataPath lets only the first start register the
            // printer through the printer service; restarts keep the same address.
            if (!File.Exists(Path.Combine(Home, "printers.json")))
            {
                var client = new LocalProtobufClient(PrinterServiceConfig);
                client.Connect();
                client.AddPrinter(PrinterAddress);
                client.Teardown();
            }
        }

        public void Dispose()
        {
            _printers.ForEach(p => p.Stop());
            Reporting.Stop();
            // A failed delete here throws out of Dispose, because it is not caught.
            Directory.Delete(Home, true);
        }
    }
}
