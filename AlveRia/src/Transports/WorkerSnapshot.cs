/*
 * Pairs a worker Guid with its status so it can be passed on as event data; ToString prints the
 * Guid and process id.
 */
namespace AlveRia.Transports
{
    using System;

    public class WorkerSnapshot : EventArgs
    {
        public Guid Id { get; set; }
        public WorkerStatus Status { get; set; }

        public WorkerSnapshot(Guid workerId, WorkerStatus status)
        {
            Id = workerId;
            Status = status;
        }

        public override string ToString()
        {
            return string.Format("Worker with Guid = {0}, Process# = {1}", Id, Status.processId);
        }
    }
}
