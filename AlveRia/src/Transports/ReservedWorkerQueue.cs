using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using AlveRia.Serializers;
using AlveRia.Util;
using NLog;

namespace AlveRia.Transports
{
    /// <summary>
    /// Task queue for a reserved worker (ie long lived)
    /// 
    /// This eliminates a lot of contention on the broker's main request/worker queues,
    /// isolating contention into this private queue/worker pipeline, which - in online-learning settings -
    /// could remove certain deadlock issues
    /// </summary>
    internal class ReservedWorkerQueue<TMessageType, TEventType>
        where TMessageType : struct, IConvertible where TEventType : struct, IConvertible
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// ID of the reserved worker
        /// </summary>
        public Guid WorkerID { get; set; }

        /// <summary>
        /// Request queue for the reserved worker
        /// </summary>
        public BlockingCollection<Request> RequestQueue { get; protected set; }

        /// <summary>
        /// Worker availability queue
        /// </summary>
        public BlockingCollection<bool> WorkerFree { get; protected set; }

        /// <summary>
        /// Callback to dispose to upon receiving end-session signal
        /// </summary>
        public event EventHandler EndSessionRequested = delegate { };

        /// <summary>
        /// Constructor
        /// </summary>
        public ReservedWorkerQueue(Guid id)
        {
            WorkerID = id;
            RequestQueue = new BlockingCollection<Request>();
            WorkerFree = new BlockingCollection<bool>();
            // The worker starts out free. Each forward consumes the single token, and something
            // must add true back before the next request is taken.
            WorkerFree.Add(true);
        }

        /// <summary>
        /// Start the broker process for this reserved worker
        /// </summary>
        public void StartBroker(IBlockingCollection<Request> workerSendQueue,
            Action<Request, Guid> requestForwarder, TMessageType endReqMessageType)
        {
            Task.Factory.StartNew(() =>
            {
                while (!workerSendQueue.IsCompleted)
                {
                    try
                    {
                        Request request;
                        try
                        {
                            request = RequestQueue.Take();
                            // A request is taken first and then waits for the worker token, so at
                            // most one request is in flight for this worker.
                            WorkerFree.Take();
                        }
                        catch (InvalidOperationException)
                        {
                            // Taking from a completed, empty queue throws
                            // InvalidOperationException, which ends the broker loop.
                            break;
                        }

                        // Frame 2 holds the message type, and only its first byte is decoded.
                        byte[] messageTypeFrame = request.ClientMessage[2].ToByteArray();
                        TMessageType msgType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(messageTypeFrame);
                        if (msgType.Equals(endReqMessageType))
                        {
                            // On the end-session type, the request is not forwarded and the worker
                            // token is not returned by this loop.
                            EndSessionRequested(this, null);
                        }
                        else
                        {
                            requestForwarder(request, WorkerID);
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.Error("*** Exception in AlveRia Broker, worker-specific Broker task");
                        Logger.Error(exc);
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
