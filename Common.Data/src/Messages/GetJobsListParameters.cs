using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Get jobs list parameters object
    /// </summary>
    [MessageContract]
    public class GetJobsListParameters : JobSpoolerParameters
    {
        /// <summary>
        /// Gets/sets a value indicating how many jobs to fetch.
        /// If the value is set to 0, no jobs will be fetched.
        /// If the value is set to negative, all the archive jobs will be fetched.
        /// If the value is positive, it will fetch the specified number of jobs.
        /// <para />
        /// The method receives the number of jobs to fetch and calls GetInternalJobsList(N) method.
        /// <para />
        /// @note add:odyssey
        /// @note add:olympus
        /// @note add:hermes
        /// </summary>
        [MessageBodyMember(Order = 2, Name = "numberOfArchivedJobs")]
        public int? numberOfArchivedJobs = null;

        /// <summary>
        /// Gets/sets a value indicating whether to fetch job snapshots.
        /// If set to <c>false</c>, snapshots will not be fetched.
        /// If set to <c>true</c>, snapshots will be fetched.
        /// </summary>
        [MessageBodyMember(Order = 3, Name = "fetchSnapshots")]
        public bool fetchSnapshots = false;
    }
}
