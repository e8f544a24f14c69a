/*
 * Builds the driver's printer status from one version-2 status snapshot fetched through the
 * service wrapper. Loaded materials are converted first. That single converted list serves both as
 * the returned material info and as the input to the current job's remaining-material estimate.
 * Enums, job materials and warnings are translated by StatusUtilsV2 helpers, and timestamps by
 * PrinterServiceWrapperUtils.
 */
using System.Linq;
using System.Threading.Tasks;
using PrinterService;

namespace PrinterDriverPBF
{
    /// <summary>
    /// Implementation of _printerService.getStatus()_ with dependencies on X3DAPIv2.
    /// </summary>
    class PrinterStatusApiV2
    {
        public static async Task<PrinterStatus> GetStatus(IPrinterServiceWrapperPBF printerServiceWrapper)
        {
            // This is the only awaited fetch. Every field below comes from this one snapshot, so
            // job and printer values describe the same moment.
            var pbfStatus = await printerServiceWrapper.GetStatusV2();

            var pbfMaterials = pbfStatus.LoadedMaterials;
            // This is built before the job so that the same MaterialInfo instance feeds both the
            // job's estimate and the returned status.
            var materialInfo = new MaterialInfo(pbfMaterials.Select(StatusUtilsV2.CreateLoadedMaterialFromPBF));

            // This stays null when the snapshot has no current job, and the returned status then
            // carries a null CurrentPrintJob.
            PrintJob printJob = null;
            if (null != pbfStatus.CurrentJob)
            {
                var pbfJobMaterials = pbfStatus.CurrentJob.JobMaterialInfo;

                var jobMaterialInfo = new JobMaterialInfo(pbfJobMaterials.Select(StatusUtilsV2.CreateJobMaterialFromPBF));
                // Missing numeric fields fall back to 0. Each build time is cast to ulong and then
                // divided by 60 with integer truncation, so 150 becomes 2.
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
                    Warnings = StatusUtilsV2.CreateWarnings(pbfStatus.CurrentJob.Warnings),
                    PrintResultStatus = StatusUtilsV2.PrintJobResultStatusFromPBF(pbfStatus.CurrentJob.Result),
                    JobCapabilities = StatusUtilsV2.JobCapabilitiesFromPBF(pbfStatus.CurrentJob.Capabilities),
                };
            }

            // State holds the raw version-2 enum member name, while GenericState holds the mapped
            // driver value.
            return new PrinterStatus
            {
                CurrentPrintJob = printJob,
                GenericState = StatusUtilsV2.GenericPrinterStateFromPBF(pbfStatus.GenericState),
                State = System.Enum.GetName(typeof(X3DAPIv2.Model.PrinterStatusPBF.GenericStateEnum), pbfStatus.GenericState),
                MaterialInfo = materialInfo,
                Warnings = StatusUtilsV2.CreateWarnings(pbfStatus.Warnings),
                SystemTime = PrinterServiceWrapperUtils.UnixTimestampFromDatetime(pbfStatus.SystemTime)
            };
        }
    }
}
