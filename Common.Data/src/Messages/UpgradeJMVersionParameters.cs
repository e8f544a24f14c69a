using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Upgrade JM version parameters
    /// </summary>
    [MessageContract]
    public class UpgradeJMVersionParameters
    {
        /// <summary>
        /// Gets/sets job manager token.
        /// </summary>
        /// <value>A string of job manager token.
        /// </value>
        [MessageBodyMember(Order = 1, Name = "jmToken")]
        public string JmToken { get; set; }
    }
}
