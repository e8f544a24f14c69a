/*
 * Tracks one request's messages, identities and lifecycle, raising Cancelled or Completed when it
 * ends.
 */
using System;
using NetMQ;

namespace AlveRia.Util
{
    public class Request
    {
        // Public properties
        public NetMQMessage ClientMessage { get; private set; }
        /// <summary>
        /// Set by the worker constructor, or later by AssignToWorker, which overwrites it and
        /// WorkerGuid without checking state.
        /// </summary>
        public NetMQMessage WorkerMessage { get; private set; }
        public Guid? WorkerGuid { get; private set; }
        /// <summary>
        /// Only the client constructor sets RequestId and ClientId; the worker constructor leaves
        /// both null.
        /// </summary>
        public byte[] RequestId { get; private set; }
        public byte[] ClientId { get; private set; }
        public bool IsStarted { get; private set; }
        public bool IsCancelled { get; private set; }
        public bool IsCompleted { get; private set; }

        // Public events
        public event EventHandler Cancelled;
        public event EventHandler Completed;

        // Constructor for worker requests with NetMQMessage
        public Request(NetMQMessage workerMessage)
        {
            ClientMessage = null;
            WorkerMessage = workerMessage;
            WorkerGuid = null;
            RequestId = null;
            ClientId = null;
            IsStarted = false;
            IsCancelled = false;
            IsCompleted = false;
        }

        // Constructor for client requests
        public Request(NetMQMessage clientMessage, byte[] requestId, byte[] clientId)
        {
            ClientMessage = clientMessage;
            WorkerMessage = null;
            WorkerGuid = null;
            RequestId = requestId;
            ClientId = clientId;
            IsStarted = false;
            IsCancelled = false;
            IsCompleted = false;
        }

        public void AssignToWorker(Guid workerGuid, NetMQMessage workerMessage)
        {
            WorkerGuid = workerGuid;
            WorkerMessage = workerMessage;
        }

        public void Start()
        {
            // Only sets the flag; Cancel and Complete do not check it, so a request can end
            // without having been started.
            IsStarted = true;
        }

        public void Cancel()
        {
            // Cancel and Complete exclude each other: whichever runs first sets its flag and
            // raises its event once, and every later call to either does nothing.
            if (!IsCompleted && !IsCancelled)
            {
                IsCancelled = true;
                // Handlers receive null event args, and the event is skipped when nobody has
                // subscribed.
                Cancelled?.Invoke(this, null);
            }
        }

        public void Complete()
        {
            if (!IsCompleted && !IsCancelled)
            {
                IsCompleted = true;
                Completed?.Invoke(this, null);
            }
        }
    }
}
