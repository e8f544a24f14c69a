using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrintCloud;
using PrinterDriverORIGIN.Interfaces;
using PrinterDriverORIGIN.Models;
using PrinterDriverORIGIN.Services;
using PrinterService.Protobuf;
using Xunit;
using static Tests.Shared.TestPorts;

// The 058 client binds a fixed in-process monitor address, so one client runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinterDriverORIGIN.Tests
{
    /// <summary>
    /// The ORIGIN driver's jobs, through the started printer service, after vendor auth with a valid
    /// token.
    /// </summary>
    public class OriginDriverTests : IClassFixture<OriginService>
    {
        private readonly OriginService service;

        public OriginDriverTests(OriginService service)
        {
            this.service = service;
        }

        [Fact]
        public void AValidTokenDiscoversTheCloudsPrintersWithTheirStatus()
        {
            var printer = service.Authorize();

            Assert.NotNull(printer);
            Assert.Equal("Origin Lab", printer.name);
            Assert.Equal("Origin One", printer.printer_info.model);
            Assert.Equal("ready", printer.printer_status.state);
            Assert.Equal("Ready", printer.printer_status.generic_state);
        }

        [Fact]
        public void ASubmittedJobIsQueuedThenBumpedAndDeleted()
        {
            service.Authorize();
            var packdata = Path.Combine(service.Home, "bracket.json");
            File.WriteAllText(packdata, JsonConvert.SerializeObject(new { ModelId = "mod1", MaterialId = "mat1", ZResolution = 50, SlicerZCompensation = 0.1, TrayType = "standard" }));

            var submitted = service.Client.Request(MessageType.SUBMIT_PRINT_JOB_REQ, new SubmitPrintJobRequest { printer_id = OriginService.PrinterId, filename = packdata, owner = "ann" });
            var jobId = ((SubmitPrintJobResponse)submitted.Message).print_job.job_id;
            var queue = service.Printers().Single().printer_queue.jobs;
            Assert.Equal(new[] { "j1", jobId }, queue.Select(j => j.job_id));
            Assert.Equal("bracket", queue[1].filename);
            Assert.Contains(queue[1].printer_specific_options, o => o.option_name == "name" && o.option_value == "standard");

            var bumped = service.Client.Request(MessageType.REORDER_PRINTER_QUEUE_REQ, new ReorderPrinterQueueRequest { printer_id = OriginService.PrinterId, job_id = jobId, old_position = 1, new_position = 0 });
            Assert.Equal(new[] { jobId, "j1" }, ((ReorderPrinterQueueResponse)bumped.Message).resulting_queue.jobs.Select(j => j.job_id));

            var deleted = service.Client.Request(MessageType.DELETE_QUEUED_JOB_REQ, new DeleteQueuedJobRequest { printer_id = OriginService.PrinterId, job_id = jobId });
            Assert.Equal(new[] { "j1" }, ((DeleteQueuedJobResponse)deleted.Message).resulting_queue.jobs.Select(j => j.job_id));
        }

        [Fact]
        public void ASubmittedJobWithoutATrayIsQueuedWithItsIdAndName()
        {
            service.Authorize();
            var packdata = Path.Combine(service.Home, "trayless.json");
            File.WriteAllText(packdata, JsonConvert.SerializeObject(new { ModelId = "mod1", MaterialId = "mat1", ZResolution = 50, SlicerZCompensation = 0.1 }));

            var submitted = service.Client.Request(MessageType.SUBMIT_PRINT_JOB_REQ, new SubmitPrintJobRequest { printer_id = OriginService.PrinterId, filename = packdata, owner = "ann" });
            var jobId = ((SubmitPrintJobResponse)submitted.Message).print_job.job_id;
            try
            {
                var queue = service.Printers().Single().printer_queue.jobs;
                Assert.Contains(queue, j => j.job_id == jobId && j.filename == "bracket");
            }
            finally
            {
                service.Client.Request(MessageType.DELETE_QUEUED_JOB_REQ, new DeleteQueuedJobRequest { printer_id = OriginService.PrinterId, job_id = jobId });
            }
        }

        [Fact]
        public void HistoryListsThePrintsAndJobImagesAreTheModelsThumbnail()
        {
            service.Authorize();

            var history = ((PrinterHistoryResponse)service.Client.Request(MessageType.PRINTER_HISTORY_REQ, new PrinterHistoryRequest { printer_id = OriginService.PrinterId }).Message).history;
            Assert.Equal(new[] { "bracket retry:Error", "bracket run:Success" }, history.jobs.Select(j => j.name + ":" + j.completion_status));
            Assert.Equal(3600UL, history.jobs[1].actual_duration);
            Assert.Equal("Tough Resin", history.jobs[1].material_usage.Single().name);

            foreach (var id in new[] { "pt1", "j1" })
            {
                var image = service.Client.Request(MessageType.JOB_IMAGE_REQ, new JobImageRequest { printer_id = OriginService.PrinterId, job_id = id });
                Assert.Equal(OriginService.Thumbnail, ((JobImageResponse)image.Message).image_filepath);
            }
        }
    }

    public class OriginInvalidTokenTests
    {
        [Fact]
        public void AnInvalidTokenIsRefusedAndDiscoversNothing()
        {
            using (var service = new OriginService())
            {
                Assert.False(service.SendVendorAuth("not-a-token"));
                Assert.Empty(service.Printers());
            }
        }
    }

    public class OriginPrinterRefreshTests
    {
        /// <summary>
        /// Answers the first printers query with null, as the query service does on a network or
        /// server error, and passes every other query to the real one.
        /// </summary>
        private sealed class PrintersFailOnceQueryRunner : IQueryRunner
        {
            private readonly IQueryRunner inner;
            private int printersQueries;

            public PrintersFailOnceQueryRunner(IQueryRunner inner)
            {
                this.inner = inner;
            }

            public Task<T> SendQuery<T>(string query, object variables, string accessToken) where T : class, new()
            {
                if (typeof(T) == typeof(PrintersData) && Interlocked.Increment(ref printersQueries) == 1)
                {
                    return Task.FromResult(default(T));
                }

                return inner.SendQuery<T>(query, variables, accessToken);
            }
        }

        [Fact]
        public void APrinterFetchThatFailsOnceIsRetriedOnTheNextValidToken()
        {
            var state = Path.Combine(Path.GetTempPath(), "origin-cloud-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(state, JsonConvert.SerializeObject(new
            {
                users = new[] { new { id = "u1", name = "Ann", organizationId = "o1" } },
                sessions = new JObject { [OriginService.ValidToken] = "u1" },
                printers = new[]
                {
                    new
                    {
                        id = OriginService.PrinterId, name = "Origin Lab", organizationId = "o1", ip = "127.0.0.1", updatedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                        firmwareVersion = "1.4.2", status = "ready", temperature = 24.5, segment = "Industrial", config = new { format = "3840-2160-50" },
                        tray = new { name = "standard", width = 192, length = 108 }, printerType = new { printerType = "Origin One" }
                    }
                }
            }));
            var port = FreePort();
            var cloud = new PrintCloudServer(port, state, null);
            cloud.Start();
            try
            {
                var driver = new PrinterDriverORIGIN(new OriginAPIService(new PrintersFailOnceQueryRunner(new GraphqlQueryService($"http://127.0.0.1:{port}/graphql"))));
                var discovered = new ConcurrentBag<string>();
                driver.PrinterDiscovered += (printer, d) => discovered.Add(printer.UniqueId);

                Assert.True(driver.UpdateAuth(OriginService.ValidToken, CancellationToken.None).Result);
                Assert.Empty(discovered);

                Assert.True(driver.UpdateAuth(OriginService.ValidToken, CancellationToken.None).Result);
                Assert.Equal(new[] { OriginService.PrinterId }, discovered);
            }
            finally
            {
                cloud.Dispose();
                File.Delete(state);
            }
        }
    }

    public class OriginPrinterRecordTests
    {
        [Fact]
        public void APrinterWithoutATemperatureReadingIsDiscovered()
        {
            using (var service = new OriginService(temperature: null))
            {
                Assert.NotNull(service.Authorize());
            }
        }
    }
}
