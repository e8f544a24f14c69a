using Common.Data.Helpers.General;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Result out paramters for printer History.
    ///     1.  String Array of MetaLog records.
    ///     2.  Long physical Offset of last read Record.
    /// </summary>
    [MessageContract]
    public class ReadPrinterHistoryResult
    {
        /// <summary>
        /// String Array of MetaLog records.
        /// </summary>
        [MessageBodyMember(Name = "PrinterHistoryParameters")]
        public PrinterHistoryParameters printerHistoryParameters { get; set; }

        /// <summary>
        /// Long physical Offset of last read Record.
        /// </summary>
        [MessageBodyMember(Name = "WaterMark")]
        public string waterMark { get; set; }
    }
}
