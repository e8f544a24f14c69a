using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PrinterService.Protobuf;
using PrinterServiceServerConsole.Tests;
using Xunit;

namespace PrinterDriverFDM.Tests
{
    /// <summary>
    /// The FDM driver's jobs, asked of the started printer service; each test has a stand-in printer
    /// on a loopback address of its own.
    /// </summary>
    public class FdmPrinterJobTests : IClassFixture<PrinterServiceFixture>
    {
        private readonly PrinterServiceFixture _service;

        public FdmPrinterJobTests(PrinterServiceFixture service)
        {
            _service = service;
        }

        private PrinterServiceClient Client => _service.Client;

        private string Add(string address) =>
            Client.Request<AddPrinterResponse>(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = address }).printer.id;

        private PrinterStatus Status(string id) =>
            Client.Request<PrinterStatusResponse>(MessageType.PRINTER_STATUS_REQ, new PrinterStatusRequest { printer_id = id }).printer_status;

        private string TempFile(string extension, string text)
        {
            var path = Path.Combine(_service.Home, Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void AddsThePrinterByItsAddressWithModelStatusAndMaterials()
        {
            _service.StartPrinter("127.0.0.1", "lffs", "Idle");
            var id = Add("127.0.0.1");

            var listed = Client.Request<GetPrintersResponse>(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest()).printers.Single(p => p.id == id);
            Assert.Equal("Fortus 900mc", listed.printer_info.model);
            var status = Status(id);
            Assert.Equal("READY", status.state);
            Assert.Equal("Idle", status.generic_state);
            Assert.Equal(new[] { "ABS-M30", "ABS-M30", "SR30", "SR30" }, status.print_materials.Select(m => m.name));
        }

        [Fact]
        public void ReadsAMultiExtruderPrinterFromItsXmlStatus()
        {
            _service.StartPrinter("127.0.0.2", "tarpon1", "Building");
            var id = Add("127.0.0.2");

            var status = Status(id);
            Assert.Equal("PRINTING", status.state);
            Assert.Equal("Printing", status.generic_state);
            Assert.Equal("bracket", status.current_print_job.filename);
            Assert.Equal(new[] { "ABS-M30", "ABS-M30", "SR30", "" }, status.print_materials.Select(m => m.name));
        }

        [Fact]
        public void HandsOnTheFilesThePrinterKeeps()
        {
            _service.StartPrinter("127.0.0.6", "lffs", "Idle");
            var id = Add("127.0.0.6");

            var jobLog = Client.Request<JobLogResponse>(MessageType.JOB_LOG_REQ, new JobLogRequest { printer_id = id }).filename;
            Assert.StartsWith("$filamentLoadCmd", File.ReadAllText(jobLog));
            var config = Client.Request<GetConfigResponse>(MessageType.GET_CONFIG_REQ, new GetConfigRequest { printer_id = id }).filename;
            Assert.Contains("[SystemLog]", File.ReadAllText(config));
            var statusFile = Client.Request<GetStatusFileResponse>(MessageType.GET_STATUS_FILE_REQ, new GetStatusFileRequest { printer_id = id, filename = TempFile(".xml", "") }).filename;
            Assert.Contains("<ExtractedStatus", File.ReadAllText(statusFile));
            var support = Client.Request<SupportFilesResponse>(MessageType.SUPPORT_FILES_REQ, new SupportFilesRequest { printer_id = id }).filename;
            using (var zip = ZipFile.OpenRead(support))
            {
                Assert.Equal(new[] { "fdm_support_files/config_file.txt", "fdm_support_files/job_log.txt", "fdm_support_files/status.xml" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
            var image = Client.Request<CameraImageResponse>(MessageType.CAMERA_IMAGE_REQ, new CameraImageRequest { printer_id = id }).image_filepath;
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "camera.jpg")), File.ReadAllBytes(image));
            var report = Client.Request<JobHistoryFileResponse>(MessageType.JOB_HISTORY_FILE_REQ, new JobHistoryFileRequest { printer_id = id, job_detailed_history_id = "1000.sjr" }).filename;
            Assert.EndsWith(".xml", report);
            Assert.Contains("<JobReport jobId=\"1000\"", File.ReadAllText(report));
        }

        [Fact]
        public void ReadsTheHistoryFromTheJobLogAndGoesOnFromItsWatermark()
        {
            _service.StartPrinter("127.0.0.8", "lffs", "Idle");
            var id = Add("127.0.0.8");

            var history = Client.Request<PrinterHistoryResponse>(MessageType.PRINTER_HISTORY_REQ, new PrinterHistoryRequest { printer_id = id, max_job_count = 10, watermark = "" }).history;
            Assert.Equal(new[] { "gear housing:alice:completed", "bracket:bob:user abort" }, history.jobs.Select(j => $"{j.name}:{j.owner}:{j.completion_status}"));
            Assert.Equal("1000.sjr", history.jobs[0].detailed_history_id);
            var again = Client.Request<PrinterHistoryResponse>(MessageType.PRINTER_HISTORY_REQ, new PrinterHistoryRequest { printer_id = id, max_job_count = 10, watermark = history.watermark }).history;
            Assert.Empty(again.jobs);
        }

        [Fact]
        public void ReadsAMultiExtruderJobFromItsLogLines()
        {
            var history = new PrinterLogParser.MultiExtruderPrinterHistory(FDMStatusTypes.PrinterTypes.tarpon1);
            var lines = new[]
            {
                "$jobStartCmd {1714557600} -id 7 -name part -owner alice -timeEst 3600 -numExtruders 2 -material {N500 {ABS-M30} 1 12.5 255} -material {N500 {SR30} 2 3.2 255} -pack {part.stl:1}",
                "$jobBuildStartCmd {1714557700} -id 7 -name part -owner alice -envTemp 95 -numBays 2 -bay { C100 1 92.3} -bay { C102 2 92.3}",
                "$jobBuildDoneCmd {1714561300} -id 7 -name part -owner alice -status completed -buildTime 3600 -numBays 2 -bay { C100 1 80.2} -bay { C102 2 89.3} -material { N500 {ABS-M30} 1 12.1 255} -material { N500 {SR30} 2 3.0 255}",
                "$jobDoneCmd {1714561400} -id 7 -name part -owner alice",
            };
            for (uint i = 0; i < lines.Length; i++)
            {
                history.ParseLogLine(lines[i], i + 1);
            }

            var job = Assert.Single(history.GetJobs());
            Assert.Equal(new[] { "ABS-M30 Black:12.5:12.1", "SR30:3.2:3" }, job.Materials.Select(m => $"{m.Name}:{m.UsageEstimated}:{m.UsageActual}"));
            Assert.Equal(".0250 mm", job.Properties["slice_heights_mm"]);
            Assert.Equal(new[] { "C100", "C102" }, history.GetCanisters().Select(c => c.Serial));
        }

        [Fact]
        public void ListsAMultiExtruderJobWhoseMaterialIsNotInTheMaterialsDataFile()
        {
            var lines = new[]
            {
                "$jobStartCmd {1714557600} -id 8 -name part -owner alice -timeEst 3600 -numExtruders 2 -material {N500 {ASA} 11311050A4BK00000 12.5 255} -material {N500 {SR30} 2 3.2 255} -pack {part.stl:1}",
                "$jobBuildStartCmd {1714557700} -id 8 -name part -owner alice -envTemp 95 -numBays 2 -bay { C100 11311050A4BK00000 92.3} -bay { C102 2 92.3}",
                "$jobBuildDoneCmd {1714561300} -id 8 -name part -owner alice -status completed -buildTime 3600 -numBays 2 -bay { C100 11311050A4BK00000 80.2} -bay { C102 2 89.3} -material { N500 {ASA} 11311050A4BK00000 12.1 255} -material { N500 {SR30} 2 3.0 255}",
                "$jobDoneCmd {1714561400} -id 8 -name part -owner alice",
            };
            var logFile = TempFile(".log", string.Join(Environment.NewLine, lines));

            var history = (PrinterLogParser.MultiExtruderPrinterHistory)new LogParser().ParseJobHistoryFromJobLogFile(logFile, 10, "", FDMStatusTypes.PrinterTypes.tarpon1);

            var job = Assert.Single(history.GetJobs());
            Assert.Equal("part:alice:completed", $"{job.Name}:{job.Owner}:{job.CompletionStatus}");
            Assert.Equal(new[] { "UNKNOWN :12.5:12.1", "SR30:3.2:3" }, job.Materials.Select(m => $"{m.Name}:{m.UsageEstimated}:{m.UsageActual}"));
            Assert.Equal("", job.Properties["model_tips"]);
            Assert.Equal("N500", job.Properties["support_tip"]);
        }

        [Fact]
        public void ListsAMultiExtruderJobWhoseLogBeginsAtItsBuildStartLine()
        {
            var lines = new[]
            {
                "$jobBuildStartCmd {1714557700} -id 9 -name part -owner alice -envTemp 95 -numBays 2 -bay { C100 1 92.3} -bay { C102 2 92.3}",
                "$jobBuildDoneCmd {1714561300} -id 9 -name part -owner alice -status completed -buildTime 3600 -numBays 2 -bay { C100 1 80.2} -bay { C102 2 89.3} -material { N500 {ABS-M30} 1 12.1 255} -material { N500 {SR30} 2 3.0 255}",
                "$jobDoneCmd {1714561400} -id 9 -name part -owner alice",
            };
            var logFile = TempFile(".log", string.Join(Environment.NewLine, lines));

            var history = (PrinterLogParser.MultiExtruderPrinterHistory)new LogParser().ParseJobHistoryFromJobLogFile(logFile, 10, "", FDMStatusTypes.PrinterTypes.tarpon1);

            var job = Assert.Single(history.GetJobs());
            Assert.Equal("part:alice:completed:1714557700:3600", $"{job.Name}:{job.Owner}:{job.CompletionStatus}:{job.StartTime}:{job.DurationActual}");
        }

        [Fact]
        public void ReadsAJobWhoseBuildDoneLineNamesNoReport()
        {
            var history = new PrinterLogParser.FdmPrinterHistory();
            var lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "joblog.log"));
            for (uint i = 0; i < lines.Length; i++)
            {
                history.ParseLogLine(lines[i].Replace(" -reportName 1000.sjr", ""), i + 1);
            }

            Assert.Equal(new[] { "gear housing:completed:", "bracket:user abort:" }, history.GetJobs().Select(j => $"{j.Name}:{j.CompletionStatus}:{j.JobDetailedHistoryId}"));
        }

        [Fact]
        public void SanitizesTheJobLogAndTheConfigLogsAndGoesOnFromTheirWatermark()
        {
            _service.StartPrinter("127.0.0.9", "lffs", "Idle");
            var id = Add("127.0.0.9");

            var logs = Client.Request<SanitizedLogsResponse>(MessageType.GET_SANITIZED_LOGS_REQ, new SanitizedLogsRequest { printer_id = id, watermark = "" });
            Assert.Equal(new[] { "FDM.Foxrun", "FDM.JobLog", "FDM.Messages", "FDM.SystemLog" }, logs.logs.Select(l => l.type).OrderBy(t => t));
            var jobLog = File.ReadAllLines(logs.logs.Single(l => l.type == "FDM.JobLog").filename);
            Assert.Equal(10, jobLog.Length);
            Assert.DoesNotContain(jobLog, line => line.Contains("alice") || line.Contains("gear housing"));
            Assert.DoesNotContain("alice", File.ReadAllText(logs.logs.Single(l => l.type == "FDM.SystemLog").filename));
            var again = Client.Request<SanitizedLogsResponse>(MessageType.GET_SANITIZED_LOGS_REQ, new SanitizedLogsRequest { printer_id = id, watermark = logs.watermark });
            Assert.Empty(again.logs);
        }

        [Fact]
        public void QueuesSubmittedJobsAndReordersAndDeletesThem()
        {
            var printer = _service.StartPrinter("127.0.0.7", "lffs", "Idle");
            var id = Add("127.0.0.7");

            Client.Request<SubmitPrintJobResponse>(MessageType.SUBMIT_PRINT_JOB_REQ, new SubmitPrintJobRequest { printer_id = id, filename = TempFile(".cmb", "cmb 1"), owner = "alice", jobname = "gear" });
            Client.Request<SubmitPrintJobResponse>(MessageType.SUBMIT_PRINT_JOB_REQ, new SubmitPrintJobRequest { printer_id = id, filename = TempFile(".cmb", "cmb 2"), owner = "bob", jobname = "bracket" });
            var queue = Client.Request<GetPrintersResponse>(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest()).printers.Single(p => p.id == id).printer_queue.jobs;
            Assert.Equal(new[] { "alice", "bob" }, queue.Select(j => j.owner));

            var reordered = Client.Request<ReorderPrinterQueueResponse>(MessageType.REORDER_PRINTER_QUEUE_REQ, new ReorderPrinterQueueRequest { printer_id = id, job_id = queue[1].job_id, old_position = 1, new_position = 0 }).resulting_queue.jobs;
            Assert.Equal(new[] { "bob", "alice" }, reordered.Select(j => j.owner));
            Assert.Equal(new[] { "bob", "alice" }, printer.Queue.Select(j => j.Owner));
            foreach (var job in reordered)
            {
                Client.Request<DeleteQueuedJobResponse>(MessageType.DELETE_QUEUED_JOB_REQ, new DeleteQueuedJobRequest { printer_id = id, job_id = job.job_id });
            }
            Assert.Empty(printer.Queue);

            var purged = Client.Request<PrinterStatusCommandResponse>(MessageType.DELETE_JOB_HISTORY_REQ, new DeleteJobHistoryRequest { printer_id = id, user = "alice" });
            Assert.True(purged.result);
            Assert.Equal("", printer.JobLog);
        }

        [Fact]
        public void PausesThePrintAndSetsTheStandByMode()
        {
            var printer = _service.StartPrinter("127.0.0.4", "lffs", "Building");
            var id = Add("127.0.0.4");

            var paused = Client.Request<PrinterStatusCommandResponse>(MessageType.PAUSE_PRINTER_REQ, new PausePrinterRequest { printer_id = id, user = "alice" });
            Assert.True(paused.result);
            Assert.Equal("PAUSED", paused.printer_status.state);
            var standBy = Client.Request<PrinterStatusCommandResponse>(MessageType.STAND_BY_MODE_REQ, new StandByModeRequest { printer_id = id, user = "alice", mode = StandByMode.EnergySaver });
            Assert.True(standBy.result);
            Assert.Equal("energySaver", printer.StandbyMode);
        }

        [Fact]
        public void SendsFirmwareLicenceAndSetupCodeToAPrinterInUpgradeMode()
        {
            var printer = _service.StartPrinter("127.0.0.5", "lffs", "Upgrade");
            var id = Add("127.0.0.5");

            Client.Request<SendFirmwareFileResponse>(MessageType.SEND_FIRMWARE_FILE_REQ, new SendFirmwareFileRequest { printer_id = id, filename = TempFile(".upg", "firmware"), username = "alice" });
            Client.Request<SendLicenseFileResponse>(MessageType.SEND_LICENSE_FILE_REQ, new SendLicenseFileRequest { printer_id = id, filename = TempFile(".lic", "licence"), username = "alice" });
            Client.Request<SendSetupCodeResponse>(MessageType.SEND_SETUP_CODE_REQ, new SendSetupCodeRequest { printer_id = id, setupcode = "1234-5678", username = "alice" });

            Assert.Equal(new[] { "firmware:firmware", "license:licence", "setup code:1234-5678" }, printer.Received.Select(r => r.Kind + ":" + System.Text.Encoding.UTF8.GetString(r.Body)));
        }

        [Fact]
        public void RefusesALicenceWhileThePrinterIsNotInUpgradeMode()
        {
            var printer = _service.StartPrinter("127.0.0.10", "lffs", "Idle");
            var id = Add("127.0.0.10");

            var reply = Client.Request(MessageType.SEND_LICENSE_FILE_REQ, new SendLicenseFileRequest { printer_id = id, filename = TempFile(".lic", "licence"), username = "alice" });

            Assert.Equal(MessageType.ERROR, reply.MessageType);
            Assert.Equal("Failed to send license file", ((ErrorResponse)reply.Message).error_message);
            Assert.Empty(printer.Received);
        }

        [Fact]
        public void ReportsAnAddressWhereNothingAnswersAsNotReachable()
        {
            var reply = Client.Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = "127.0.0.3" });

            Assert.Equal(MessageType.ERROR, reply.MessageType);
            Assert.Contains("Connect to:127.0.0.3:53742 Refused!", ((ErrorResponse)reply.Message).error_message);
        }
    }
}
