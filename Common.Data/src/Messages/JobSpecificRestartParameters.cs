using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job restart specific parameters
    /// </summary>
    [MessageContract]
    public class JobSpecificRestartParameters : JobSpecificBaseParameters
    {
        /// <summary>
        /// Host name
        /// </summary>
        [MessageBodyMember(Name = "hostName")]
        public string HostName { get; set; }
    }
}
