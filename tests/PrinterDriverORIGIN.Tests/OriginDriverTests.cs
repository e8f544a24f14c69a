using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PrinterService.Protobuf;
using Xunit;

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
