/*
 * Tests the printer service API through the virtual printer driver: adding, listing and removing
 * printers, persistence across a restart, status and file requests, queue and control commands,
 * diagnostics and errors. Most tests start a VirtualPrinterService and use its client. They call
 * either typed methods, which are expected to throw PrinterServiceException when refused, or Raw,
 * which returns the reply for the test to inspect. A few tests use the driver, printer and network
 * classes directly, without a service.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PrinterService;
using PrinterService.NetworkUtilities;
using PrinterService.Protobuf;
using PrinterService.VirtualPrinter;
using Xunit;

namespace PrinterServiceAPI.Tests
{
    public class PrinterServiceApiTests
    {
        /// <summary>
        /// The id the virtual printer reports; adding it must return this id.
        /// </summary>
        private const string Id = VirtualPrinterService.PrinterId;

        /// <summary>
        /// Uses Raw so the reply type can be asserted before the cast.
        /// </summary>
        private static void AddVirtualPrinter(VirtualPrinterService service)
        {
            var reply = service.Client.Raw(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = service.PrinterUrl });
            Assert.Equal(MessageType.ADD_PRINTER_RESP, reply.MessageType);
            Assert.Equal(Id, ((AddPrinterResponse)reply.Message).printer.id);
        }

        private static void AssertError(MessageBody reply) => Assert.Equal(MessageType.ERROR, reply.MessageType);

        [Fact]
        public void AddsChecksListsAndRemovesPrinters()
        {
            using (var service = new VirtualPrinterService())
            {
                // Checking a URL adds the printer it names; the virtual printer is not connected locally.
                Assert.False(service.Client.CheckIfLocallyConnected(service.PrinterUrl));
                // Single proves that checking the URL added exactly one printer.
                var listed = service.Client.GetPrinters(includeOffline: true).Single();
                Assert.Equal(Id, listed.id);
                Assert.Equal("Virtual One", listed.name);

                // An online printer is not removed.
                Assert.Throws<PrinterServiceException>(() => service.Client.RemoveOfflinePrinter(Id));
                // Adding the same URL again throws ArgumentException rather than
                // PrinterServiceException.
                Assert.Throws<System.ArgumentException>(() => service.Client.AddPrinter(service.PrinterUrl));
            }
        }

        [Fact]
        public void PrintersKnownBeforeARestartComeBackOffline()
        {
            using (var service = new VirtualPrinterService())
            {
                AddVirtualPrinter(service);
                // After Teardown, the added printer must already be saved in printers.json in the
                // service folder.
                service.Client.Teardown();
                Assert.Contains(Id, File.ReadAllText(Path.Combine(service.Folder, "printers.json")));

                // After the restart the printer is loaded from the file but reported offline, so
                // it appears only with includeOffline.
                service.Start();
                Assert.Empty(service.Client.GetPrinters(includeOffline: false));
                Assert.Equal(Id, service.Client.GetPrinters(includeOffline: true).Single().id);
                Assert.Contains("is offline", Assert.Throws<PrinterServiceException>(() => service.Client.GetPrinterStatus(Id)).Message);
                // Removal succeeds, returning true, once the printer is offline.
                Assert.True(service.Client.RemoveOfflinePrinter(Id));
                Assert.Empty(service.Client.GetPrinters(includeOffline: true));
            }
        }

        [Fact]
        public void APrinterNameOutsideAsciiComesBackWholeAfterARestart()
        {
            using (var service = new VirtualPrinterService())
            {
                var printerFile = Path.Combine(service.Folder, "printer.json");
                // The printer name is replaced with one containing ü before adding, so the saved
                // and reloaded name holds a non-ASCII character.
                File.WriteAllText(printerFile, File.ReadAllText(printerFile).Replace("Virtual One", "Drucker M\u00fcller"));
                AddVirtualPrinter(service);
                service.Client.Teardown();

                service.Start();
                Assert.Equal("Drucker M\u00fcller", service.Client.GetPrinters(includeOffline: true).Single().name);
            }
        }

        [Fact]
        public void AnswersStatusAndFileRequests()
        {
            using (var service = new VirtualPrinterService())
            {
                AddVirtualPrinter(service);
                var client = service.Client;
                var statusFile = Path.Combine(service.Folder, "status.xml");
                // GetStatusFile must hand back the path of this file written in the service
                // folder.
                File.WriteAllText(statusFile, "<status/>");

                // Adding the printer authenticates it, and that refreshes its status.
                Assert.True(SpinWait.SpinUntil(() => client.GetPrinterStatus(Id).state == "Ready", 5000));
                // Each file request returns a path that must exist on disk.
                Assert.True(File.Exists(client.GetJobLog(Id)));
                Assert.True(File.Exists(client.GetConfiguration(Id, null)));
                Assert.Equal(statusFile, client.GetStatusFile(Id, statusFile));
                Assert.True(File.Exists(client.GetCameraImage(Id)));
                // Raw is used so the reply's image path can be read directly.
                var jobImage = client.Raw(MessageType.JOB_IMAGE_REQ, new JobImageRequest { printer_id = Id, job_id = "j" });
                Assert.True(File.Exists(((JobImageResponse)jobImage.Message).image_filepath));

                // The virtual driver has no support files, sanitized logs or history.
                Assert.Throws<PrinterServiceException>(() => client.GetSupportFiles(Id));
                Assert.Throws<PrinterServiceException>(() => client.GetSanitizedLogs(Id, "", PrinterServiceModels.RequestType.OnDemand));
                Assert.Throws<PrinterServiceException>(() => client.GetPrinterHistory(Id, 0, ""));
            }
        }

        [Fact]
        public void RunsQueueCommandsAsTheVirtualDriverDoes()
        {
            using (var service = new VirtualPrinterService())
            {
                AddVirtualPrinter(service);
                var client = service.Client;

                // The returned job keeps the submitted filename and owner.
                var job = client.SubmitPrintJob(Id, "/jobs/part.stl", "ann");
                Assert.Equal("/jobs/part.stl", job.filename);
                Assert.Equal("ann", job.owner);
                Assert.NotNull(client.ReorderPrinterQueue(Id, job.job_id, 0, 0));
                Assert.NotNull(client.DeleteQueuedJob(Id, job.job_id));
                // After the delete the queue is empty, and clearing it still answers with
                // CLEAR_QUEUE_RESP.
                var cleared = client.Raw(MessageType.CLEAR_QUEUE_REQ, new ClearQueueRequest { printer_id = Id });
                Assert.Equal(MessageType.CLEAR_QUEUE_RESP, cleared.MessageType);

                // Moving a job in the empty queue, pausing, resuming, restarting and rescheduling are refused.
                Assert.Throws<PrinterServiceException>(() => client.ReorderPrinterQueue(Id, job.job_id, 0, 1));
                Assert.Throws<PrinterServiceException>(() => client.PauseJob(Id, job.job_id));
                Assert.Throws<PrinterServiceException>(() => client.ResumeJob(Id, job.job_id, 3));
                Assert.Throws<PrinterServiceException>(() => client.RestartJob(Id, job.job_id, "ann"));
                // The reschedule's raw reply must be ERROR.
                AssertError(client.Raw(MessageType.RESCHEDULE_JOB_START_REQ,
                    new RescheduleJobStartRequest { printer_id = Id, job_id = job.job_id, start_delay_seconds = 60 }));
            }
        }

        [Fact]
        public async Task APrinterRebuiltFromCachedDataRefreshesAndClearsItsEmptyQueue()
        {
            // Built from cached data only, with no service running.
            var printer = new VirtualPrinterDriver().CreateFromCachedData(new PrinterData { UniqueId = Id, Name = "Virtual One", Driver = VirtualPrinterDriver.DRIVER_NAME });

            printer.RefreshCache();
            // ClearQueue and DeleteQueuedJob of the id "j" both return an empty queue.
            Assert.Empty((await printer.ClearQueue(CancellationToken.None)).GetJobs());
            Assert.Empty((await printer.DeleteQueuedJob("j")).GetJobs());
        }

        [Fact]
        public void APrinterFileReadUnderAGermanCultureKeepsItsLastSeenOnlineDateInUtc()
        {
            // A unique temp file per run.
            var file = Path.Combine(Path.GetTempPath(), "ps-api-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, "{ \"UniqueId\": \"vp-1\", \"IpAddress\": \"127.0.0.1\", \"Name\": \"Virtual One\", \"Vendor\": \"Brisavia\", " +
                "\"Model\": \"V1\", \"FirmwareVersion\": \"1.0\", \"LastSeenOnline\": \"2021-03-14T15:09:26Z\" }");
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under de-DE the date must still come back as the same UTC instant from the Z
                // suffix, with Kind set to Utc.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var lastSeen = new VirtualPrinter(file).LastSeenOnline;
                Assert.Equal(new DateTime(2021, 3, 14, 15, 9, 26, DateTimeKind.Utc), lastSeen);
                Assert.Equal(DateTimeKind.Utc, lastSeen.Kind);
            }
            finally
            {
                // The thread culture is restored and the file deleted even if an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        [Fact]
        public void AHostNameThatCannotBeResolvedIsReportedAsNotReachable()
        {
            // The .invalid top-level domain never resolves, so the check must return false; one
            // try with a 100 timeout keeps it short.
            Assert.False(NetworkUtility.CouldBeReached("no-such-printer.invalid", pingTries: 1, pingTimeout: 100));
        }

        [Fact]
        public void ControlCommandsAnswerAsTheVirtualDriverDoes()
        {
            using (var service = new VirtualPrinterService())
            {
                AddVirtualPrinter(service);
                var client = service.Client;

                var vendorAuth = client.Raw(MessageType.SEND_VENDOR_AUTH_REQ, new SendVendorAuthRequest { user_auth = "token" });
                Assert.Equal(MessageType.SEND_VENDOR_AUTH_RESP, vendorAuth.MessageType);
                // Vendor auth is answered with a normal response whose result is false.
                Assert.False(((SendVendorAuthResponse)vendorAuth.Message).result);

                // The firmware refusal must carry this message; the other commands are only
                // checked to throw.
                Assert.Contains("Failed to send firmware file", Assert.Throws<PrinterServiceException>(() => client.SendFirmwareFile(Id, "fw.bin", "ann")).Message);
                Assert.Throws<PrinterServiceException>(() => client.SendLicenseFile(Id, "licence.lic", "ann"));
                Assert.Throws<PrinterServiceException>(() => client.SendSetupCode(Id, "1234", "ann"));
                Assert.Throws<PrinterServiceException>(() => client.PausePrinter(Id, "ann"));
                Assert.Throws<PrinterServiceException>(() => client.DeleteJobHistory(Id, "ann"));
                Assert.Throws<PrinterServiceException>(() => client.StandByMode(Id, "ann", StandByMode.EnergySaver));
                AssertError(client.Raw(MessageType.UPLOAD_FILE_REQ, new UploadFileRequest { printer_id = Id, filename = "f" }));
                AssertError(client.Raw(MessageType.SEND_LICENSE_STATUS_REQ, new SetLicenseRequest { printer_id = Id, licenseName = "l", licenseStatus = true }));
                AssertError(client.Raw(MessageType.SEND_NEUTRAL_PRINTER_FIRMWARE_FILE_REQ,
                    new SendNeutralPrinterFirmwareFileRequest { printer_ip_address = service.PrinterUrl, technology = "virtual", filename = "fw.bin" }));
            }
        }

        [Fact]
        public void AnswersDiagnostics()
        {
            using (var service = new VirtualPrinterService())
            {
                var client = service.Client;
                // The protocol version is reported as the string "16".
                Assert.Equal("16", client.GetProtocolVersion());
                Assert.False(string.IsNullOrEmpty(client.GetVersion()));
                Assert.Contains("PSAPI", client.GetMetrics());
                // The default service loads exactly one driver.
                Assert.Contains("1 printer drivers successfully loaded", client.HealthCheck());
                Assert.Contains("virtual", client.DumpStats());
                // A threads dump is refused.
                Assert.Throws<PrinterServiceException>(() => client.ThreadsDump());
            }
        }

        [Fact]
        public void UnknownPrinterIdAnswersError()
        {
            using (var service = new VirtualPrinterService())
            {
                var error = Assert.Throws<PrinterServiceException>(() => service.Client.GetPrinterStatus("nobody"));
                // The error message quotes the unknown id.
                Assert.Contains("Printer with ID \"nobody\" not recognized.", error.Message);
            }
        }

        [Fact]
        public void ADriverThatFailsToLoadLeavesNoPluginToList()
        {
            // The constructor argument replaces the driver load list; with a driver that cannot be
            // found, no driver loads.
            using (var service = new VirtualPrinterService("['NoSuchDriver']"))
            {
                Assert.Contains("All plugins are blacklisted!", Assert.Throws<PrinterServiceException>(() => service.Client.GetPrinters()).Message);
                Assert.Contains("No printer drivers were loaded.", service.Client.HealthCheck());
            }
        }
    }
}
