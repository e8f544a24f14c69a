using System;
using System.Collections.Generic;
using PrinterService;

namespace PrinterDriverFDM
{
	/// <summary>
	/// This class is used to copy the job queue of a printer,
	/// so that the webservice can enumerate a list of jobs.
	/// </summary>
	class PrinterQueueFDM : IPrinterQueue
	{
        private readonly IEnumerable<PrintJob> _jobs;

        public PrinterQueueFDM(IEnumerable<PrintJob> jobs)
        {
            // Keeps the given sequence itself, so later changes to it show up in GetJobs.
            _jobs = jobs;
        }

        public PrinterQueueFDM()
        {
            _jobs = new List<PrintJob>();
        }

        #region IPrinterQueue

        public IEnumerable<PrintJob> GetJobs()
        {
            // the webservice enumerates the queue.
            // the queue may be changed while the webservice
            // is enumerating -> exceptions.
            // So we return a copy of the job queue.
            return new List<PrintJob>(_jobs);
        }

        public IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount)
        {
            // A negative count is rejected, even though the result is always empty.
            if (maxJobCount < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // we currently don't keep a journal of past/cancelled jobs,
            // so we return an empty queue.
            return new List<PrintJob>();
        }

        #endregion
    }
}
