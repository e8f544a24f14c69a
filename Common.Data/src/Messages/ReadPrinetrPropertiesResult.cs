using Common.Data.Helpers.General;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Result and Error Message
    ///     Results of reading printer properties.
    /// </summary>
    [MessageContract]
    public class ReadPrinetrPropertiesResult
    {
        /// <summary>
        /// Result of reading printer properties.
        /// </summary>
        [MessageBodyMember(Name = "Result", Order = 1)]
        public bool Result { get; set; }

        /// <summary>
        /// Error Messages.
        /// </summary>
        [MessageBodyMember(Name = "ErrorMsg", Order = 2)]
        public string ErrorMsg { get; set; }

        /// <summary>
        /// The printer properties read.
        /// </summary>
        [MessageBodyMember(Name = "PrinetrPropertiesClass", Order = 3)]
        public PrinetrPropertiesClass PrinetrPropertiesClass { get; set; }
    }
}
