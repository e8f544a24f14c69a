/*
 * Declares two sanitizing operations, one for log files filtered from a Unix timestamp and one for
 * config files, each returning a SanitizedPrinterFile.
 */
using PrinterService;

namespace PrinterDriverPJ.PrinterFileSanitizer
{
    public interface IPrinterFilesSanitizer
    {
        SanitizedPrinterFile SanitizeLogFile(string printerLogFileName, ulong unixTimestamp, string resultFile, string printerModel = null);

        SanitizedPrinterFile SanitizeConfigFile(string printerConfigFileName, string resultFile);
    }
}
