using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job delete parameters
    /// </summary>
    [MessageContract]
    public class JobDeleteParameters : ClientData
    {
        /// <summary>
        /// Job id
        /// </summary>
        [MessageBodyMember(Order = 2, Name = "jobId")]
        public string JobId { get; set; }
    }
}
