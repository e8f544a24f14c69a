using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Jobs delete all parameters
    /// </summary>
    [MessageContract]
    public class JobsDeleteAllParameters : ClientData
    {
        /// <summary>
        /// Gets/sets a value indicating whether to delete only unqueued jobs.
        /// </summary>
        [MessageBodyMember(Name = "onlyUnqueuedJobs")]
        public bool OnlyUnqueuedJobs { get; set; }
    }
}
