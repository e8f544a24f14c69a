/*
 * Implements ILogParserService by fetching material data for the given status through
 * ParserUtils.FetchMaterialsData, discarding it, and returning true.
 */
using FDMStatusTypes;

namespace PrinterDriverFDM.PrinterLogParser
{
    public class MaterialRepresentationParser : ILogParserService
    {
        public bool ParseLog(string texFileDir, TexStatus status)
        {
            var material = PrinterDriverFDM.PrinterLogParser.ParserUtils.FetchMaterialsData(status);
            return true;
        }
    }
}
