/*
 * Checks JobDescriptor's status history and remaining-time estimate, its dirty tracking for
 * storage, and how JobDescriptorExtern spreads a job's material amounts over the printer's
 * cartridges. NewJob builds every job with fixed values except the tray flags and the delay in
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data.Enums;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.Estimation;
using Common.Data.Messages;
using Xunit;

namespace Common.Data.Tests
{
    public class JobDescriptorTests
    {
        /// <summary>
        /// Only the tray flags and the delay can vary; every other constructor argument is fixed.
        /// </summary>
        private static JobDescriptor NewJob(int trayFlags = 0, int delaySeconds = 0)
        {
            return new JobDescriptor(0, eTrayState.NotStarted, 0, "job-1", "printjob1.objzf", trayFlags, delaySeconds);
        }

        [Fact]
        public void StatusChangesGoToTheHistoryAndRemainingTimeComesFromTheSlices()
        {
            var job = NewJob();
            job.SetStatus(eTrayState.Queued, "");
            job.SetStatus(eTrayState.PrintingInProgress, "");
            // The third change also carries an error key, stored as Item3 of its history entry.
            job.SetStatus(eTrayState.Error, "ErrorKey.Head");

            Assert.Equal(eTrayState.Error, job.Status);
            // The history holds the statuses passed to SetStatus, in order; the initial NotStarted
            // is not listed.
            Assert.Equal(new[] { eTrayState.Queued, eTrayState.PrintingInProgress, eTrayState.Error },
                         job.StatusHistoryList.Select(h => h.Item2).ToArray());
            Assert.Equal("ErrorKey.Head", job.StatusHistoryList.Last().Item3);
            // After these changes, both the start and end times are set, and the end is not before
            // the start.
            Assert.True(job.PrintActualStartTime > 0 && job.PrintActualEndTime >= job.PrintActualStartTime);

            job.EstDuration = TimeSpan.FromSeconds(100);
            job.TotalSlices = 4;
            job.CurrentSlice = 1;
            // Without slice times, 100 s over 4 slices with 1 done leaves 3 slices, or 75 s.
            Assert.Equal(75, job.EstimatedTimeRemaining);

            job.AccSliceTime = new List<double> { 10, 25, 45, 70 };
            // With cumulative slice times, the total of 70 minus the 10 for the first slice gives
            // 60. At slice 0 all 70 remains, and at slice 4 none does.
            Assert.Equal(60, job.EstimatedTimeRemaining);
            job.CurrentSlice = 0;
            Assert.Equal(70, job.EstimatedTimeRemaining);
            job.CurrentSlice = 4;
            Assert.Equal(0, job.EstimatedTimeRemaining);
        }

        [Fact]
        public void StoredChangesMarkTheJobDirtyUntilFlushed()
        {
            // Both flags are combined, and the delay is 600 seconds.
            var job = NewJob((int)(eTrayFlags.PffTray | eTrayFlags.SharedTray), 600);
            Assert.True(job.IsPff);
            Assert.True(job.Dirty);
            // The start is about 600 s from now. The range down to 590 allows for time passing
            // during the test.
            Assert.InRange((job.PrintStartTime - DateTime.Now).TotalSeconds, 590, 600);

            job.SetFlushed();
            // After a flush this assignment leaves the job clean, while the value 2 below marks it
            // dirty.
            job.Order = 0;
            Assert.False(job.Dirty);

            job.Order = 2;
            Assert.True(job.Dirty);

            job.SetFlushed();
            job.Active = false;
            Assert.True(job.Dirty);

            job.SetFlushed();
            job.SetPrintDelayFromNow(0);
            Assert.True(job.Dirty);
            // SharedTray alone does not make a job PFF.
            Assert.False(NewJob((int)eTrayFlags.SharedTray).IsPff);
        }

        [Fact]
        public void ClientViewSharesConsumptionsOutOverTheCartridges()
        {
            var job = NewJob();
            // The estimates are 100 of VeroWhite for the model and 40 of SUP706 for support.
            job.SetJobMaterials(new Dictionary<string, float> { { "VeroWhite", 100f } },
                                new Dictionary<string, float> { { "SUP706", 40f } });
            job.MaterialDisplayNames.Add("VeroWhite");
            job.SupportMaterialDisplayNames.Add("SUP706");
            job.MaterialConsumptions["VeroWhite"] = 60f;
            job.MaterialConsumptions["SUP706"] = 20f;
            // Cartridge prefixes with their shares: 60 of VeroWhite at 0.5/0.5 gives 30 and 30, 20
            // of SUP706 at 0.25/0.75 gives 5 and 15. Each display name is the prefix followed by
            // the material name.
            var indexes = new PrinterMaterialIndexes("M1 ,M2 ", "0.5,0.5", "S1 ,S2 ", "0.25,0.75", 2, 2);

            var view = new JobDescriptorExtern(job, false, null, indexes, new Dictionary<string, string>(), true);

            Assert.Equal(new[] { "M1 VeroWhite:30", "M2 VeroWhite:30", "S1 SUP706:5", "S2 SUP706:15" },
                         view.CurrentConsumptions.Select(c => c.MaterialDisplayName + ":" + c.Quantity));
            Assert.Equal(new[] { "M1 VeroWhite:50", "M2 VeroWhite:50" },
                         view.EstimatedModelConsumptions.Select(c => c.Item3 + ":" + c.Item2));
            // The support estimate of 40 at 0.25/0.75 gives 10 and 30.
            Assert.Equal(new[] { "S1 SUP706:10", "S2 SUP706:30" },
                         view.EstimatedSupportConsumptions.Select(c => c.Item3 + ":" + c.Item2));
            Assert.True(view.IsDistributedPrintMode);
            // The view holds the same history list instance as the job.
            Assert.Same(job.StatusHistoryList, view.StatusHistoryList);
        }

        [Fact]
        public void ClientViewOfAJobWithoutSupportSharesUnevenCartridges()
        {
            var job = NewJob();
            job.SetJobMaterials(new Dictionary<string, float> { { "VeroWhite", 100f }, { "VeroBlack", 40f } }, null);
            job.MaterialDisplayNames.AddRange(new[] { "VeroWhite", "VeroBlack" });
            job.MaterialConsumptions["VeroWhite"] = 60f;
            job.MaterialConsumptions["VeroBlack"] = 20f;
            // Three channels per material, but four cartridges shared by two materials: two each.
            var indexes = new PrinterMaterialIndexes("M1 ,M2 ,M3 ,M4 ", "0.5,0.5,0.25,0.75", "S1 ,S2 ", "0.5,0.5", 3, 2);

            var view = new JobDescriptorExtern(job, false, null, indexes, new Dictionary<string, string>(), true);

            Assert.Equal(new[] { "M1 VeroWhite:30", "M2 VeroWhite:30", "M3 VeroBlack:5", "M4 VeroBlack:15" },
                         view.CurrentConsumptions.Select(c => c.MaterialDisplayName + ":" + c.Quantity));
            Assert.Equal(new[] { "M1 VeroWhite:50", "M2 VeroWhite:50", "M3 VeroBlack:10", "M4 VeroBlack:30" },
                         view.EstimatedModelConsumptions.Select(c => c.Item3 + ":" + c.Item2));
            // A null support map gives no support entries.
            Assert.Empty(view.EstimatedSupportConsumptions);
        }
    }
}
