using Common.Data.Enums;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Basic opeartion result object
    /// </summary>
    [MessageContract]
    public class BasicOperationResult
    {
        /// <summary>
        /// success code
        /// </summary>
        [MessageBodyMember(Order = 0, Name = "isSuccess")]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Job id
        /// </summary>
        [MessageBodyMember(Order = 1, Name = "jobId")]
        public string JobId { get; set; }

        /// <summary>
        /// Error messege
        /// </summary>
        [MessageBodyMember(Order = 2, Name = "errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
