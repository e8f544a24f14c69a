using Common.Data.Enums;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job operations result message object
    /// </summary>
    [MessageContract]
    public class JobOperationResult
    {
        /// <summary>
        /// result
        /// </summary>
        [MessageBodyMember(Name = "result")]
        public eErrorCode Result { get; set; }
    }
}
