/*
 * Queue operations for an FDM printer: reordering, deleting one job, clearing the queue and
 * deleting a user's job history. Each operation calls UpdateCache(true) first, so checks run
 * against fresh printer state. Reorder and delete send their request through _printerDriverFdm
 * inside ExecuteOperation, passing the job owner, job id and _psi.ModCount. They refresh again
 * afterwards, so the returned _currentQueue shows the result. ClearQueue is built on
 * DeleteQueuedJob, and DeleteJobHistory goes through the Run helper's pre-check and refresh steps.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using Metrics;
using NLog;
using Polly;
using PrinterDriverFDM.Facade;
using PrinterService;
using PrinterService.Exceptions;

namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// Throws InvalidQueueReorderException for negative positions or for positions at or past
        /// the queue length in _psi. With 3 queued jobs, 0 to 2 pass and 3 throws. Both branches
        /// run the same check. Each one assigns _psi to a local of the matching status type before
        /// reading Queue.
        /// </summary>
        private void ValidatePositions(int oldPos, int newPos)
        {
            if (oldPos < 0 || newPos < 0)
            {
                throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation - queue positions must be 0-indexed.");
            }

            if (_psi.GetType() == typeof(MultiExtruderPrinterStatusItem))
            {
                MultiExtruderPrinterStatusItem psi = _psi;

                if (oldPos >= psi.Queue.Count() || newPos >= psi.Queue.Count())
                {
                    throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation - position exceeds queue size.");
                }
            }
            else
            {
                PrinterStatusItem psi = _psi;

                if (oldPos >= psi.Queue.Count() || newPos >= psi.Queue.Count())
                {
                    throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation - position exceeds queue size.");
                }
            }
        }

        /// <summary>
        /// The positions, printer state and job id must all check out before the request is sent.
        /// The old position is only used to find the job and confirm it is the one named by jobId.
        /// The printer identifies the job by owner and id, plus the 1-based new position.
        /// </summary>
        public Task<IPrinterQueue> ReorderPrinterQueue(string jobId, int oldPosition, int newPosition, CancellationToken cancellationToken)
        {
            UpdateCache(true);

            ValidatePositions(oldPosition, newPosition);
            ValidatePrinterStateForMove();

            // This lookup stays in range because ValidatePositions already checked oldPosition
            // against the refreshed status.
            PrintJob jobInOldPosition = _currentQueue.GetJobs().ElementAt(oldPosition);

            // validate job matches jobId at old position
            if (jobInOldPosition.JobId.Equals(jobId))
            {
                // since our queue positions are 0-indexed but FDM printers are 1-indexed, 
                // we'll add one to the positions here to adapt to the way FDM expects the queue
                var fdmQueuePosition = newPosition + 1;

                ExecuteOperation(() => _printerDriverFdm.ReorderQueue(this, jobInOldPosition.Owner, jobInOldPosition.JobId, fdmQueuePosition, _psi.ModCount), 
                    ex => Logger.Error(ex, "request to reorder queue failed"));

                // Refreshes the cache after the request so the returned queue shows the new order.
                UpdateCache(true);
            }
            else
            {
                throw new InvalidQueueReorderException("Invalid ReorderQueue() Operation");
            }

            return Task.FromResult(_currentQueue);
        }
        /// <summary>
        /// Finds the first job whose id matches with a linear scan and throws
        /// InvalidOperationException if none does. The work runs synchronously, and the Task is
        /// already complete when returned.
        /// </summary>
        public Task<IPrinterQueue> DeleteQueuedJob(string jobId)
        {
            Logger.Debug($"Deleting queued job with id {jobId}");
            UpdateCache(true);

            PrintJob jobToDelete = null;

            foreach (var job in _currentQueue.GetJobs())
            {
                if (jobId == job.JobId)
                {
                    Logger.Debug($"Found job {jobId}");
                    jobToDelete = job;
                    break;
                }
            }

            if (jobToDelete == null)
            {
                throw new InvalidOperationException($"Invalid jobId {jobId} not found in the queue");
            }

            ExecuteOperation(() => _printerDriverFdm.DeleteFromQueue(this, jobToDelete.Owner, jobToDelete.JobId, _psi.ModCount), 
                ex => Logger.Error(ex, "request to delete from queue failed"));

            UpdateCache(true);

            Logger.Debug("Job deleted");

            return Task.FromResult(_currentQueue);
        }

        /// <summary>
        /// Deletes the head job again and again until the queue is empty. Each DeleteQueuedJob call
        /// refreshes _currentQueue, so the loop test sees the queue after every deletion.
        /// </summary>
        public async Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken)
        {
            Logger.Debug("Clearing queue");
            UpdateCache(true);

            while (_currentQueue.GetJobs().Any())
            {
                var job = _currentQueue.GetJobs().First();
                await DeleteQueuedJob(job.JobId);
            }

            return _currentQueue;
        }

        /// <summary>
        /// If preCheck rejects the refreshed status, returns false with the current status and
        /// never runs the action. Otherwise it runs the action on the thread pool and waits the
        /// optional delay so the printer can update. It then refreshes and reports afterCheck's
        /// verdict, or true when there is no afterCheck.
        /// </summary>
        private async Task<Tuple<bool,PrinterStatus>> Run(Action action, Func<dynamic, bool> preCheck = null, Func<dynamic, bool> afterCheck = null, TimeSpan? delay = null)
        {
            UpdateCache(true);

            if (preCheck != null && !preCheck(_psi))
            {
                return await Task.FromResult(new Tuple<bool, PrinterStatus>(false, Status()));
            }

            await Task.Run(action);

            if (delay != null)
            {
                await Task.Delay((TimeSpan)delay);
            }

            UpdateCache(true);

            return await Task.FromResult(new Tuple<bool, PrinterStatus>(
                afterCheck == null ? true : afterCheck(_psi), Status()));
        }

        /// <summary>
        /// Runs only when the printer is idle. With no afterCheck, the result is true whenever the
        /// action was allowed to run.
        /// </summary>
        public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken)
        {
            Action action = () => { _printerDriverFdm.DeleteJobHistory(this, userName); };
            Func<dynamic, bool> precheck = psi => psi.IsIdle();

            return Run(action, precheck);
        }
    }
}
