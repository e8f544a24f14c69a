/*
 * Parses job history from a job log file; type defaults to PrinterTypes.All.
 */
using FDMStatusTypes;

namespace PrinterDriverFDM.Facade
{
    public interface ILogParser
    {
        object ParseJobHistoryFromJobLogFile(string jobLogFile, int maxJobCount, string watermark, PrinterTypes type = PrinterTypes.All);
    }
}
