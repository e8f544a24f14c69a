/*
 * Tests FDMStatusTypes classes in process, with no printer attached. They cover replacing an
 * output file, building a multi-extruder status document, reading it into a printer status item
 * and converting its jobs. Two tests take the status from an FDMPrinter.Printer given an empty
 * upload, then edit its attributes by string replacement before building.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using FDMStatusTypes;
using FDMStatusTypes.FileIO;
using FDMStatusTypes.MultiExtruderStatusFile;
using FDMStatusTypes.StatusParsing;
using Xunit;

namespace PrinterDriverFDM.Tests
{
    /// <summary>
    /// The FDM status types' own jobs, run without a printer.
    /// </summary>
    public class FDMStatusTypesTests
    {
        [Fact]
        public void AShorterWriteReplacesTheWholeOutputFile()
        {
            // GetTempFileName creates the file, so the finally block always has one to delete.
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "a longer earlier status");
                // The earlier text is 23 characters; only 3 bytes, the count passed here, are
                // written.
                using (var stream = new InputOutputFile(path).CreateOutputStream(3))
                {
                    stream.Write(Encoding.ASCII.GetBytes("new"), 0, 3);
                }
                // No tail of the longer earlier text may remain.
                Assert.Equal("new", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AnIdleMultiExtruderWithAQueueShowsItsFirstQueuedPartAsTheCurrentJob()
        {
            // The printer is Idle with an empty current job and one queued part, gear, with build
            // time 3600 and 480 layers.
            const string status =
                "<Status><General modelerStatus=\"Idle\" modelerExplanation=\"\" materialBayCount=\"0\" /><CurrentJob>" +
                "<JobInformation elapsedBuildTime=\"\" elapsedTime=\"\" timeRemaining=\"\" layer=\"0\" /><QueueInformation jobName=\"\" />" +
                "<PartDescription partName=\"\" estimatedBuildTime=\"0\" totalLayers=\"0\" /></CurrentJob><Queue><QueuedPart>" +
                "<QueueInformation jobName=\"gear\" /><PartDescription partName=\"gear\" estimatedBuildTime=\"3600\" totalLayers=\"480\" />" +
                "</QueuedPart></Queue></Status>";

            var built = new StatusFileMultiBuilder("status.xml", "127.0.0.1", "tarpon", status).GetStatus();

            // Idle with a queue must read PendingStart, and the current job must take the first
            // queued part's job and part names.
            Assert.Equal("PendingStart", built.SelectSingleNode("Status/General/@modelerStatus").Value);
            Assert.Equal("gear", built.SelectSingleNode("Status/CurrentJob/QueueInformation/@jobName").Value);
            Assert.Equal("gear", built.SelectSingleNode("Status/CurrentJob/PartDescription/@partName").Value);
        }

        [Fact]
        public void ReadsTheOvenTemperatureOffsetsOfAMultiExtruderStatusOnACommaDecimalMachine()
        {
            var printer = new FDMPrinter.Printer("tarpon1", "Building", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), "SN-1");
            // A command upload is received before status.sts is read; the test then expects a
            // current job and exactly one queued job.
            printer.Receive("command.cmb", "upload0001.cmb", "alice", "gear", new byte[0]);
            // Every ovenTempOffset of 0 becomes -2.5, written with '.' as the decimal separator.
            var status = Encoding.UTF8.GetString(printer.GetFile("status.sts")).Replace("ovenTempOffset=\"0\"", "ovenTempOffset=\"-2.5\"");
            // The culture is restored in finally so later code on this thread keeps its original
            // formatting.
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses ',' as the decimal separator, so reading -2.5 must not depend on the
                // thread's culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var built = new StatusFileMultiBuilder("status.xml", "127.0.0.1", "tarpon", status).GetStatus();
                var psi = MultiExtruderFDMStatusFile.CreatePrinterStatusItem(PrinterTypes.tarpon1, "tarpon", "", IPAddress.Loopback);
                MultiExtruderFDMStatusFile.UpdatePrinterStatusFromStatusSource(psi, built, "", true);

                // Both the current and the queued job must read -2.5.
                Assert.Equal(-2.5f, psi.CurrentJob.OvenTempOffset);
                Assert.Equal(-2.5f, psi.Queue.Single().OvenTempOffset);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ReadsAMultiExtruderStatusWhoseJobQueueAndBaysUseAMaterialNotInTheMaterialsDataFile()
        {
            var printer = new FDMPrinter.Printer("tarpon1", "Building", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), "SN-1");
            printer.Receive("command.cmb", "upload0001.cmb", "alice", "gear", new byte[0]);
            // Every materialID of 1 becomes 11311050A4BK00000, and an initial material of 1200
            // becomes 0 while 1200 remains.
            var status = Encoding.UTF8.GetString(printer.GetFile("status.sts")).Replace("materialID=\"1\"", "materialID=\"11311050A4BK00000\"")
                .Replace("initialMatl=\"1200\" remainingMatl=\"1200\"", "initialMatl=\"0\" remainingMatl=\"1200\"");
            var built = new StatusFileMultiBuilder("status.xml", "127.0.0.1", "tarpon", status).GetStatus();
            var psi = MultiExtruderFDMStatusFile.CreatePrinterStatusItem(PrinterTypes.tarpon1, "tarpon", "", IPAddress.Loopback);

            MultiExtruderFDMStatusFile.UpdatePrinterStatusFromStatusSource(psi, built, "", true);

            // The printer must still read as Building.
            Assert.Equal(MultiExtruderPrinterStates.Building, psi.Status);
            // Bays 1 and 2 carry the replaced id, bay 3 keeps 2 and bay 4 has none.
            Assert.Equal(new[] { "1:11311050A4BK00000", "2:11311050A4BK00000", "3:2", "4:" }, psi.MaterialBays.Select(b => $"{b.BayNum}:{b.MaterialId}"));
            Assert.Equal(new[] { "Model", "Support" }, psi.CurrentJob.MaterialExtruderInfoList.Select(m => m.MaterialType.ToString()));
            Assert.Equal(new[] { "Model", "Support" }, psi.Queue.Single().MaterialExtruderInfoList.Select(m => m.MaterialType.ToString()));
            // Converted with null and a zero time offset; both jobs must still name ABS-M30 as
            // model and SR30 as support.
            var current = JobConverter.ConvertCurrentJob("tarpon", psi.CurrentJob, null, TimeSpan.Zero);
            var queued = JobConverter.ConvertQueuedJob("tarpon", psi.Queue.Single(), null, TimeSpan.Zero);
            Assert.Equal(new[] { "ABS-M30:False", "SR30:True" }, current.JobMaterialInfo.JobMaterials.Select(m => $"{m.Name}:{m.IsSupport}"));
            Assert.Equal(new[] { "ABS-M30:False", "SR30:True" }, queued.JobMaterialInfo.JobMaterials.Select(m => $"{m.Name}:{m.IsSupport}"));
        }
    }
}
