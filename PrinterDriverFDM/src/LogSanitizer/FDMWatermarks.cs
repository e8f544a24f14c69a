/*
 * Holds one progress marker per printer log kind. FdmSanitizedLogs writes all four to a single
 * JSON string.
 */
namespace PrinterDriverFDM.LogSanitizer
{
    public class FDMWatermarks
    {
        public string JobLogWatermark { get; set; }

        public string SystemLogWatermark { get; set; }

        public string MessagesWatermark { get; set; }

        public string FoxrunWatermark { get; set; }
    }
}
