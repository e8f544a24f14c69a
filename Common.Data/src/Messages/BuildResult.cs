using Common.Data.Enums;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Build result message object
    /// </summary>
    [MessageContract]
    public class BuildResult : BasicOperationResult
    {
        /// <summary>
        /// Error code
        /// </summary>
        [MessageBodyMember(Order = 0, Name = "errNo")]
        public eErrorCode ErrNo { get; set; }
    }
}
