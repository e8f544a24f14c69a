/*
 * A sanitized job log together with the watermark of its last written line.
 */
using PrinterDriverFDM.PrinterLogParser;
using PrinterService;

namespace PrinterDriverFDM.LogSanitizer
{
    public class SanitizedJobLogFile : SanitizedPrinterFile
    {
        public WaterMark WaterMark { get; set; }
    }
}
