/*
 * Table tests for SLAMapper. Each row builds a Neo status and a build status and checks the
 * generic state, the job outcome or the stuck case the mapper is expected to give.
 */
using System.Collections.ObjectModel;
using NeoApiHelper.API1;
using PrinterService;
using Xunit;

namespace PrinterDriverSLA.Tests
{
    public class SLAMapperTests
    {
        /// <summary>
        /// The rows expect a padded, upper-case " FAULT " to count as a fault, a Fault category on
        /// an okay, busy Neo to still give Busy, and an okay, idle Neo whose activity is Homing to
        /// give Unknown.
        /// </summary>
        [Theory]
        [InlineData(true, true, "Ready", "Building", null, GenericPrinterState.Printing)]
        [InlineData(true, true, "Ready", "Paused", null, GenericPrinterState.Paused)]
        [InlineData(true, true, "Sweeping", "Waiting To Start", "Fault", GenericPrinterState.Busy)]
        [InlineData(true, false, "Ready", "Complete", null, GenericPrinterState.Idle)]
        [InlineData(false, false, "Stopped", "Failed", " FAULT ", GenericPrinterState.Error)]
        [InlineData(false, false, "Stopped", "Complete", "Warning", GenericPrinterState.Warning)]
        [InlineData(true, false, "Homing", "Complete", null, GenericPrinterState.Unknown)]
        public void MapsTheNeoStatusToTheGenericState(bool okay, bool busy, string activity, string jobStatus, string level, GenericPrinterState expected)
        {
            var status = new Api1_T_NeoStatus { IsOkay = okay, IsBusy = busy, Activity = activity };
            // Without a level, the Neo reports no status categories at all.
            if (level != null)
            {
                status.Categories = new Collection<Api1_TD_StatusCategory> { new Api1_TD_StatusCategory { Name = "Door", Level = level } };
            }

            Assert.Equal(expected, SLAMapper.ToPrinterStatus(status, new Api1_T_BuildStatus { Status = jobStatus }));
        }

        [Fact]
        public void AStuckJobIsAnError()
        {
            var status = new Api1_T_NeoStatus { IsOkay = false, Activity = "Stopped" };

            // A stuck warning on a job still Building, on a Neo that is not okay, is expected to
            // give Error.
            Assert.Equal(GenericPrinterState.Error, SLAMapper.ToPrinterStatus(status, new Api1_T_BuildStatus { Status = "Building", IsStuckWarning = true }));
        }

        [Theory]
        [InlineData("Complete", PrintJobResultStatus.Success)]
        [InlineData("Cancelled", PrintJobResultStatus.Cancelled)]
        [InlineData("Failed", PrintJobResultStatus.Failed)]
        public void MapsTheJobOutcome(string jobStatus, PrintJobResultStatus expected)
        {
            Assert.Equal(expected, SLAMapper.ToJobStatus(new Api1_T_BuildStatus { Status = jobStatus }));
        }
    }
}
