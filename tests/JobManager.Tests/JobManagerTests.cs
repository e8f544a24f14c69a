/*
 * End-to-end tests that drive a real job manager process through its service contracts. They cover
 * uploading generated trays, turning them into jobs, printing them in simulation, reordering,
 * stopping and deleting jobs, and reading printer status, data and zipped files. Each test starts
 * its own JobManagerProcess in a using block. The assembly attribute makes the tests in this
 * assembly run one after another, so their processes do not overlap. The helpers at the end build
 * job parameters with the fixed client MAC, read a job's status, list the queue in order, and list
 * zip entry names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using Common.Data.Enums;
using Common.Data.Helpers.Database;
using Common.Data.Messages;
using Common.Shared;
using JobManager.Logic.Interfaces;
using Xunit;
using Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JobManager.Tests
{
    public class JobManagerTests
    {
        /// <summary>
        /// Bounds every wait on print progress in these tests.
        /// </summary>
        private static readonly TimeSpan PrintTimeout = TimeSpan.FromSeconds(30);

        [Fact]
        public void UploadedTrayIsBuiltQueuedThenPrintedAndKeptInHistory()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();
                var queue = jobManager.Open<IPrinterQueue>();
                // Four slices keep the simulated print short.
                var upload = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Bracket", slices: 4));
                Assert.True(upload.OperationSucceeded);
                // AddJob returns null when the build from file fails, and the later asserts then
                // fail on the lookup.
                var jobId = Trays.AddJob(connectivity, upload.FileToken, "Bracket");

                var build = connectivity.Build(new BuildParameters { MacAddress = "test-client", TrayId = jobId, TrayName = "Bracket" });

                Assert.True(build.IsSuccess);
                // Polls the job's status until the print ends.
                Wait.Until(() => Status(queue, jobId).Status == eTrayState.PrintingFinished, PrintTimeout);
                var job = queue.GetJobList(new GetJobsListParameters()).Result.Single(j => j.TrayId == jobId);
                // Distinct collapses repeated entries of one state, so this checks the order in
                // which each state first appeared.
                Assert.Equal(new[] { eTrayState.NotStarted, eTrayState.Queued, eTrayState.PrintingInProgress, eTrayState.PrintingFinished },
                             job.StatusHistoryList.Select(entry => entry.Item2).Distinct().ToArray());
                // A finished job is out of the queue with order -1. The Queue helper counts only
                // orders above zero.
                Assert.Equal(-1, job.QueueOrder);
                // The same snapshot bytes Trays wrote come back raw from the queue and as base64
                // from the connectivity contract.
                Assert.Equal(Trays.Snapshot, queue.GetJobSnapshot(new JobSpecificBaseParameters { Token = jobId }).Result.Stream);
                Assert.Equal(Convert.ToBase64String(Trays.Snapshot), connectivity.GetTrayImage().TrayImage);

                var data = jobManager.Open<IPrinterData>();
                // A watermark of "0" asks for the first page. Requesting again with the returned
                // watermark yields nothing, so the one printed tray is the whole history.
                var firstPage = data.ReadPrinterHistoryData(new ReadPrinterHistoryParameters { waterMark = "0", limit = 50 });
                Assert.Equal("Bracket", firstPage.printerHistoryParameters.PrinterHistoryParametersSetData.Single().Name);
                var nextPage = data.ReadPrinterHistoryData(new ReadPrinterHistoryParameters { waterMark = firstPage.waterMark, limit = 50 });
                Assert.Empty(nextPage.printerHistoryParameters.PrinterHistoryParametersSetData);
            }
        }

        [Fact]
        public void UploadedTrayIsCreatedOnThePrinterEachTimeItIsAskedFor()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();
                var token = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Gear", 2)).FileToken;

                // Both calls succeed with the same token, so creating a tray does not use up the
                // uploaded file.
                Assert.Equal("Gear", connectivity.CreateTray(new CreateTrayParameters { TrayToken = token, TrayName = "Gear" }).Tray.Name);
                Assert.Equal("Gear", connectivity.CreateTray(new CreateTrayParameters { TrayToken = token, TrayName = "Gear" }).Tray.Name);
            }
        }

        [Fact]
        public void TrayOnThisMachineIsUploadedFromUsbAndQueued()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();
                // The path is read by the server process, which here runs on the same machine, so
                // a file in the test folder is reachable.
                var upload = connectivity.UploadFromUSB(new UploadFromUSBParameters { ObjzfPath = Trays.Create(jobManager.Folder, "Usb", 2) });

                Assert.NotNull(Trays.AddJob(connectivity, upload.FileToken, "Usb"));
                var missing = new UploadFromUSBParameters { ObjzfPath = Path.Combine(jobManager.Folder, "Missing.objzf") };
                // A missing file reaches the client as a FaultException rather than an error code.
                Assert.Throws<FaultException>(() => connectivity.UploadFromUSB(missing));
            }
        }

        [Fact]
        public void TraysAndInstallersThatDoNotFitThePrinterAreRefused()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();

                // Trays.Create defaults to machine id 2280 and API version "1.0.3". Each of these
                // trays changes one of the two values.
                var otherMachine = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Other", 2, machineId: 9999));
                var otherVersion = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Older", 2, apiVersion: "0.9"));
                Assert.Equal(eUploadFileError.WrongMachineId, otherMachine.ErrorCode);
                Assert.Equal(eUploadFileError.WrongVersion, otherVersion.ErrorCode);
                // Neither rejected upload left a file in this folder. GetFiles needs the folder to
                // exist, so the process must have created it.
                Assert.Empty(Directory.GetFiles(Path.Combine(jobManager.Folder, "JobManagerData", "MACAddressFiles")));

                // No GPU here supports the Katana slicer, so its trays are not queued.
                var katana = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Katana", 2, katana: true));
                // The error is reported as a key string, not a fault.
                var build = connectivity.BuildTrayFromFile(new BuildTrayBasicParameters { TrayToken = katana.FileToken, TrayName = "Katana" });
                Assert.False(build.IsSuccess);
                Assert.Equal("ErrorCode.GPUDriverUpdate", build.ErrorMessage);

                // An installer that is not signed by the maker is not run.
                var installer = Path.Combine(jobManager.Folder, "JobManagerSetup.exe");
                File.WriteAllText(installer, "not a signed installer");
                // The file type key marks the upload as an installer rather than a tray.
                var upload = Trays.Upload(connectivity, installer, "polyjet_job_manager_installer");
                Assert.Throws<FaultException>(() => connectivity.UpgradeJMVersion(new UpgradeJMVersionParameters { JmToken = upload.FileToken }));
            }
        }

        [Fact]
        public void QueueIsReorderedRescheduledAndCleared()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();
                var queue = jobManager.Open<IPrinterQueue>();
                var token = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Gear", 2)).FileToken;
                var first = Trays.AddJob(connectivity, token, "Gear");
                var second = Trays.AddJob(connectivity, token, "Gear");
                var third = Trays.AddJob(connectivity, token, "Gear");

                // The queue starts as first, second, third. Moving first down swaps it with
                // second.
                Assert.Equal(eErrorCode.Success, queue.JobMoveDown(Job(first)).Result);
                Assert.Equal(new[] { second, first, third }, Queue(queue));
                // Moving third up swaps it with first, giving second, third, first.
                Assert.Equal(eErrorCode.Success, queue.JobMoveUp(Job(third)).Result);
                Assert.Equal(new[] { second, third, first }, Queue(queue));
                // Top and bottom swap with a job already queued for printing; none is.
                Assert.Equal(eErrorCode.QueueEmptyErrorMessage, queue.JobMoveTop(Job(first)).Result);
                Assert.Equal(eErrorCode.QueueEmptyErrorMessage, queue.JobMoveBottom(Job(second)).Result);

                // Deleting third leaves second, first, with the remaining jobs keeping their
                // relative order.
                Assert.Equal(eErrorCode.Success, queue.JobDelete(new JobDeleteParameters { JobId = third }).Result);
                Assert.Equal(new[] { second, first }, Queue(queue));
                // Jobs added again under an existing tray name get a numbered name, as the Housing
                // job built in the next test shows. The list's first entry carries that name here.
                Assert.Equal("Gear - Print (1)", queue.GetJobList(new GetJobsListParameters()).Result.First().TrayName);

                // ClearQueue removes every queued job, not only the printable ones.
                Assert.Equal(eErrorCode.Success, queue.ClearQueue(new ClientData()).Result);
                Assert.Empty(Queue(queue));

                // A 600-second start delay puts the job in the Delayed state at once.
                var delayed = Trays.AddJob(connectivity, token, "Gear", startDelaySeconds: 600);
                Assert.Equal(eTrayState.Delayed, Status(queue, delayed).Status);
                queue.JobSetNewStartDelay(new JobSpecificRescheduleParameters { Token = delayed, NewStartDelayInSeconds = 0 });
                // The status is read right away without waiting, so setting the delay to zero
                // changes the state within the call.
                Assert.Equal(eTrayState.NotStarted, Status(queue, delayed).Status);
            }
        }

        [Fact]
        public void PrintingJobIsStoppedResumedAndDeleted()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();
                var queue = jobManager.Open<IPrinterQueue>();
                // Two hundred slices keep the job printing long enough to be stopped mid-print.
                var token = Trays.Upload(connectivity, Trays.Create(jobManager.Folder, "Housing", slices: 200)).FileToken;
                var jobId = Trays.AddJob(connectivity, token, "Housing");
                connectivity.Build(new BuildParameters { TrayId = jobId, TrayName = "Housing" });
                // Waits until at least two slices are done, so there is progress to stop and
                // resume from.
                Wait.Until(() => Status(queue, jobId).CurrentSliceNum >= 2, PrintTimeout);

                Assert.Equal(eErrorCode.Success, queue.JobStop(Job(jobId)).Result);
                Wait.Until(() => Status(queue, jobId).Status == eTrayState.Stopped, PrintTimeout);
                // Resuming from slice 1 returns the job to NotStarted at that slice without
                // printing it. Both are checked with no wait.
                var resume = queue.JobResume(new JobSpecificResumeParameters { Token = jobId, SliceNo = 1 });
                Assert.Equal(eErrorCode.Success, resume.Result);
                Assert.Equal(eTrayState.NotStarted, Status(queue, jobId).Status);
                Assert.Equal(1, Status(queue, jobId).CurrentSliceNum);

                // While a job holds the printer no other job is printed; deleting it stops the
                // print and frees the printer.
                connectivity.Build(new BuildParameters { TrayId = jobId, TrayName = "Housing" });
                Wait.Until(() => Status(queue, jobId).Status == eTrayState.PrintingInProgress, PrintTimeout);
                var next = Trays.AddJob(connectivity, token, "Housing");
                var nextBuild = new BuildParameters { TrayId = next, TrayName = "Housing - Print (1)" };
                // The job being printed still holds the printer, so building the second job fails
                // with JobOperationFailure.
                Assert.Equal(eErrorCode.JobOperationFailure, connectivity.Build(nextBuild).ErrNo);
                Assert.Equal(eErrorCode.Success, queue.JobDelete(new JobDeleteParameters { JobId = jobId }).Result);
                // After the holding job is deleted, the same build request succeeds.
                Assert.True(connectivity.Build(nextBuild).IsSuccess);
            }
        }

        [Fact]
        public void PrinterStatusAndDataAreServed()
        {
            // This text replaces Studio.sqlite for this process: cartridge factors of 2, one
            // printer type and one custom value table.
            var database = "{ \"Settings\": { \"MaterialCartridgeFactor\": \"2\", \"SupportCartridgeFactor\": \"2\" }," +
                           "  \"PrinterTypes\": [ { \"Id\": 2280, \"Name\": \"J850\", \"DisplayName\": \"J850 Test\" } ]," +
                           "  \"CustomValues\": [ { \"TableName\": \"Heads\", \"Version\": 2, \"KeyValuePerRow\": { \"Temperature\": [ \"70\" ] } } ] }";
            using (var jobManager = new JobManagerProcess(database))
            {
                var connectivity = jobManager.Open<IPrinterConnectivity>();
                var data = jobManager.Open<IPrinterData>();

                // No printer is connected in this setup; the status and the single error are what
                // the service reports without one.
                Assert.Equal(ePrinterStatus.GettingConnectedToPrinter, connectivity.GetPrinterStatus().PrinterStatus);
                Assert.Equal("ErrorCode.WasteAlmostFull", connectivity.GetPrinterErrors().PrinterErrors.Single().ErrorId);

                // Same-named tanks are merged and their capacity multiplied by the cartridge factor.
                var tanks = connectivity.GetResinTanksStatus(new GetResinTankStatusParameters()).ResinsTanks;
                Assert.Equal(new[] { "ModelCyan", "ModelMagenta", "SupportGel", "Waste" }, tanks.Select(t => t.Name));
                // With the factor of 2 in the database settings, each model and support capacity
                // comes back doubled; the asserted order is the order returned.
                Assert.Equal(new[] { 7200, 7200, 7200, 5000 }, tanks.Select(t => t.MaxQuantityInGrams));

                var license = data.ReadLicenseInfo(new ReadLicenseInfoParameters()).licenseInfoClass;
                Assert.Equal("1.0", license.ApiVersion);
                Assert.Equal(new[] { "ModelCyan", "ModelMagenta" }, license.AvailableResins.Select(r => r.Name));
                Assert.Equal(0, license.EmbeddedEnableModes);
                // Turning on a timed license is refused here.
                Assert.False(connectivity.SetTimedLicense(true));

                // JobTypeId -1 is passed as shown. The serial code comes from the process, not
                // from the test database.
                Assert.Equal("SIM-2280-0001", data.ReadEmbeddedParameters(new ReadEmbeddedParametersParameters { JobTypeId = -1 }).EMParameters.SerialCode);
                // The custom values come zipped; UnZip returns their JSON text, which must contain
                // the Temperature row from the test database.
                var customValues = data.GetPrinterCustomValues().CustomValuesPerTableZipJSON.UnZip();
                Assert.Contains("\"Temperature\":[\"70\"]", customValues);

                var properties = data.ReadPrinetrProperties();
                Assert.True(properties.Result);
                // The display name comes from the PrinterTypes entry in the test database.
                Assert.Equal("J850 Test", properties.PrinetrPropertiesClass.MachineDisplayName);
                Assert.Equal("4", properties.PrinetrPropertiesClass.GenericProperties.Single(p => p.Key == "MaterialChannelsNumber").Value);
                Assert.False(string.IsNullOrEmpty(connectivity.GetPrinterUniqueId().UniqueId));
                Assert.Equal("31.19.0.0", connectivity.GetServerInstalledVersion());
            }
        }

        [Fact]
        public void SupportFilesAndPrinterFilesPastAWatermarkAreZipped()
        {
            using (var jobManager = new JobManagerProcess())
            {
                var service = jobManager.Open<IPrinterService>();
                // The support zip holds the job manager's own log under job_manager_logs.
                Assert.Contains("job_manager_logs/JobManager.log", EntryNames(service.GetSupportFiles()));

                var logs = Path.Combine(jobManager.Folder, "PrinterLogs");
                Directory.CreateDirectory(logs);
                File.WriteAllText(Path.Combine(logs, "old.log"), "old");
                File.WriteAllText(Path.Combine(logs, "new.log"), "new");
                // One log is dated before the watermark and one after it, so only the newer file
                // should be collected.
                File.SetLastWriteTimeUtc(Path.Combine(logs, "old.log"), new DateTime(2020, 1, 1));
                File.SetLastWriteTimeUtc(Path.Combine(logs, "new.log"), new DateTime(2022, 1, 1));
                // The watermark is given as whole seconds since the Unix epoch.
                var watermark = (ulong)(new DateTime(2021, 1, 1) - new DateTime(1970, 1, 1)).TotalSeconds;

                var zipped = service.GetPrinterFilesZipped(new GetPrinterFilesZippedParameters
                {
                    Watermark = watermark,
                    PathsToCollect = new List<string> { "lastNLogFiles+" + logs + "+5" }
                });

                // The entry name is the folder path with any leading or trailing '/' trimmed, plus
                // the file name. The older log is left out.
                Assert.Equal(new[] { Path.Combine(logs.Trim('/'), "new.log") }, EntryNames(zipped.ZippedResult));
            }
        }

        private static JobSpecificBaseParameters Job(string jobId)
        {
            // Uses the same client MAC that Trays sends, so queue calls act for the client that
            // created the jobs.
            return new JobSpecificBaseParameters { Token = jobId, MacAddress = "test-client" };
        }

        private static JobStatusExtern Status(IPrinterQueue queue, string jobId)
        {
            return queue.GetJobStatus(Job(jobId)).Status;
        }

        private static string[] Queue(IPrinterQueue queue)
        {
            // Keeps only jobs with a positive queue order and sorts them ascending. TrayId holds
            // the job id returned by AddJob, since the tests compare the two directly.
            return queue.GetJobList(new GetJobsListParameters()).Result.Where(j => j.QueueOrder > 0).OrderBy(j => j.QueueOrder).Select(j => j.TrayId).ToArray();
        }

        private static string[] EntryNames(Stream zipStream)
        {
            // Reads the whole response into memory first. ZipArchive seeks within the copy, so the
            // copy's position after CopyTo does not matter.
            var copy = new MemoryStream();
            zipStream.CopyTo(copy);
            using (var zip = new ZipArchive(copy))
            {
                return zip.Entries.Select(e => e.FullName).ToArray();
            }
        }
    }
}
