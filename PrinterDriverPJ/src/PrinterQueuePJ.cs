/*
 * Builds a snapshot of a printer's jobs from a job-manager job list and splits it three ways: the
 * job with queue order 1 becomes the current job, other non-archived jobs form the pending queue,
 * and archived jobs are sorted by end time. Each raw job is converted with JobConverter, and only
 * jobs with queue order 1 receive the material-remaining calculator. One constructor takes an
 * already fetched list with resin and license data, while the other fetches the list itself
 * through IJobManagerClient. The lists are filled only in the constructors.
 */
using System;
using System.Collections.Generic;
using PrinterService;
using PrinterService.Facade;

namespace PrinterDriverPJ
{
    public class PrinterQueuePJ : IPrinterQueue
    {
        /// <summary>
        /// Pending jobs keep the order of the raw list and exclude the current job.
        /// </summary>
        private readonly List<PrintJob> _queue;
        private readonly List<PrintJob> _archivedQueue;
        /// <summary>
        /// This stays null when no non-archived job has queue order 1; if several do, the last one
        /// wins.
        /// </summary>
        private readonly PrintJob _currentJob;

        public PrinterQueuePJ(IClock clock, List<PrinterServiceProxy.SvcPrinter.JobDescriptorExtern> rawJobList, List<PrinterServiceProxy.SvcPrinter.ResinTank> printerResinStatus, PrinterServiceProxy.SvcPrinter.LicenseInfoClass inLicenseInfo, IMaterialRemainingCalculator materialRemainingCalculator = null, PrinterService.PrinterStatus status = null)
        {
            _queue = new List<PrintJob>();
            _archivedQueue = new List<PrintJob>();

            foreach (var rawJob in rawJobList)
            {
                // An archived job with queue order 1 still gets the calculator but goes to the
                // archive list.
                var job = JobConverter.Convert(clock, rawJob, printerResinStatus, inLicenseInfo, IsCurrentJob(rawJob) ? materialRemainingCalculator : null, status);
                if (job.IsArchived)
                {
                    _archivedQueue.Add(job);
                }
                else
                {
                    if (IsCurrentJob(rawJob))
                    {
                        _currentJob = job;
                    }
                    else
                    {
                        _queue.Add(job);
                    }
                }
            }

            // The list is sorted ascending by EndTime, oldest first, which lets GetArchivedJobs
            // take the newest from the end.
            _archivedQueue.Sort((x, y) => x.EndTime.CompareTo(y.EndTime));
        }

        public PrinterQueuePJ(IClock clock, IJobManagerClient jobManagerClient, int maxArchivedJobsToRetrieve, IMaterialRemainingCalculator materialRemainingCalculator,
            PrinterService.PrinterStatus status)
        {
            var rawJobList = jobManagerClient.GetJobList(maxArchivedJobsToRetrieve);
            _queue = new List<PrintJob>();
            _archivedQueue = new List<PrintJob>();

            foreach (var rawJob in rawJobList)
            {
                // This overload passes the client in place of resin data, and a null license, to
                // JobConverter.
                var job = JobConverter.Convert(clock, rawJob, jobManagerClient, (PrinterServiceProxy.SvcPrinter.LicenseInfoClass)null, IsCurrentJob(rawJob) ? materialRemainingCalculator : null, status);
                if (job.IsArchived)
                {
                    _archivedQueue.Add(job);
                }
                else
                {
                    if (IsCurrentJob(rawJob))
                    {
                        _currentJob = job;
                    }
                    else
                    {
                        _queue.Add(job);
                    }
                }
            }
            _archivedQueue.Sort((x, y) => x.EndTime.CompareTo(y.EndTime));
        }

        private bool IsCurrentJob(PrinterServiceProxy.SvcPrinter.JobDescriptorExtern rawJob)
        {
            return rawJob.QueueOrder == 1;
        }

        public IEnumerable<PrintJob> GetJobs()
        {
            return GetAllJobs();
        }

        /// <summary>
        /// Returns the internal pending list itself, which excludes the current and archived jobs.
        /// </summary>
        public IEnumerable<PrintJob> GetAllJobs()
        {
            return _queue;
        }

        public IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount)
        {
            if (maxJobCount < 0) throw new ArgumentOutOfRangeException();

            // Worked example: with 10 archived jobs and maxJobCount 3, index is 7 and the three
            // newest are returned. With maxJobCount 10 or more, index is 0 or below and the whole
            // list is returned, while maxJobCount 0 on a non-empty list yields an empty range.
            var index = _archivedQueue.Count - maxJobCount;
            if (index > 0)
            {
                var range = _archivedQueue.GetRange(index, maxJobCount);
                return range;
            }

            return _archivedQueue;
        }

        public PrintJob GetCurrentJob()
        {
            return _currentJob;
        }
    }
}
