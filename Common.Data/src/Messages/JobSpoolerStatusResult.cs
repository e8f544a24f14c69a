using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job spooler status result message object
    /// </summary>
    [MessageContract]
    public class JobSpoolerStatusResult
    {
        /// <summary>
        /// Gets or sets the printer's build queue job spooler status
        /// </summary>
        [MessageBodyMember(Name = "status")]
        public JobStatusExtern Status { get; set; }
    }
}
