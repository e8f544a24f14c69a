using Common.Data.Helpers.Database.JobMgmt;
using System.Collections.Generic;

namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// Storage of job descriptors, looked up by id, print order, file token or pending, queued and
    /// dirty state.
    /// </summary>
    public interface IJobQueue
    {
        void Add(JobDescriptor job);

        JobDescriptor GetById(string jobId);

        IEnumerable<JobDescriptor> GetAllActive();

        /// <summary>
        /// Looks up a job by its position in the print order.
        /// </summary>
        JobDescriptor GetByOrder(int order);

        JobDescriptor GetFirstPending();

        JobDescriptor GetLastPending();

        /// <summary>
        /// Several jobs can share one file token, so this returns every match.
        /// </summary>
        IEnumerable<JobDescriptor> GetAllByFileToken(string fileToken);

        IEnumerable<JobDescriptor> GetAllDirty();

        /// <param name="excludeOutOfOrder">
        /// Job is considered out of order if its print order has value <see cref="Constants.JobOrder.OUT_OF_ORDER"/>.
        /// </param>
        JobDescriptor GetFirstQueued(bool excludeOutOfOrder = false);

        JobDescriptor GetLastQueued();

        /// <summary>
        /// Rebuilds the print order.
        /// </summary>
        void Defragment();

        void DeactivateAllJobs();
    }
}
