using Common.Data.Enums;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Clear queue result message object.
    /// </summary>
    [MessageContract]
    public class ClearQueueResult
    {
        /// <summary>
        /// Clear queue resultcode
        /// </summary>
        [MessageBodyMember(Name = "result")]
        public eErrorCode Result { get; set; }
    }
}
