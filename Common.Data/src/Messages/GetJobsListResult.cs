using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Jobs list results.
    /// </summary>
    [MessageContract]
    public class GetJobsListResult
    {
        /// <summary>
        /// Gets/sets the jobs queue list.
        /// </summary>
        [MessageBodyMember(Name = "jobs")]
        public List<JobDescriptorExtern> Result { get; set; }
    }
}
