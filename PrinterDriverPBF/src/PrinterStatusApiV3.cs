/*
 * Builds the driver's printer status from one version-3 status snapshot fetched through the
 * service wrapper. Loaded materials are converted first with StatusUtilsV3. The resulting
 * MaterialInfo is both returned and passed to MaterialRemainingCalculator to estimate the current
 * job's materials. Job fields, enums and warnings are translated by StatusUtilsV3, and times by
 * PrinterServiceWrapperUtils.
 */
using System.Linq;
using System.Threading.Tasks;
using PrinterService;

namespace PrinterDriverPBF
{
    /// <summary>
    /// Implementation of _printerService.getStatus()_ with dependencies on X3DAPIv3.
    /// </summary>
    class PrinterStatusApiV3
    {
        public static async Task<PrinterStatus> GetStatus(IPrinterServiceWrapperPBF printerServiceWrapper)
        {
            // Every value below is read from this single awaited snapshot, so printer state and
            // job details stay consistent.
            var pbfStatus = await printerServiceWrapper.GetStatusV3();

            var pbfMaterials = pbfStatus.LoadedMaterials;
            // This must exist before the job block, because the job estimate reuses this same
            // instance.
            var materialInfo = new MaterialInfo(pbfMaterials.Select(StatusUtilsV3.CreateLoadedMaterialFromPBF));

            // This remains null when no job is current, which leaves CurrentPrintJob null in the
            // result.
            PrintJob printJob = null;
            if (null != pbfStatus.CurrentJob)
            {
                var pbfJobMaterials = pbfStatus.CurrentJob.JobMaterialInfo;

                var jobMaterialInfo = new JobMaterialInfo(pbfJobMaterials.Select(StatusUtilsV3.CreateJobMaterialFromPBF));
                // Absent counters, progress and times become 0. The build times are cast to ulong
                // and then integer-divided by 60, so 90 becomes 1.
                printJob = new PrintJob()
                {
                    CurrentSliceNumber = (ulong)(pbfStatus.CurrentJob.CurrentSliceNumber ?? 0),
                    TotalNumberOfSlices = (ulong)(pbfStatus.CurrentJob.TotalNumberOfSlices ?? 0),
                    StartTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(pbfStatus.CurrentJob.StartTime),
                    EndTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(pbfStatus.CurrentJob.EndTime),
                    SubmitTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(pbfStatus.CurrentJob.SubmitTime),
                    Filename = pbfStatus.CurrentJob.Filename,
                    JobId = pbfStatus.CurrentJob.JobId,
                    Progress = pbfStatus.CurrentJob.Progress ?? 0,
                    Owner = pbfStatus.CurrentJob.Owner,
                    JobMaterialEstimateInfo = new MaterialRemainingCalculator(materialInfo).Calculate(jobMaterialInfo, false),
                    ElapsedBuildTimeInMins = (ulong)(pbfStatus.CurrentJob.ElapsedBuildTime ?? 0) / 60,
                    EstimatedBuildTimeInMins = (ulong)(pbfStatus.CurrentJob.EstimatedBuildTime ?? 0) / 60,
                    GeneratedUniqueId = pbfStatus.CurrentJob.GeneratedUniqueId,
                    JobMaterialInfo = jobMaterialInfo,
                    Warnings = StatusUtilsV3.CreateWarnings(pbfStatus.CurrentJob.Warnings),
                    PrintResultStatus = StatusUtilsV3.PrintJobResultStatusFromPBF(pbfStatus.CurrentJob.Result),
                    JobCapabilities = StatusUtilsV3.JobCapabilitiesFromPBF(pbfStatus.CurrentJob.Capabilities),
                };
            }

            // GenericState is the mapped driver enum, and State is the version-3 enum member's
            // name as a string.
            return new PrinterStatus
            {
                CurrentPrintJob = printJob,
                GenericState = StatusUtilsV3.GenericPrinterStateFromPBF(pbfStatus.GenericState),
                State = System.Enum.GetName(typeof(X3DAPIv3.Model.PrinterStatusPBF.GenericStateEnum), pbfStatus.GenericState),
                MaterialInfo = materialInfo,
                Warnings = StatusUtilsV3.CreateWarnings(pbfStatus.Warnings),
                SystemTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(pbfStatus.SystemTime)
            };
        }
    }
}
