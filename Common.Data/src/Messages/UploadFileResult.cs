using Common.Data.Enums;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// The result contract for upload file client tool
    /// </summary>
    [MessageContract]
    public class UploadFileResult
    {
        /// <summary>
        /// File upload Token returned by the server after it gets the file
        /// </summary>
        [MessageBodyMember(Name = "fileToken")]
        public string FileToken { get; set; }

        /// <summary>
        /// Operation success status
        /// If exception was thrown or upload process wasn't successful
        /// this flag will be set to false and ErrorCode will be filled with error code
        /// </summary>
        [MessageBodyMember(Name = "operationSucceeded")]
        public bool OperationSucceeded { get; set; }

        /// <summary>
        /// Error code is relevant only if OperationSucceeded = false
        /// </summary>
        [MessageBodyMember(Name = "errorCode")]
        public eUploadFileError ErrorCode { get; set; }
    }
}
