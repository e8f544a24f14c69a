/*
 * Keeps job descriptors in an in-memory list and answers lookups by id, file token, order number,
 * activity, dirtiness and queued status. Each job carries an Order number, and jobs whose Order
 * equals JobOrder.OUT_OF_ORDER are skipped by the pending lookups and by renumbering.
 * DeactivateAllJobs moves every job out of order, while Defragment closes gaps in the remaining
 * order numbers.
 */
using JobManager.Logic.Constants;
using JobManager.Logic.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Data.Enums;
using Common.Data.Helpers.Database.JobMgmt;

namespace JobManager.SlicerWrapper.JobManagement
{
    public class JobQueue : IJobQueue
    {
        /// <summary>
        /// Kept in insertion order; order-based lookups sort by Order instead of relying on list
        /// position.
        /// </summary>
        private readonly List<JobDescriptor> _jobs;

        internal int Count
        {
            get { return _jobs.Count; }
        }

        internal JobDescriptor GetJobAtIndex(int index)
        {
            return this._jobs[index];
        }
        internal IReadOnlyList<JobDescriptor> GetAllJobs()
        {
            // Hands out the live list itself, so later Add calls show through the returned view.
            return this._jobs;
        }

        public JobQueue() {
            this._jobs = new List<JobDescriptor>();
        }

        public void Add(JobDescriptor job) {
            if (job == null) {
                throw new ArgumentNullException("job");
            }
            _jobs.Add(job);
        }

        public JobDescriptor GetById(string jobId) {
            // First match in insertion order, or null when no job has that id; any later
            // duplicates stay hidden.
            return _jobs.FirstOrDefault(x => x.JobId == jobId);
        }

        public IEnumerable<JobDescriptor> GetAllActive() {
            return _jobs.Where(x => x.Active);
        }

        public JobDescriptor GetByOrder(int order) {
            return _jobs.FirstOrDefault(x => x.Order == order);
        }

        public JobDescriptor GetFirstPending() {
            // Lowest Order among ordered jobs, whatever their status.
            return _jobs.Where(NotOutOfOrder).OrderBy(x => x.Order).FirstOrDefault();
        }

        public JobDescriptor GetLastPending() {
            return _jobs.Where(NotOutOfOrder).OrderByDescending(x => x.Order).FirstOrDefault();
        }

        public IEnumerable<JobDescriptor> GetAllByFileToken(string fileToken) {
            return _jobs.Where(x => x.FileToken == fileToken);
        }

        public IEnumerable<JobDescriptor> GetAllDirty() {
            return _jobs.Where(x => x.Dirty);
        }

        public JobDescriptor GetFirstQueued(bool excludeOutOfOrder = false) {
            var query = _jobs as IEnumerable<JobDescriptor>;
            if (excludeOutOfOrder) {
                query = query.Where(NotOutOfOrder);
            }
            // The filter is applied before sorting; without it, out-of-order jobs are ranked by
            // the constant's own value.
            return query.OrderBy(x => x.Order).FirstOrDefault(x => x.Status == eTrayState.Queued);
        }

        public JobDescriptor GetLastQueued() {
            return _jobs.OrderByDescending(x => x.Order).FirstOrDefault(x => x.Status == eTrayState.Queued);
        }

        public void Defragment() {
            // Orders 2, 5, 9 become 1, 2, 3; equal orders keep list order and get distinct
            // numbers, and out-of-order jobs keep their value.
            var jobsWithOrder = _jobs.Where(NotOutOfOrder).OrderBy(x => x.Order).ToArray();
            int order = 1;

            foreach (JobDescriptor j in jobsWithOrder) {
                j.Order = order++;
            }
        }

        public void DeactivateAllJobs() {
            foreach (JobDescriptor j in _jobs) {
                j.Active = false;
                // Afterwards pending lookups return null and Defragment changes nothing until
                // orders are set again.
                j.Order = JobOrder.OUT_OF_ORDER;
            }
        }

        private bool NotOutOfOrder(JobDescriptor jobDesc) {
            return jobDesc.Order != JobOrder.OUT_OF_ORDER;
        }
    }
}
