/*
 * Serves as an ILogParserService whose ParseLog fetches material data for the status through
 * ParserUtils, ignores the result, and returns true.
 */
using Newtonsoft.Json;
using FDMStatusTypes;

namespace PrinterDriverFDM.PrinterLogParser
{
    public class MaterialRepresentationParser : ILogParserService
    {
        public bool ParseLog(string texFileDir, TexStatus status)
        {
            var material = ParserUtils.FetchMaterialsData(status);
            return true;
        }
    }
}
