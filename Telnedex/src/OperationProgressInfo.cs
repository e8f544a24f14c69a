/*
 * Holds the progress of the current job operation as a mutable snapshot, updated in three phases:
 * start, ongoing and end. Each phase looks up the operation's info and lets it turn the operation
 * percentage into a whole-job percentage. That conversion depends on whether the job has several
 * steps.
 */
using System;
using Telnedex.Jobs;
using Telnedex.Model;

namespace Telnedex
{
    public class OperationProgressInfo
    {
        public JobOperations Operation { get; set; }
        public string OperationLabel { get; set; }
        public double OperationPctCompl { get; set; }
        public double JobPctCompl { get; set; }
        public string Message { get; set; }

        public void SetOperationProgressStart(JobOperations operation, bool multiStepJob)
        {
            var opInfo = OperationInfo.FromJobOperations(operation);
            Operation = operation;
            OperationLabel = opInfo.Label;
            OperationPctCompl = 0.0;
            Message = String.Format("{0}: {1}", GlobalResources.Resources.JobProc_StartingOperation, OperationLabel);
            JobPctCompl = opInfo.PctComplete(multiStepJob, 0);
        }
        /// <summary>
        /// Operation and OperationLabel stay unchanged here. The done message shows the label
        /// stored by the last start call, so the start method must run first.
        /// </summary>
        public void SetOperationProgressEnd(JobOperations operation, bool multiStepJob)
        {
            var opInfo = OperationInfo.FromJobOperations(operation);
            OperationPctCompl = 100.0;
            Message = String.Format("{0}: {1}", GlobalResources.Resources.JobProc_Done, OperationLabel);
            JobPctCompl = opInfo.PctComplete(multiStepJob, 100);
        }
        public void SetOperationProgressOngoing(JobOperations operation, string message, double pctComplete, bool multiStepJob)
        {
            var opInfo = OperationInfo.FromJobOperations(operation);
            OperationPctCompl = pctComplete;
            Message = message;
            JobPctCompl = opInfo.PctComplete(multiStepJob, pctComplete);
        }
    }
}
