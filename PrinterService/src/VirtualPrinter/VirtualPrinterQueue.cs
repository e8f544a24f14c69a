/*
 * Keeps print jobs in a plain list in the order they were added. GetJobs returns that list itself,
 * so callers see later changes and must not change the queue while enumerating it.
 */
using System;
using System.Collections.Generic;

namespace PrinterService.VirtualPrinter
{
	internal class VirtualPrinterQueue : IPrinterQueue
	{
		private readonly List<PrintJob> _myJobs = new List<PrintJob>();

		public void AddJob(PrintJob job)
		{
			_myJobs.Add(job);
		}

		public IEnumerable<PrintJob> GetJobs()
		{
			return _myJobs;
		}

		public IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount)
		{
			if (maxJobCount < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			// Always returns an empty list for any count of zero or more.
			return new List<PrintJob>();
		}

		public void SwapJobs(int position1, int position2)
		{
			// Both positions must be valid indexes, or the list indexer throws
			// ArgumentOutOfRangeException.
			var temp = _myJobs[position1];
			_myJobs[position1] = _myJobs[position2];
			_myJobs[position2] = temp;
		}

		public void DeleteQueuedJob(string jobId)
		{
			var removeIdx = -1;
			// The scan does not stop at the first match, so with ids [a, b, a], deleting a removes
			// index 2, the last one. If nothing matches, the list is left as it is.
			for (var i = 0; i < _myJobs.Count; i++)
			{
				var job = _myJobs[i];
				if (jobId == job.JobId)
				{
					removeIdx = i;
				}
			}

			if (removeIdx != -1)
			{
				_myJobs.RemoveAt(removeIdx);
			}
		}
	}
}
