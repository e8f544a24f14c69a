using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using NotificationService;

namespace Common.Shared
{
    /// <summary>
    /// This class allows to launch an exclusive operation.
    /// Only one can exist at a time. Other requests are queued.
    /// </summary>
    /// <typeparam name="T">The type of the operation</typeparam>
    public class OperationTracker<T>
    {
        /// <summary>
        /// Synchronize request access.
        /// </summary>
        private Mutex cleanQueue;

        /// <summary>
        /// TaskHelper instance to interact with the task being executed.
        /// </summary>
        private TaskHelper exclusiveTaskComm;

        /// <summary>
        /// The ongoing export task. There cannot be two exports for this client at the same time.
        /// </summary>
        private Task<T> exclusiveTask;

        /// <summary>
        /// ID of the ongoing operation.
        /// </summary>
        private string exclusiveOpID;

        /// <summary>
        /// The dictionary containing the cancel handles of waiting operations sorted by the opration's ID.
        /// </summary>
        private ConcurrentDictionary<string, ManualResetEvent> waitingCancelHandles;

        /// <summary>
        /// The notification manager used in progress reports.
        /// Optional (null if not used).
        /// </summary>
        private NotificationManager notifier;

        /// <summary>
        /// A generic delegate representing an exclusive operation.
        /// </summary>
        /// <param name="th">A type allowing to interact with the task being executed.</param>
        /// <returns>The result type.</returns>
        public delegate T Operation(TaskHelper th);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nm">The notification manager used in progress reports. Optional (null if not used)</param>
        public OperationTracker(NotificationManager nm = null)
        {
            // Unnamed mutex, local to this tracker. Whoever holds it is running the exclusive
            // operation.
            this.cleanQueue = new Mutex();
            this.waitingCancelHandles = new ConcurrentDictionary<string, ManualResetEvent>();
            this.notifier = nm;
        }

        /// <summary>
        /// Launch an exclusive operation.
        /// If an operation is already running, the current operation is queued. When given control, it launches its operation.
        /// To cancel, use the <see cref="Cancel"/> function.
        /// </summary>
        /// <param name="op">The operation itself.</param>
        /// <param name="operationName">The operation's name.</param>
        /// <param name="operationID">The operation's ID.</param>
        /// <returns>The operation's result.</returns>
        /// <exception cref="TaskCanceledException">Operation was canceled.</exception>
        public T LaunchExclusive(Operation op, string operationName, string operationID)
        {
            ManualResetEvent currOpCancelHandle = new ManualResetEvent(false);
            // Registered before waiting so that Cancel can find and signal this request while it
            // is still queued.
            this.waitingCancelHandles[operationID] = currOpCancelHandle;

            // Waiting until it's our operation's turn.
            int signaled = WaitHandle.WaitAny(new WaitHandle[] { currOpCancelHandle, this.cleanQueue });

            // Was canceled instead of being launched.
            if (this.waitingCancelHandles.ContainsKey(operationID) == false)
            {
                // Cancel removes the handle before setting it. A missing key therefore means this
                // wake-up came from cancellation. The mutex may still have been acquired at the
                // same moment, in which case it is handed on before leaving.
                if (signaled == 1)
                {
                    this.cleanQueue.ReleaseMutex();
                }

                throw new TaskCanceledException();
            }

            // Launching current operation.
            this.exclusiveOpID = operationID;

            // Once running, the ID leaves the waiting set, so a later Cancel for it takes the
            // running-operation path.
            this.waitingCancelHandles.TryRemove(operationID, out currOpCancelHandle);

            this.exclusiveTaskComm = new TaskHelper(
                operationID, operationName,
                delegate(ProgressReportNotification progressReport)
                {
                    if (this.notifier != null)
                    {
                        this.notifier.ReportProgress(progressReport);
                    }
                },
                1);

            try
            {
                // RunSynchronously keeps the operation on this thread. Mutex ownership belongs to
                // a thread, so the ReleaseMutex in finally must run on the thread that acquired it
                // through WaitAny.
                this.exclusiveTask = new Task<T>(() => op(this.exclusiveTaskComm));
                this.exclusiveTask.RunSynchronously();

                // Read while the mutex is held: once released, the next queued operation replaces
                // exclusiveTask and exclusiveTaskComm. Result rethrows the operation's failure
                // wrapped in an AggregateException.
                return this.exclusiveTask.Result;
            }
            finally
            {
                // Released even when the operation throws, so queued requests still get their
                // turn.
                this.exclusiveTaskComm.Dispose();
                this.cleanQueue.ReleaseMutex();
            }
        }

        /// <summary>
        /// Cancel an operation. It can either be the one currently running or one that's waiting on the queue.
        /// To launch the operation exclusively (i.e. queing it and eventually run it), use the < see cref="LaunchExclusive"/> function.
        /// </summary>
        /// <param name="operationID">The operation ID to cancel.</param>
        /// <returns>Success or not. If the ID is unknown, will return false.</returns>
        public bool Cancel(string operationID)
        {
            if (operationID != this.exclusiveOpID)
            {
                // Unknown, either clear or unrelated to this tracker.
                if (this.waitingCancelHandles.ContainsKey(operationID) == false)
                {
                    return false;
                }

                // Current Op is awaiting its turn. Canceling it by removing it from the queue...
                // it will throw the taskCancel proper exception.
                ManualResetEvent currOpCancelHandle;
                this.waitingCancelHandles.TryRemove(operationID, out currOpCancelHandle);
                // Wakes the queued LaunchExclusive call, which then finds its ID gone and throws
                // TaskCanceledException.
                currOpCancelHandle.Set();
                return true;
            }

            // Current op might not be our operatoin, theoretically nothing would happen.
            this.exclusiveTaskComm.Cancel();

            // Wait until done.
            this.cleanQueue.WaitOne();
            // Acquiring and immediately releasing makes Cancel block until the running operation
            // has finished. If called on the thread that already holds the mutex, it re-enters and
            // returns at once.
            this.cleanQueue.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// Gets the notifier of the operation.
        /// </summary>
        /// <returns>The notifier instance.</returns>
        public NotificationManager GetNotifier()
        {
            return this.notifier;
        }
    }
}
