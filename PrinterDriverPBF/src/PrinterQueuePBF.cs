/*
 * Printer queue whose active and archived job lists are created empty and never filled in this
 * class, so both getters return empty sequences.
 */
using System.Collections.Generic;
using PrinterService;

namespace PrinterDriverPBF
{
    internal class PrinterQueuePBF : IPrinterQueue
    {
        readonly List<PrintJob>  _queue;
        readonly List<PrintJob>  _archivedQueue;

        public PrinterQueuePBF()
        {
            _queue = new List<PrintJob>();
            _archivedQueue = new List<PrintJob>();
        }

        public IEnumerable<PrintJob> GetJobs()
        {
            return _queue;
        }

        public IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount)
        {
            return _archivedQueue;
        }
    }
}
