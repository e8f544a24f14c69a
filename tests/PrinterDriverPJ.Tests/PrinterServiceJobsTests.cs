/*
 * Drives the PJ driver end to end. Each test sends protobuf requests through the fixture's
 * printer-service client and checks the replies, while reading or changing the job manager's own
 * view through the fixture's JobManager accessor so both sides can be compared. The fixture, and
 * with it the printer and its queue, is shared by every test in the class, which is why tests add
 * the printer again and clear the queue before starting. Conditions that take time to appear are
 * polled through Wait.Until with the 30-second Timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Data.Enums;
using Common.Data.Messages;
using JobManager.Tests;
using PrinterService.Protobuf;
using Xunit;
using JobManagerConnectivity = JobManager.Logic.Interfaces.IPrinterConnectivity;
using JobManagerQueue = JobManager.Logic.Interfaces.IPrinterQueue;
using Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinterDriverPJ.Tests
{
    /// <summary>
    /// The driver's jobs as a client of the printer service uses them, against the job manager
    /// running on this machine; printing is started on the job manager's side, as its operator does.
    /// </summary>
    public class PrinterServiceJobsTests : IClassFixture<PjPrinterService>
    {
        /// <summary>
        /// Upper bound for every Wait.Until poll in this class.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly PjPrinterService _service;

        public PrinterServiceJobsTests(PjPrinterService service)
        {
            _service = service;
        }

        [Fact]
        public void AddsThePrinterBy127001AndListsItWithStatusQueueMaterialsAndTanks()
        {
            // Adding the same address again still leaves a single listed printer, and its id is
            // the unique id the job manager reports for itself.
            var added = AddPrinter();
            var listed = ((GetPrintersResponse)Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest(), MessageType.GET_PRINTERS_RESP)).printers.Single();

            var uniqueId = _service.JobManager((JobManagerConnectivity jobManager) => jobManager.GetPrinterUniqueId().UniqueId);
            Assert.Equal(uniqueId, added.id);
            Assert.Equal(uniqueId, listed.id);
            Assert.Equal("127.0.0.1", listed.ip_address);
            Assert.True(listed.connected);
            Assert.Equal("J850", listed.name);
            Assert.Equal("SIM-2280-0001", listed.printer_info.serial_number);
            Assert.Equal("31.19.0.0", listed.printer_info.printer_version);
            // Right after adding, the printer is expected to report a connecting state, with the
            // job manager's waste warning passed through as text.
            Assert.Equal("GettingConnectedToPrinter", listed.printer_status.state);
            Assert.Contains("ErrorCode.WasteAlmostFull", listed.printer_status.printer_warnings);
            Assert.NotNull(listed.printer_queue);
            // The tanks of one material are merged and the waste bin is listed with them.
            var materials = listed.printer_status.print_materials;
            Assert.Equal(new[] { "ModelCyan", "ModelMagenta", "SupportGel", "Waste" }, materials.Select(m => m.name));
            Assert.Equal(new[] { false, false, true, false }, materials.Select(m => m.is_support));
            Assert.Equal(3200, materials[0].remaining_amount);
            Assert.Equal(7200, materials[0].original_amount);
            Assert.Equal(new uint[] { 0, 160, 230 }, new[] { materials[0].color.red, materials[0].color.green, materials[0].color.blue });
        }

        [Fact]
        public void SubmittedJobsAreQueuedRescheduledReorderedDeletedAndCleared()
        {
            var printerId = AddPrinter().id;
            // Clearing first removes jobs that earlier tests left in the shared queue, so the
            // queue checks below see only this test's jobs.
            ClearQueue(printerId);

            // A tray of another machine is refused by the job manager and nothing is queued.
            var foreign = _service.Client.Request(MessageType.SUBMIT_PRINT_JOB_REQ, Submit(printerId, Trays.Create(_service.Home, "Foreign", 2, machineId: 9999)));
            Assert.Equal(MessageType.ERROR, foreign.MessageType);
            Assert.Contains("WrongMachineId", ((ErrorResponse)foreign.Message).error_message);

            var tray = Trays.Create(_service.Home, "Gear", 2);
            // A start delay of "600" leaves the job Delayed; rescheduling it with a zero delay
            // moves it to NotStarted on the job manager.
            var delayed = SubmitJob(printerId, tray, "600");
            Assert.Equal(eTrayState.Delayed, Status(delayed).Status);
            Request(MessageType.RESCHEDULE_JOB_START_REQ, new RescheduleJobStartRequest { printer_id = printerId, job_id = delayed, start_delay_seconds = 0 }, MessageType.RESCHEDULE_JOB_START_RESP);
            Assert.Equal(eTrayState.NotStarted, Status(delayed).Status);

            var first = SubmitJob(printerId, tray);
            var second = SubmitJob(printerId, tray);
            // The job first in line is the current job; the queue lists the jobs after it.
            Wait.Until(() => QueuedJobs().SequenceEqual(new[] { first, second }), Timeout);
            Assert.Equal(delayed, Listed().printer_status.current_print_job.job_id);

            // Moving second from position 1 to 0 puts it ahead of first. The positions index the
            // listed queue, which leaves out the current job.
            var reordered = (ReorderPrinterQueueResponse)Request(MessageType.REORDER_PRINTER_QUEUE_REQ,
                new ReorderPrinterQueueRequest { printer_id = printerId, job_id = second, old_position = 1, new_position = 0 }, MessageType.REORDER_PRINTER_QUEUE_RESP);
            Assert.Equal(new[] { second, first }, reordered.resulting_queue.jobs.Select(j => j.job_id));

            var deleted = (DeleteQueuedJobResponse)Request(MessageType.DELETE_QUEUED_JOB_REQ,
                new DeleteQueuedJobRequest { printer_id = printerId, job_id = first }, MessageType.DELETE_QUEUED_JOB_RESP);
            Assert.Equal(new[] { second }, deleted.resulting_queue.jobs.Select(j => j.job_id));

            var cleared = (ClearQueueResponse)Request(MessageType.CLEAR_QUEUE_REQ, new ClearQueueRequest { printer_id = printerId }, MessageType.CLEAR_QUEUE_RESP);
            Assert.Empty(cleared.resulting_queue.jobs);
            // The job manager is checked directly as well: after the clear, no job there keeps a
            // queue order above zero.
            Assert.Empty(QueuedOnTheJobManager());
        }

        [Fact]
        public void PrintingJobIsPausedRestartedAndResumed()
        {
            var printerId = AddPrinter().id;
            ClearQueue(printerId);
            // 200 slices keep the job printing long enough to pause it mid-run.
            var jobId = SubmitJob(printerId, Trays.Create(_service.Home, "Housing", slices: 200));
            Build(jobId, "Housing");
            // Waiting for slice 2 makes sure printing has really begun before the pause is sent.
            Wait.Until(() => Status(jobId).CurrentSliceNum >= 2, Timeout);

            Request(MessageType.PAUSE_JOB_REQ, new PauseJobRequest { printer_id = printerId, job_id = jobId }, MessageType.PAUSE_JOB_RESP);
            // The pause is waited on until the job manager reports Stopped.
            Wait.Until(() => Status(jobId).Status == eTrayState.Stopped, Timeout);

            // A stopped job is queued again as a new job.
            var restarted = (RestartJobResponse)Request(MessageType.RESTART_JOB_REQ, new RestartJobRequest { printer_id = printerId, job_id = jobId, owner = "tester" }, MessageType.RESTART_JOB_RESP);
            // The restarted copy is the one queued job whose tray id differs from the original,
            // and its name carries the suffix shown.
            var again = QueuedOnTheJobManager().Single(j => j.TrayId != jobId);
            Assert.Equal("Housing - Print (1)", again.TrayName);
            Assert.Contains(again.TrayId, restarted.resulting_queue.jobs.Select(j => j.job_id));

            // Resuming at slice 1 puts the stopped original back as NotStarted with its slice
            // counter at 1.
            Request(MessageType.RESUME_JOB_REQ, new ResumeJobRequest { printer_id = printerId, job_id = jobId, slice_number = 1 }, MessageType.RESUME_JOB_RESP);
            Assert.Equal(eTrayState.NotStarted, Status(jobId).Status);
            Assert.Equal(1, Status(jobId).CurrentSliceNum);
            // Clearing at the end stops the restarted copy from staying in the shared queue for
            // later tests.
            ClearQueue(printerId);
        }

        [Fact]
        public void PrintedJobIsInTheHistoryWithItsImageAndTheSanitizedLogsAreCollected()
        {
            var printerId = AddPrinter().id;
            ClearQueue(printerId);
            // Two slices let the build finish quickly.
            var jobId = SubmitJob(printerId, Trays.Create(_service.Home, "Bracket", slices: 2));
            Build(jobId, "Bracket");
            Wait.Until(() => Status(jobId).Status == eTrayState.PrintingFinished, Timeout);

            // A watermark of "0" with up to 50 jobs is expected to include the job just printed.
            var history = ((PrinterHistoryResponse)Request(MessageType.PRINTER_HISTORY_REQ,
                new PrinterHistoryRequest { printer_id = printerId, watermark = "0", max_job_count = 50 }, MessageType.PRINTER_HISTORY_RESP)).history;
            var printed = history.jobs.Single(j => j.name == "Bracket");
            Assert.Equal("PrintingFinished", printed.completion_status);
            Assert.Contains(history.printerHistoryMetadata, p => p.key == "jobManagerVersion" && p.value == "31.19.0.0");

            var image = ((JobImageResponse)Request(MessageType.JOB_IMAGE_REQ, new JobImageRequest { printer_id = printerId, job_id = jobId }, MessageType.JOB_IMAGE_RESP)).image_filepath;
            // The returned image path must hold exactly the Trays.Snapshot bytes.
            Assert.Equal(Trays.Snapshot, File.ReadAllBytes(image));

            // The job manager zips what the embedded machine keeps; with no embedded folder on this
            // machine the collection is empty, but the request goes the whole way.
            var logs = (SanitizedLogsResponse)Request(MessageType.GET_SANITIZED_LOGS_REQ, new SanitizedLogsRequest { printer_id = printerId, watermark = "" }, MessageType.GET_SANITIZED_LOGS_RESP);
            Assert.Empty(logs.logs);
        }

        [Fact]
        public void TheResearchPackageLicenceIsSentToTheJobManagerAndOtherLicencesAreRefused()
        {
            var printerId = AddPrinter().id;

            // Both licence requests use the raw client, because the second one is expected to come
            // back as ERROR.
            var research = _service.Client.Request(MessageType.SEND_LICENSE_STATUS_REQ, new SetLicenseRequest { printer_id = printerId, licenseName = "pj_research_package", licenseStatus = true });
            var other = _service.Client.Request(MessageType.SEND_LICENSE_STATUS_REQ, new SetLicenseRequest { printer_id = printerId, licenseName = "other_package", licenseStatus = true });

            Assert.Equal(MessageType.SEND_LICENSE_STATUS_RESP, research.MessageType);
            Assert.True(((SetLicenseResponse)research.Message).send_result);
            Assert.Equal(MessageType.ERROR, other.MessageType);
        }

        [Fact]
        public void FirmwareThatIsNotSignedIsRefusedBeforeAnythingIsSent()
        {
            var printerId = AddPrinter().id;
            // A text file named as an installer, which is not a program at all.
            var text = Path.Combine(_service.Home, "JobManagerSetup.exe");
            File.WriteAllText(text, "not a signed installer");
            // A program without the maker's signature or company name.
            var program = Path.Combine(_service.Home, "Setup.exe");
            File.Copy(Path.Combine(_service.JobManagerFolder, "JobManager.exe"), program);

            foreach (var installer in new[] { text, program })
            {
                // Each file is sent with the installer back-office key, and each must come back as
                // ERROR.
                var sent = _service.Client.Request(MessageType.SEND_FIRMWARE_FILE_REQ,
                    new SendFirmwareFileRequest { printer_id = printerId, filename = installer, username = "tester", back_office_key = "polyjet_job_manager_installer" });
                Assert.Equal(MessageType.ERROR, sent.MessageType);
            }
            var installers = Path.Combine(_service.JobManagerFolder, "JobManagerData", "JMInstallers");
            // Nothing may reach the job manager's installer folder: it must be either missing or
            // empty.
            Assert.True(!Directory.Exists(installers) || !Directory.EnumerateFiles(installers).Any());
        }

        private Printer AddPrinter()
        {
            return ((AddPrinterResponse)Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = "127.0.0.1" }, MessageType.ADD_PRINTER_RESP)).printer;
        }

        private Printer Listed()
        {
            return ((GetPrintersResponse)Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest(), MessageType.GET_PRINTERS_RESP)).printers.Single();
        }

        /// <summary>
        /// Job ids of the listed queue in order; the current job is not among them.
        /// </summary>
        private IEnumerable<string> QueuedJobs()
        {
            return Listed().printer_queue.jobs.Select(j => j.job_id).ToList();
        }

        /// <summary>
        /// Builds a submit request whose job name is the tray file name without its extension, with
        /// the start delay as the job_start_delay printer-specific option. It does not send the
        /// request, so a test can expect an error reply.
        /// </summary>
        private static SubmitPrintJobRequest Submit(string printerId, string tray, string startDelay = "0")
        {
            var request = new SubmitPrintJobRequest { printer_id = printerId, filename = tray, owner = "me", jobname = Path.GetFileNameWithoutExtension(tray) };
            request.printer_specific_options.Add(new PrinterSpecificOptions { option_name = "job_start_delay", option_value = startDelay });
            return request;
        }

        private string SubmitJob(string printerId, string tray, string startDelay = "0")
        {
            var submitted = (SubmitPrintJobResponse)Request(MessageType.SUBMIT_PRINT_JOB_REQ, Submit(printerId, tray, startDelay), MessageType.SUBMIT_PRINT_JOB_RESP);
            return submitted.print_job.job_id;
        }

        private void ClearQueue(string printerId)
        {
            Request(MessageType.CLEAR_QUEUE_REQ, new ClearQueueRequest { printer_id = printerId }, MessageType.CLEAR_QUEUE_RESP);
        }

        /// <summary>
        /// Reads a job's status straight from the job manager's queue, using the job id as the
        /// token.
        /// </summary>
        private JobStatusExtern Status(string jobId)
        {
            return _service.JobManager((JobManagerQueue queue) => queue.GetJobStatus(new JobSpecificBaseParameters { Token = jobId }).Status);
        }

        /// <summary>
        /// Jobs the job manager holds with a queue order above zero, read on its side rather than
        /// through the driver.
        /// </summary>
        private List<JobDescriptorExtern> QueuedOnTheJobManager()
        {
            return _service.JobManager((JobManagerQueue queue) => queue.GetJobList(new GetJobsListParameters()).Result.Where(j => j.QueueOrder > 0).ToList());
        }

        private void Build(string jobId, string trayName)
        {
            // Fails the test unless the job manager accepts the build request.
            Assert.True(_service.JobManager((JobManagerConnectivity jobManager) => jobManager.Build(new BuildParameters { TrayId = jobId, TrayName = trayName }).IsSuccess));
        }

        /// <summary>
        /// Sends a request and fails the test unless the reply has the expected type, showing the
        /// error text when the reply is an ErrorResponse. The message comes back untyped for the
        /// caller to cast.
        /// </summary>
        private object Request(MessageType type, object message, MessageType expected)
        {
            var reply = _service.Client.Request(type, message);
            Assert.True(reply.MessageType == expected, (reply.Message as ErrorResponse)?.error_message);
            return reply.Message;
        }
    }
}
