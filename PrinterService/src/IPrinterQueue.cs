/*
 * Returns a printer's jobs and its archived jobs, limited by a count.
 */
using System.Collections.Generic;

namespace PrinterService
{
    public interface IPrinterQueue
    {
        IEnumerable<PrintJob> GetJobs();

        IEnumerable<PrintJob> GetArchivedJobs(int maxJobCount);
    }
}
