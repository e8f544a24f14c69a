using System.Threading;
using NetMQ;

namespace AlveRia.Transports
{
    /// <summary>
    /// Status object for Worker
    /// </summary>
    public struct WorkerStatus
    {
        /// <summary>
        /// Worker processID
        /// </summary>
        public int processId;

        /// <summary>
        /// EagleClient serving current requests
        /// </summary>
        public byte[] lastClientId;

        /// <summary>
        /// Current request ID this worker is serving
        /// </summary>
        public byte[] lastRequestId;

        /// <summary>
        /// Signal to cancel timeout timers on the broker
        /// </summary>
        public CancellationTokenSource timeoutCanceller;

        /// <summary>
        /// Worker temporarily unresponsive
        /// </summary>
        public bool unresponsive;

        /// <summary>
        /// Worker is serving a client request
        /// </summary>
        public bool inRequest;

        /// <summary>
        /// Whether this worker is reserved
        /// </summary>
        public bool isReserved;

        /// <summary>
        /// Last client message forwarded to this worker
        /// </summary>
        public NetMQMessage lastClientMessage;

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkerStatus(int pid)
        {
            processId = pid;
            lastClientId = null;
            lastRequestId = null;
            timeoutCanceller = null;
            unresponsive = false;
            inRequest = false;
            isReserved = false;
            lastClientMessage = null;
        }

        /// <summary>
        /// Try cancelling timeouts on the broker.
        /// Only important for non-reserved workers, but serves as valid check-state for reserved workers
        /// </summary>
        public bool TryCancellingTimeouts()
        {
            // Returns true only when this call actually cancelled a pending token. In every case
            // the canceller is cleared.
            if (timeoutCanceller == null)
            {
                return false;
            }

            if (timeoutCanceller.IsCancellationRequested)
            {
                // An already-cancelled source is cleared without being cancelled again, so the
                // call reports false.
                timeoutCanceller = null;
                return false;
            }

            // WorkerStatus is a struct, so this clearing is visible only when the call is made on
            // the stored instance, not on a copy.
            timeoutCanceller.Cancel();
            timeoutCanceller = null;
            return true;
        }
    }
}
