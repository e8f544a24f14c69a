/*
 * Caches a printer's current queue and its job history, fetched through the API client, and
 * replaces each list whole on refresh. Reads return the last fetched lists, which are empty until
 * the first refresh.
 */
using PrinterDriverSLA.API;
using PrinterService;
using NLog;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrinterDriverSLA
{
    public class SLAPrinterQueue : IPrinterQueue
    {
        private List<PrintJob> _queue;
        private List<PrintJob> _archivedQueue;

        public IAPIClient PrinterAPI { get; }

        public SLAPrinterQueue(IAPIClient printerAPI)
        {
            PrinterAPI = printerAPI ?? throw new ArgumentNullException(nameof(printerAPI));

            _queue = new List<PrintJob>();
            _archivedQueue = new List<PrintJob>();
        }

        /// <summary>
        /// A negative count throws. Otherwise up to maxJobCount archived jobs are returned in the
        /// order the API gave them, so 0 returns none.
        /// </summary>
        public IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount)
        {
            if (maxJobCount < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return _archivedQueue.Take(maxJobCount);
        }

        public IEnumerable<PrintJob> GetJobs()
        {
            return _queue;
        }

        public async Task RefreshJobs()
        {
            _queue = await GetQueue();
        }

        private Task<List<PrintJob>> GetQueue()
        {
            // The API call runs synchronously on the caller's thread; Task.FromResult only wraps
            // its result.
            return Task.FromResult(PrinterAPI.GetQueue());
        }

        public async Task Refreshistory()
        {
            _archivedQueue = await GetHistory();
        }

        private Task<List<PrintJob>> GetHistory()
        {
            // Fetches are capped at MaxJobsCount, so GetArchivedJobs never returns more than 100
            // jobs.
            return Task.FromResult(PrinterAPI.GetHistory(SLADriverSettings.MaxJobsCount));
        }
    }
}
