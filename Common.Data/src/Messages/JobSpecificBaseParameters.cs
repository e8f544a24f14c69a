using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Base parameters for all job specific requests.
    /// </summary>
    [MessageContract]
    public class JobSpecificBaseParameters : ClientData
    {
        /// <summary>
        /// Job token
        /// </summary>
        [MessageBodyMember(Name = "jobToken")]
        public string Token { get; set; }
    }
}
