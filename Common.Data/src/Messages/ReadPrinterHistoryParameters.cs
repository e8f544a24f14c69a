using System.ServiceModel;


namespace Common.Data.Messages
{
    /// <summary>
    /// Read printer history parameters object
    /// </summary>
    [MessageContract]
    public class ReadPrinterHistoryParameters : ClientData
    {
        /// <summary>
        /// Gets/sets the watermark to read from.
        /// </summary>
        /// <value>A string with the watermark.</value>
        [MessageBodyMember(Name = "WaterMark")]
        public string waterMark { get; set; }

        /// <summary>
        /// Gets/sets the maximal number of records to read.
        /// </summary>
        [MessageBodyMember(Name = "limit")]
        public int limit { get; set; }


    }
}
