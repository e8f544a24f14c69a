using System.Collections.Generic;
using Common.Data.Enums;
using Common.Data.Helpers.Database.JobMgmt;
using JobManager.Logic.Constants;

namespace JobManager.SlicerWrapper.JobManagement
{
    /// <summary>
    /// Loading of the queue and the command handlers that Execute dispatches to, beside those in
    /// JobSpooler.cs. Like them, they run under the writer lock taken by Execute.
    /// </summary>
    public sealed partial class JobSpooler
    {
        /// <summary>
        /// Puts the jobs the database holds as active back in the queue, with the data read from
        /// their tray files. Archived jobs follow later, in LazyLoadArchivedJobs.
        /// </summary>
        private void InitializeJobsQ()
        {
            _archivedJobs = new List<JobDescriptor>();
            foreach (var job in _dalProxy.GetActiveJobList())
            {
                AddTrayInfoData(job);
                _jobQueue.Add(job);
            }
            LazyLoadArchivedJobs();
        }

        /// <summary>
        /// A job not yet started goes to the printer: it takes the FIRST_JOB_ORDER slot, swapping
        /// with the job there, and becomes Queued until the printer reports it printing. Refused
        /// while another job holds the printer.
        /// </summary>
        private eErrorCode Print(string idToken)
        {
            var job = _jobQueue.GetById(idToken);
            if (job == null || !job.Active)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            if (!CanBeAdvancedInQueue(job))
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }
            if (!IsQueueReady)
            {
                return eErrorCode.JobOperationFailure;
            }

            var firstJob = _jobQueue.GetByOrder(FIRST_JOB_ORDER);
            if (firstJob != null && firstJob != job)
            {
                firstJob.Order = job.Order;
                Flush(firstJob);
            }
            job.Order = FIRST_JOB_ORDER;

            MarkQueueBusy();
            Flush(eTrayState.Queued, ref job);
            return eErrorCode.Success;
        }

        /// <summary>
        /// No client edits a queued job through the spooler, so the operation is not offered.
        /// </summary>
        private eErrorCode Edit(string idToken)
        {
            return eErrorCode.JobFuncNotImplemented;
        }

        /// <summary>
        /// Swaps the job with the one just before it. Both must be waiting to print, so the job on
        /// the printer keeps its slot. The first job stays where it is.
        /// </summary>
        private eErrorCode MoveUp(string jobId)
        {
            var requestedJob = _jobQueue.GetById(jobId);
            if (requestedJob == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            return SwapWith(requestedJob, _jobQueue.GetByOrder(requestedJob.Order - 1));
        }

        /// <summary>
        /// Swaps the job with the one just after it, under the same rules as MoveUp.
        /// </summary>
        private eErrorCode MoveDown(string jobId)
        {
            var requestedJob = _jobQueue.GetById(jobId);
            if (requestedJob == null)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }
            return SwapWith(requestedJob, _jobQueue.GetByOrder(requestedJob.Order + 1));
        }

        private eErrorCode SwapWith(JobDescriptor requestedJob, JobDescriptor neighbourJob)
        {
            if (!CanBeAdvancedInQueue(requestedJob) || requestedJob.Order == JobOrder.OUT_OF_ORDER)
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }
            if (neighbourJob == null)
            {
                return eErrorCode.Success;
            }
            if (!CanBeAdvancedInQueue(neighbourJob))
            {
                return eErrorCode.OnlyWhenStatusIsNotStartedErrorMessage;
            }

            var tmp = neighbourJob.Order;
            neighbourJob.Order = requestedJob.Order;
            requestedJob.Order = tmp;

            Flush(neighbourJob);
            Flush(requestedJob);

            return eErrorCode.Success;
        }

        /// <summary>
        /// Takes the job out of the queue: it leaves the print order and is no longer active, and
        /// the jobs after it move up. Deleting the job on the printer frees the queue and returns
        /// CurrentJobIsDeleted, so the caller stops the print.
        /// </summary>
        private eErrorCode Delete(string idToken)
        {
            var job = _jobQueue.GetById(idToken);
            if (job == null || !job.Active)
            {
                return eErrorCode.SpecifiedJobIdNotFoundErrorMessage;
            }

            var isCurrentJob = !IsQueueReady && _jobQueue.GetByOrder(FIRST_JOB_ORDER) == job;

            job.Active = false;
            job.Order = JobOrder.OUT_OF_ORDER;
            _jobQueue.Defragment();
            Flush();

            if (isCurrentJob)
            {
                IsQueueReady = true;
                return eErrorCode.CurrentJobIsDeleted;
            }
            return eErrorCode.Success;
        }
    }
}
