/*
 * Drives the printer service's request and reply protocol through the shared PBFPrinterFixture
 * client, adding PBF printers by address and checking what the driver reports. The tests cover the
 * printer list, the status mapping for each API version, job submission, job history, sanitized
 * logs and support files. Each test adds the printer it needs through the fixture, sends typed
 * requests and casts the reply's Message to the response type it expects, so a reply of another
 * type fails with a cast exception. Several tests call Add for the same printer on the one shared
 * fixture, so printers are looked up by id and the list is never counted.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using PrinterService.Protobuf;
using PrinterServiceAPI;
using Xunit;
using static Tests.Shared.TestPorts;

namespace PrinterDriverPBF.Tests
{
    /// <summary>
    /// The PBF driver's jobs, from the started printer service, against PBF printer stand-ins:
    /// "one" reports API 1 (maintenance, a material in grams, a warning), "two" 2.1.0 (awaiting
    /// powder), "three" 3.0.1 (printing a job, two jobs in its history), "four" 3.0.12 and "five"
    /// 1.2.0 (both ready), "six" a bare 2 (awaiting powder, no shrinkage factor), "seven" 3.0.12
    /// (ready, one finished job whose material has no unit).
    /// </summary>
    public sealed class PBFPrinterJobsTests : IClassFixture<PBFPrinterFixture>
    {
        /// <summary>
        /// xUnit creates this once for the whole class and hands it to each test instance; it
        /// supplies the client, the home folder, and each printer's folder and address.
        /// </summary>
        private readonly PBFPrinterFixture _fixture;

        public PBFPrinterJobsTests(PBFPrinterFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Returns the raw reply, whose MessageType tells a response from an ERROR; callers cast
        /// Message themselves.
        /// </summary>
        private MessageBody Request(MessageType type, object message) => _fixture.Client.Request(type, message);

        /// <summary>
        /// Casts straight to PrinterStatusResponse, so an ERROR reply fails with a cast exception
        /// rather than an assertion.
        /// </summary>
        private PrinterService.Protobuf.PrinterStatus Status(string printerId) =>
            ((PrinterStatusResponse)Request(MessageType.PRINTER_STATUS_REQ, new PrinterStatusRequest { printer_id = printerId }).Message).printer_status;

        /// <summary>
        /// Asks for the default list, without include_offline, and returns null when the id is
        /// absent; SingleOrDefault throws if two listed printers share the id.
        /// </summary>
        private Printer Listed(string printerId) =>
            ((GetPrintersResponse)Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest()).Message).printers.SingleOrDefault(p => p.id == printerId);

        [Fact]
        public void AddsAPrinterByItsAddressAndListsItWithStatusMaterialsAndCapabilities()
        {
            // The add reply is checked by name, while the list below is searched by the id
            // "pbf-four", so both the name and the id reported for the same address are covered.
            var added = Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = _fixture.Address("four") });
            Assert.Equal(MessageType.ADD_PRINTER_RESP, added.MessageType);
            Assert.Equal("PBF four", ((AddPrinterResponse)added.Message).printer.name);

            var printer = Listed("pbf-four");
            Assert.True(printer.connected);
            Assert.Equal("Brisavia H350", printer.printer_info.model);
            Assert.Equal("3.0.12", printer.printer_info.api_version);
            Assert.Equal("ServiceReady", printer.printer_status.generic_state);
            var material = printer.printer_status.print_materials.Single();
            // The fields are packed into object arrays so one assertion compares them all; the
            // literals are typed to match the fields, double for the amount and uint for alpha.
            Assert.Equal(new object[] { "PA12", MaterialDimension.VOLUME, 800.0, "mL", 4u }, new object[] { material.name, material.dimension, material.remaining_amount, material.display_unit, material.color.alpha });
            // Only enabled capabilities count, and they are sorted by name so the assertion does
            // not depend on the order the driver reports them in.
            Assert.Equal(new[] { "can_print", "can_provide_history", "can_provide_sanitized_logs" }, printer.capabilities.Where(c => c.enabled).Select(c => c.name).OrderBy(n => n));
        }

        [Fact]
        public void AddsAPrinterWithABareMajorApiVersionAndNoShrinkageFactor()
        {
            // Add returns the printer id, which is then looked up in the list.
            var printer = Listed(_fixture.Add("six"));
            Assert.True(printer.connected);
            Assert.Equal("AwaitingPowder", printer.printer_status.generic_state);
            // Sanitized logs stay enabled for a bare major version "2", unlike the API 1 printer
            // in MapsTheStatusOfEachApiVersion.
            Assert.Contains(printer.capabilities, c => c.name == "can_provide_sanitized_logs" && c.enabled);
        }

        [Fact]
        public void SubmitsASafbJobAndSeesItAsTheCurrentJob()
        {
            var printerId = _fixture.Add("five");
            var file = Path.Combine(_fixture.Home, "bracket.safb");
            // Writes 70000 bytes of the pattern 0,1,…,255,0,1,… (the byte cast wraps), so a copy
            // that drops, repeats or shifts a block does not compare equal.
            File.WriteAllBytes(file, Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray());

            var submitted = Request(MessageType.SUBMIT_PRINT_JOB_REQ, new SubmitPrintJobRequest { printer_id = printerId, filename = file, owner = "ann", jobname = "bracket" });
            Assert.Equal(MessageType.SUBMIT_PRINT_JOB_RESP, submitted.MessageType);
            var id = ((SubmitPrintJobResponse)submitted.Message).print_job.generated_unique_id;
            // The job must land in printer five's jobs folder under its generated id plus .safb,
            // byte for byte equal to the submitted file.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(_fixture.Folder("five"), "jobs", id + ".safb")));

            // The new current job shows up some time after the submit, so status is polled every
            // 200 ms for up to 20 s. On timeout the loop simply ends, and the next assertion
            // fails, possibly on a null current_print_job.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            var status = Status(printerId);
            while (status.current_print_job?.generated_unique_id != id && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(200);
                status = Status(printerId);
            }
            // The reported filename is the submitted file's base name, not the id-based name it is
            // stored under.
            Assert.Equal("bracket.safb", status.current_print_job.filename);
            Assert.Equal("Printing", status.generic_state);
        }

        [Fact]
        public void AJobSentWhileThePrinterPrintsIsRefused()
        {
            var printerId = _fixture.Add("three");
            var file = Path.Combine(_fixture.Home, "second.safb");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });

            // Printer three is already printing job-9, so the submit is answered with ERROR and
            // the current job is still job-9 afterwards.
            var submitted = Request(MessageType.SUBMIT_PRINT_JOB_REQ, new SubmitPrintJobRequest { printer_id = printerId, filename = file, owner = "ann", jobname = "second.safb" });
            Assert.Equal(MessageType.ERROR, submitted.MessageType);
            Assert.Equal("job-9", Status(printerId).current_print_job.generated_unique_id);
        }

        [Fact]
        public void GivesThePrinterHistoryPastAWatermark()
        {
            var printerId = _fixture.Add("three");
            // Watermark "1" returns only the job after it, h2, and the reply's watermark moves on
            // to "2".
            var history = ((PrinterHistoryResponse)Request(MessageType.PRINTER_HISTORY_REQ, new PrinterHistoryRequest { printer_id = printerId, watermark = "1", max_job_count = 10 }).Message).history;
            Assert.Equal("2", history.watermark);
            var job = history.jobs.Single();
            // actual_duration is a ulong, so the literal 7200ul keeps the compared types equal.
            Assert.Equal(new object[] { "h2", "h2.safb", "ann", 7200ul }, new object[] { job.id, job.name, job.owner, job.actual_duration });
            // This history entry's material has the unit "g"; the following test covers printer
            // seven, whose material has no unit.
            Assert.Equal("g", job.material_usage.Single().unit);

            // Watermark "0" returns both jobs in the order h1, h2.
            var all = ((PrinterHistoryResponse)Request(MessageType.PRINTER_HISTORY_REQ, new PrinterHistoryRequest { printer_id = printerId, watermark = "0", max_job_count = 10 }).Message).history;
            Assert.Equal(new[] { "h1", "h2" }, all.jobs.Select(j => j.id));
        }

        [Fact]
        public void GivesAHistoryJobWhoseMaterialHasNoUnit()
        {
            // The reply type is asserted before the cast, so a unitless material answered with
            // ERROR fails with a clear message.
            var reply = Request(MessageType.PRINTER_HISTORY_REQ, new PrinterHistoryRequest { printer_id = _fixture.Add("seven"), watermark = "0", max_job_count = 10 });
            Assert.Equal(MessageType.PRINTER_HISTORY_RESP, reply.MessageType);
            var job = ((PrinterHistoryResponse)reply.Message).history.jobs.Single();
            Assert.Equal("h7", job.id);
            Assert.Equal("PA12", job.material_usage.Single().name);
        }

        [Fact]
        public void GivesSanitizedLogsSinceAWatermark()
        {
            var printerId = _fixture.Add("three");
            var logs = (SanitizedLogsResponse)Request(MessageType.GET_SANITIZED_LOGS_REQ, new SanitizedLogsRequest { printer_id = printerId, watermark = "0" }).Message;
            var log = logs.logs.First();
            Assert.Equal("PBF.PrinterLog", log.type);
            // The first log covers a range 3600 wide between range_start and range_end.
            Assert.Equal(3600ul, log.range_end - log.range_start);
            Assert.True(File.Exists(log.filename), log.filename);
            // The returned watermark is not earlier than the first log's start.
            Assert.True(long.Parse(logs.watermark) >= (long)log.range_start);

            // A watermark of long.MaxValue / 2 lies past every log range, so no logs come back.
            var none = (SanitizedLogsResponse)Request(MessageType.GET_SANITIZED_LOGS_REQ, new SanitizedLogsRequest { printer_id = printerId, watermark = (long.MaxValue / 2).ToString() }).Message;
            Assert.Empty(none.logs);
        }

        [Fact]
        public void GivesTheSupportFiles()
        {
            var printerId = _fixture.Add("three");
            var support = Request(MessageType.SUPPORT_FILES_REQ, new SupportFilesRequest { printer_id = printerId });
            Assert.Equal(MessageType.SUPPORT_FILES_RESP, support.MessageType);
            // The reply names a zip file on disk; it is opened for reading and disposed of before
            // the test ends.
            using (var zip = ZipFile.OpenRead(((SupportFilesResponse)support.Message).filename))
            {
                Assert.Contains(zip.Entries, e => e.FullName == "printer.json");
                // At least one entry must sit under logs/ with the printer_ prefix.
                Assert.Contains(zip.Entries, e => e.FullName.StartsWith("logs/printer_"));
            }
        }

        [Fact]
        public void MapsTheStatusOfEachApiVersion()
        {
            // The API 1 printer maps to the Maintenance state.
            var v1 = Status(_fixture.Add("one"));
            Assert.Equal("Maintenance", v1.generic_state);
            var grams = v1.print_materials.Single();
            // Its material is mapped to the WEIGHT dimension with display unit kg, while
            // remaining_amount stays 500.0; alpha 255 and blue 180 are checked from its color.
            Assert.Equal(new object[] { MaterialDimension.WEIGHT, 500.0, "kg", 255u, 180u }, new object[] { grams.dimension, grams.remaining_amount, grams.display_unit, grams.color.alpha, grams.color.blue });
            var warning = v1.detailed_printer_warnings.Single();
            // The warning's message comes first, followed by its arguments in order; here there is
            // one argument, "front".
            Assert.Equal(new[] { "Door open", "front" }, new[] { warning.message }.Concat(warning.arguments));
            // API 1 does not enable sanitized logs.
            Assert.DoesNotContain(Listed("pbf-one").capabilities, c => c.name == "can_provide_sanitized_logs" && c.enabled);

            var v2 = Status(_fixture.Add("two"));
            Assert.Equal("AwaitingPowder", v2.generic_state);
            Assert.Equal(new object[] { MaterialDimension.VOLUME, 700.0, "mL" }, new object[] { v2.print_materials.Single().dimension, v2.print_materials.Single().remaining_amount, v2.print_materials.Single().display_unit });
            // The Y shrinkage factor is exposed as a printer property whose value is the string
            // "1.02".
            Assert.Equal("1.02", Listed("pbf-two").properties.property_map.Single(p => p.key == "shrinkage_compensation_factor_y").value);

            var v3 = Status(_fixture.Add("three"));
            Assert.Equal("Printing", v3.generic_state);
            Assert.Equal("job-9", v3.current_print_job.generated_unique_id);
            // The HAF material, reported first, is listed last.
            Assert.Equal(new[] { "PA12", "HAF" }, v3.current_print_job.job_material_info.Select(m => m.name));
        }

        [Fact]
        public void AnAddressWithNoPrinterIsNotAdded()
        {
            // A port from FreePort, on which no printer answers, so the add must fail.
            var address = "127.0.0.1:" + FreePort();
            var added = Request(MessageType.ADD_PRINTER_REQ, new AddPrinterRequest { printer_ip_address = address });
            Assert.Equal(MessageType.ERROR, added.MessageType);
            // include_offline is set so that even a printer kept as offline would be found by the
            // check below.
            var all = ((GetPrintersResponse)Request(MessageType.GET_PRINTERS_REQ, new GetPrintersRequest { include_offline = true }).Message).printers;
            Assert.DoesNotContain(all, p => p.ip_address == address);
        }
    }
}
