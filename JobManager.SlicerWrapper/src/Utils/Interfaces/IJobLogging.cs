/*
 * Contract building tray-state error messages for a job. The first method takes the JobDescriptor
 * by ref, so it may reassign the caller's variable, while the second takes it by value.
 */
using Common.Data.Enums;
using Common.Data.Helpers.Database.JobMgmt;
using SlicerBridge;

namespace JobManager.SlicerWrapper.Utils.Interfaces {
    public interface IJobLogging {
        string GetTrayStateErrorMessage(ref JobDescriptor job, eTrayState st,PrinterBridge printerBridge);

        string GetTrayStateErrorMessageForReferencedJob(JobDescriptor job, eTrayState st, PrinterBridge printerBridge);
    }
}
