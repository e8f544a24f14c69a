/*
 * Parses a printer config file into sanitized files using the given FDM watermarks.
 */
using System.Collections.Generic;
using PrinterService;
using PrinterDriverFDM.LogSanitizer;

namespace PrinterDriverFDM.PrinterConfig
{
    public interface IFdmPrinterConfigParser
    {
        IEnumerable<SanitizedPrinterFile> Parse(string configFile, FDMWatermarks watermarks);
    }
}
