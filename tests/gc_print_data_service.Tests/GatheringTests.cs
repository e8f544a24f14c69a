/*
 * Tests the gatherer end to end through a fixture that xUnit shares across the whole class. The
 * fixture records two back-to-back runs and every upload the reporting server receives. The tests
 * check the order of uploads, the session headers, the history and log watermarks, and the
 * contents of the metrics trace files. Because recorded uploads build up across tests, the failure
 * and retry tests compare against a count taken beforehand.
 */
using System.Linq;
using log4net.Appender;
using log4net.Config;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.Shared.TestPorts;

namespace Gatherer.Tests
{
    /// <summary>
    /// The data service's gathering runs through the in-process printer service, with the FDM driver
    /// and its stand-in printer, uploading to the reporting server stand-in.
    /// </summary>
    public class GatheringTests : IClassFixture<DataServiceFixture>
    {
        /// <summary>
        /// One instance serves every test, so its Received() list keeps growing as tests run.
        /// </summary>
        private readonly DataServiceFixture _service;

        public GatheringTests(DataServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public void ARunUploadsLogsAndHistoryPastTheWatermarksWithTheSessionHeadersAndTheNextOnlyWhatIsNew()
        {
            // First and Second hold each run's uploads in the order they arrived, and Config is
            // the configuration both runs used.
            var runs = _service.TwoRuns;
            Assert.Equal(new[] { "metrics", "logs", "history", "logs" }, runs.First.Select(u => u.Kind));
            Assert.All(runs.First.Concat(runs.Second), u =>
            {
                Assert.Equal(runs.Config.InstallationId, u.Headers["x-installation-id"]);
                Assert.Equal("ZalneVik Print", u.Headers["x-parent-app"]);
            });
            // One session per run.
            Assert.Single(runs.First.Select(u => u.Headers["x-wakeup-session-id"]).Distinct());
            // The first run carries a single session id, so checking its first upload is enough to
            // show the second run uses a different one.
            Assert.DoesNotContain(runs.First[0].Headers["x-wakeup-session-id"], runs.Second.Select(u => u.Headers["x-wakeup-session-id"]));

            var firstHistory = runs.First.Single(u => u.Kind == "history");
            // The first run asks for the full history, while the second run leaves the fullHistory
            // key out entirely.
            Assert.Equal("true", firstHistory.Query["fullHistory"]);
            // Entry returns the text of the archive entry whose name matches the predicate.
            var jobs = (JArray)JObject.Parse(_service.Entry(firstHistory, n => n == "history.json"))["jobs"];
            Assert.Equal(2, jobs.Count);
            // Job names and owners leave anonymized.
            Assert.DoesNotContain("bracket", jobs.ToString());
            Assert.DoesNotContain("alice", jobs.ToString());
            var logs = runs.First.Where(u => u.Kind == "logs").ToList();
            Assert.Equal(new[] { false, true }, logs.Select(u => u.Bi2));
            // The first log upload holds five entries, while each of the second run's log uploads
            // holds two.
            Assert.Equal(5, _service.Entries(logs[0]).Count);
            Assert.Contains("FDM.JobLog", _service.Entry(logs[0], n => n == "metadata.json"));

            Assert.Equal(new[] { "metrics", "logs", "history", "logs" }, runs.Second.Select(u => u.Kind));
            var secondHistory = runs.Second.Single(u => u.Kind == "history");
            Assert.False(secondHistory.Query.ContainsKey("fullHistory"));
            // Only one job lies past the advanced watermark.
            Assert.Single((JArray)JObject.Parse(_service.Entry(secondHistory, n => n == "history.json"))["jobs"]);
            Assert.NotEqual(firstHistory.Watermark, secondHistory.Watermark);
            // Only the job log grew.
            Assert.All(runs.Second.Where(u => u.Kind == "logs"), u => Assert.Equal(2, _service.Entries(u).Count));
        }

        [Fact]
        public void TheFdmJobLogAndStatusAreTracedByMSTraceAndUploaded()
        {
            var runs = _service.TwoRuns;
            var first = runs.First.Single(u => u.Kind == "metrics");
            Assert.Equal("/api/v1/metrics/printers/fdm/metrics.zip", first.Path);
            // Sorting the names means the order of entries inside the archive does not matter.
            Assert.Equal(new[] { "Debug.dat", "DebugA.dat", "metadata.json" }, _service.Entries(first).OrderBy(n => n));
            // The system record, the two jobs, the modeler status and the material status.
            Assert.Equal(5, Records(_service.Entry(first, n => n == "Debug.dat")));
            // The trailing fields differ between runs: 1714572000 here and 1714672000 in the
            // second run, which is 100000 higher.
            Assert.EndsWith("|1714572000|False", _service.Entry(first, n => n == "DebugA.dat").Trim());
            Assert.Contains("version", _service.Entry(first, n => n == "metadata.json"));

            // Past the job log's high-water mark only the new job is traced.
            var second = runs.Second.Single(u => u.Kind == "metrics");
            // Four records means one fewer job record than the first run's five.
            Assert.Equal(4, Records(_service.Entry(second, n => n == "Debug.dat")));
            Assert.EndsWith("|1714672000|False", _service.Entry(second, n => n == "DebugA.dat").Trim());
        }

        [Fact]
        public void AnUnreachableReportingServerIsLoggedAndTheRunEndsWithoutUploading()
        {
            // Nothing listens on this port, so every request to it fails.
            var closedPort = FreePort();
            var log = new MemoryAppender();
            // This attaches the memory appender to log4net's root logger so that error events can
            // be read back.
            BasicConfigurator.Configure(log);
            var received = _service.Received().Count;

            // The failure must not escape the run; it should show up only as logged errors.
            _service.Gatherer(_service.Config($"http://localhost:{closedPort}/", "Unreachable")).ExceptionSafeExecute();

            var errors = log.GetEvents().Where(e => e.Level == log4net.Core.Level.Error).Select(e => e.RenderedMessage).ToList();
            Assert.Contains("Could not fetch printer log watermarks", errors);
            Assert.Contains("Could not fetch printer history watermarks", errors);
            // The failure has to be reported as the two watermark errors, not as the generic
            // exception message.
            Assert.DoesNotContain(log.GetEvents(), e => e.RenderedMessage == "Unexpected exception while processing printer metrics");
            Assert.Equal(received, _service.Received().Count);
        }

        [Fact]
        public void MetricsThatCouldNotBeUploadedAreUploadedByTheNextRun()
        {
            // The two runs go first, so that their uploads are not counted here.
            Assert.NotNull(_service.TwoRuns);
            // This run cannot reach the server under the "Retry" configuration, so its metrics are
            // not delivered.
            _service.Gatherer(_service.Config($"http://localhost:{FreePort()}/", "Retry")).ExceptionSafeExecute();
            var received = _service.Received().Count;

            _service.Gatherer(_service.Config($"http://localhost:{_service.ReportingPort}/", "Retry")).ExceptionSafeExecute();

            // The later run under the same name sends two metrics uploads, where each run above
            // sent one.
            Assert.Equal(2, _service.Received().Skip(received).Count(u => u.Kind == "metrics"));
        }

        /// <summary>
        /// Splitting on the separator gives one more piece than there are separators. For example,
        /// "a*****b*****" splits into three pieces, which counts as two records.
        /// </summary>
        private static int Records(string traceFile) => traceFile.Split(new[] { "*****" }, System.StringSplitOptions.None).Length - 1;
    }
}
