/*
 * Wraps a list of sanitized files and derives the next watermark from the latest RangeEnd among
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using PrinterService;

namespace PrinterDriverPJ.PrinterFileSanitizer
{
    public class PjPrinterFileCollection : ISanitizedLogs
    {
        private readonly List<SanitizedPrinterFile> _printerFiles;

        public PjPrinterFileCollection(List<SanitizedPrinterFile> printerFiles)
        {
            _printerFiles = printerFiles;
        }

        public List<SanitizedPrinterFile> GetLogs()
        {
            return _printerFiles;
        }

        public string GetWatermark(string prevWatermark)
        {
            // The list must hold at least one file, because Max throws on an empty sequence.
            ulong maxWatermark = _printerFiles.Max(x => x.RangeEnd);
            string retVal = maxWatermark.ToString();
            // Worked example: RangeEnds of 0 and 0 with a previous watermark of "1700" return
            // "1700", while RangeEnds of 0 and 1650 return "1650".
            if (retVal == "0" && prevWatermark != "")
                return prevWatermark; //No new logs ,so return the previous watermark.
            return retVal; // New sanitized logs were created
        }
    }
}
