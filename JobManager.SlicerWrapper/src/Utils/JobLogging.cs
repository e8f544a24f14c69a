using Common.Data.Enums;
using Common.Data.Helpers.Database.JobMgmt;
using JobManager.SlicerWrapper.Utils.Interfaces;
using SlicerBridge;

namespace JobManager.SlicerWrapper.Utils
{
    public class JobLogging : IJobLogging
    {
        /// <summary>
        /// The job parameter is not used here. An empty string comes back for every state but
        /// Error.
        /// </summary>
        public string GetTrayStateErrorMessage(ref JobDescriptor job, eTrayState st, PrinterBridge printerBridge)
        {
            string trayErrorMessage = "";
            // it is error , let's get it
            if (st == eTrayState.Error)
            {
                // error in tray . log the error
                int err = printerBridge.GetLastError();
                trayErrorMessage = printerBridge.GetErrorKey(err);
            }
           return trayErrorMessage;
        }

        /// <summary>
        /// Takes the job by value so callers without a ref variable can use the same lookup.
        /// </summary>
        public string GetTrayStateErrorMessageForReferencedJob(JobDescriptor job, eTrayState st, PrinterBridge printerBridge)
        {
            return GetTrayStateErrorMessage(ref job, st, printerBridge);
        }
    }
}
