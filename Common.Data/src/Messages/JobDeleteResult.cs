using Common.Data.Enums;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job delete result message object
    /// </summary>
    [MessageContract]
    public class JobDeleteResult
    {
        /// <summary>
        /// Result
        /// </summary>
        [MessageBodyMember(Name = "result")]
        public eErrorCode Result { get; set; }
    }
}
