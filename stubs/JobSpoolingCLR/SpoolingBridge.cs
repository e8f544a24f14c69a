// Stand-in for the native JobSpoolingCLR bridge, which keeps the job manager's job table in the printer database.
using System.Collections.Generic;
using System.Linq;
using Common.Data.Helpers.Database.JobMgmt;

namespace JobSpoolingCLR
{
    /// <summary>
    /// Slicer types as the slicer engine numbers them.
    /// </summary>
    public enum SlicerType : uint
    {
        KatanaSlicer = 2
    }

    public interface ISpoolingBridge
    {
        int AppendJob(JobDescriptor job);

        void UpdateJobList(IEnumerable<JobDescriptor> jobs);

        IEnumerable<JobDescriptor> GetActiveJobList();

        IEnumerable<JobDescriptor> GetArchivedJobList();

        IEnumerable<KeyValuePair<string, float>> GetMaterialConsumptions(int jobDbId);
    }

    /// <summary>
    /// The job table lives for the life of the process: rows are keyed by the database id that
    /// AppendJob hands out, and an update replaces the row with the same id.
    /// </summary>
    public class SpoolingBridge : ISpoolingBridge
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<int, JobDescriptor> _jobTable = new Dictionary<int, JobDescriptor>();
        private static int _lastJobDbId;

        public int AppendJob(JobDescriptor job)
        {
            lock (_lock)
            {
                var jobDbId = ++_lastJobDbId;
                _jobTable[jobDbId] = job;
                return jobDbId;
            }
        }

        public void UpdateJobList(IEnumerable<JobDescriptor> jobs)
        {
            lock (_lock)
            {
                foreach (var job in jobs)
                {
                    _jobTable[job.JobDbId] = job;
                }
            }
        }

        /// <summary>
        /// Jobs still active in the queue, printed ones included.
        /// </summary>
        public IEnumerable<JobDescriptor> GetActiveJobList()
        {
            lock (_lock)
            {
                return _jobTable.Values.Where(job => job.Active).ToList();
            }
        }

        /// <summary>
        /// Jobs out of the print order: printed, stopped for good or deleted, oldest first.
        /// </summary>
        public IEnumerable<JobDescriptor> GetArchivedJobList()
        {
            lock (_lock)
            {
                return _jobTable.OrderBy(row => row.Key).Select(row => row.Value).Where(job => job.Order == -1).ToList();
            }
        }

        public IEnumerable<KeyValuePair<string, float>> GetMaterialConsumptions(int jobDbId)
        {
            lock (_lock)
            {
                return _jobTable.TryGetValue(jobDbId, out var job)
                    ? job.MaterialConsumptions.ToList()
                    : new List<KeyValuePair<string, float>>();
            }
        }
    }
}
