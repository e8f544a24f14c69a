/*
 * Brokers requests between clients and worker processes over ZeroMQ, and relays worker events to
 * subscribers. Client messages arrive on a router socket as four frames (client id, request id,
 * type, body). Transport-level requests are answered at once; other messages pass through a single
 * dispatcher thread. That thread answers cancel requests directly. Other requests go either to a
 * shared queue, where BrokerTransform hands each one to a free worker, or to the queue of the
 * worker reserved for the client's session. Every outgoing message goes through a send queue that
 * a poller timer drains on the poller thread, which owns the sockets. Worker replies, events,
 * READY/BYE notices and heartbeats come back through WorkerReceiveTransform, and a two-stage timer
 * per request marks silent workers unresponsive. Start must run before any of this, and Stop ends
 * the poller and both dispatchers.
 */
using AlveRia.Config;
using AlveRia.Protobuf;
using AlveRia.Serializers;
using AlveRia.Util;
using NetMQ;
using NetMQ.Sockets;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AlveRia.Transports
{
    /// <summary>
    /// TMessageType and TEventType are the value types that ProtobufSerializer turns into and out
    /// of the type frames; the broker only compares, serializes and logs them.
    /// </summary>
    public class ZeromqBrokerTransport<TMessageType, TEventType> : ITransport where TMessageType : struct, IConvertible where TEventType : struct, IConvertible
    {
        /// <summary>
        /// Exact frame count of a client message. It is also the initial capacity of every message
        /// built here, although worker-bound messages carry a fifth frame, the worker id, in front.
        /// </summary>
        private const int ValidApiMessageFrameCount = 4;
        /// <summary>
        /// Within this class it is used only as the event publisher's send high-water mark.
        /// </summary>
        private const int PollFreqMS = 1000;

        /// <summary>
        /// Created and bound in Start on the poller task. The client and worker sockets are
        /// routers, so the first frame of anything sent on them picks the peer. The event socket is
        /// a publisher.
        /// </summary>
        private NetMQSocket _clientSocket;
        private NetMQSocket _workerSocket;
        private NetMQSocket _eventSocket;

        /// <summary>
        /// Checks each deserialized client request before it is routed; a failed check produces an
        /// InvalidRequest error reply.
        /// </summary>
        private readonly MessageValidator<TMessageType> _msgValidator;
        /// <summary>
        /// Turns a TransportErrorType and text into a protobuf message and its type;
        /// MakeErrorMessage is its only caller.
        /// </summary>
        private readonly TransportErrorBuilder<TMessageType> _errorBuilder;
        /// <summary>
        /// Supplies session ids, cancel message types and response builders, so the broker never
        /// inspects protobuf contents itself.
        /// </summary>
        private readonly SessionApiBinding<TMessageType> _sessionApiBinding;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Serializes Start, Stop and KillWorker, so _started and the current _workerManager are
        /// read and replaced together.
        /// </summary>
        private readonly object _startStopLock = new object();
        private bool _started;
        private NetMQPoller _poller;
        private Task _pollerTask;

        /// <summary>
        /// Requests outside any session. BrokerTransform consumes them one at a time on its own
        /// dispatcher thread.
        /// </summary>
        private IBlockingCollection<Request> _unreservedRequestQueue;
        /// <summary>
        /// Ids of workers that can take an unreserved request. Ids are added on READY, when a
        /// tracked request completes or is cancelled, and when a session ends. BrokerTransform
        /// blocks on Take until one is available.
        /// </summary>
        private BlockingCollection<Guid> _unreservedFreeWorkers;
        private WorkerManager _workerManager;
        /// <summary>
        /// One entry per worker in a session, keyed by worker id; each holds that session's own
        /// request queue and a WorkerFree signal used to release the worker between requests.
        /// </summary>
        private ConcurrentDictionary<Guid, ReservedWorkerQueue<TMessageType, TEventType>> _reservedWorkers;

        /// <summary>
        /// Outbound queues drained by poller timers. The worker queue holds Request objects so the
        /// timer can check for cancellation under the lock just before sending.
        /// </summary>
        private IBlockingCollection<NetMQMessage> _clientSendQueue;
        private IBlockingCollection<Request> _workerSendQueue;
        private IBlockingCollection<NetMQMessage> _eventSendQueue;

        /// <summary>
        /// Filled by the client socket's receive handler and drained by the dispatcher that runs
        /// IncomingClientMessageTransform.
        /// </summary>
        private IBlockingCollection<IncomingClientMessage> _clientReceiveQueue;

        /// <summary>
        /// Returned by StartSingleThreadDispatcher; cancelling them stops the two dispatchers,
        /// either in Stop or when Start fails to bind.
        /// </summary>
        private CancellationTokenSource _clientReceiveToken;
        private CancellationTokenSource _requestSendToken;

        /// <summary>
        /// Tracks in-flight client requests by request-id bytes. Start gives it a content comparer,
        /// because byte arrays otherwise compare by reference. The dictionary object is also the
        /// lock that orders cancel, assign, send and complete on a Request. The key holds no client
        /// id, so a second live request with the same id bytes, even from another client, makes
        /// CreateCancellableRequest throw.
        /// </summary>
        private ConcurrentDictionary<byte[], Request> _cancellableRequests;

        /// <summary>
        /// The default delegates log the worker and keep the events non-null. Start adds a handler
        /// that reports the failure to the affected client.
        /// </summary>
        public event EventHandler<WorkerSnapshot> UnresponsiveWorker = delegate (object s, WorkerSnapshot e) {
            Logger.Warn($"{e} has become unresponsive");
        };
        public event EventHandler<WorkerSnapshot> ExitingWorker = delegate (object s, WorkerSnapshot e) {
            Logger.Warn($"{e} has exited");
        };

        /// <summary>
        /// Gives, per request type, how many milliseconds to wait before pinging the worker with a
        /// heartbeat. _heartbeatTimeout is the further wait for any reply before the worker is
        /// marked unresponsive.
        /// </summary>
        private readonly Func<TMessageType, int> _requestTimeoutMapper;
        private readonly int _heartbeatTimeout;

        private readonly ZmqTransportConfig _config;

        /// <summary>
        /// Only stores its arguments; no socket, queue or thread exists until Start.
        /// </summary>
        public ZeromqBrokerTransport(ZmqTransportConfig config, SessionApiBinding<TMessageType> sessionApiBinder,
            MessageValidator<TMessageType> msgValidator, TransportErrorBuilder<TMessageType> errorBuilder, Func<TMessageType, int> requestTimeoutMapping, int heartbeatTimeout) {
            _config = config;
            _sessionApiBinding = sessionApiBinder;
            _msgValidator = msgValidator;
            _errorBuilder = errorBuilder;
            _requestTimeoutMapper = requestTimeoutMapping;
            _heartbeatTimeout = heartbeatTimeout;
        }

        /// <summary>
        /// Called for each message read from the client socket. Its result is what the receive
        /// handler hands on toward _clientReceiveQueue. It returns null when the message was a
        /// transport request answered here or when parsing rejected it.
        /// </summary>
        private IncomingClientMessage HandleClientMessage(NetMQMessage clientMessage)
        {
            // A 4-frame message whose type frame is a transport type is a transport level request
            // Check if it's one of the special messages (e.x. "SERVICE" or "QUEUE" requesting the valid service list or queue length)
            if (clientMessage.FrameCount == ValidApiMessageFrameCount && ITransport.IsMessageTransportType(clientMessage[2]))
            {
                // Used for echoing back once we respond
                var identity = clientMessage.Pop();

                // After the Pop, the message holds just the three frames that follow the identity;
                // a null response means the transport request needs no reply.
                NetMQMessage response = RespondToTransportMessage(clientMessage);
                if (response != null)
                {
                    // The identity goes back in front so the router socket routes the reply to the
                    // client that asked.
                    response.Push(identity);
                    _clientSendQueue.Add(response);
                }

                return null;
            }
            else
            {
                return ParseClientZmqTransform(clientMessage);
            }
        }

        /// <summary>
        /// Splits a four-frame client message into its parts: frame 0 is the client id, 1 the
        /// request id, 2 the type, 3 the body. BrokerTransform and ForwardClientRequestToWorker
        /// call it again on the stored message of a Request, so it runs more than once per request.
        /// </summary>
        private IncomingClientMessage ParseClientZmqTransform(NetMQMessage clientMessage)
        {
            try {
                if (clientMessage.FrameCount != ValidApiMessageFrameCount)
                {
                    var error = "AlveRia Broker: Malformed message received. Message contained an invalid number of frames (Had " + clientMessage.FrameCount +
                                " but was expecting " + ValidApiMessageFrameCount + " message:" + clientMessage + ")";
                    Logger.Error(error);
                    // The error is addressed from frames 0 and 1 of the bad message. With fewer
                    // than two frames this call throws, and the catch below logs it instead, so no
                    // reply is queued.
                    _clientSendQueue.Add(MakeErrorForClientRequest(clientMessage, TransportErrorType.InvalidRequest, error));
                    return null;
                }

                return new IncomingClientMessage()
                {
                    MessageType = clientMessage[2].ToByteArray(false),
                    Message = clientMessage[3].ToByteArray(false),
                    RequestId = clientMessage[1].ToByteArray(false),
                    ClientId = clientMessage[0].ToByteArray(false)
                };
            } catch (Exception e) {
                Logger.Error("Broker encountered error while trying to receive client message, printed below");
                Logger.Error("The message = " + ConstructMessageDescription(clientMessage, 2, false));
                Logger.Error(e);
                // Any exception becomes a null result, which the callers treat as "nothing to
                // route".
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the client layout from the parsed parts so the Request can keep a NetMQMessage
        /// and parse it again when a worker is chosen.
        /// </summary>
        private NetMQMessage PassThroughMessage(IncomingClientMessage clientMessage)
        {
            var outgoingMessage = new NetMQMessage(ValidApiMessageFrameCount);

            outgoingMessage.Append(clientMessage.ClientId);
            outgoingMessage.Append(clientMessage.RequestId);
            outgoingMessage.Append(clientMessage.MessageType);
            outgoingMessage.Append(clientMessage.Message);

            return outgoingMessage;
        }

        /// <summary>
        /// Builds the five-frame worker layout: the worker id, then the four client frames in
        /// order.
        /// </summary>
        private NetMQMessage ExistingWorkerMessage(byte[] workerId, IncomingClientMessage clientMessage)
        {
            var outgoingMessage = new NetMQMessage(ValidApiMessageFrameCount);

            outgoingMessage.Append(workerId);
            outgoingMessage.Append(clientMessage.ClientId);
            outgoingMessage.Append(clientMessage.RequestId);
            outgoingMessage.Append(clientMessage.MessageType);
            outgoingMessage.Append(clientMessage.Message);

            return outgoingMessage;
        }

        /// <summary>
        /// Deserializes type and body, runs the validator and, on success, asks the binding for the
        /// session id. On failure an InvalidRequest reply is queued, isValid is false and the
        /// result is null. A valid request with a null or empty id is one made outside any session.
        /// </summary>
        private string extractSessionId(IncomingClientMessage clientMessage, out bool isValid)
        {
            var messageType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(clientMessage.MessageType);
            dynamic structuredMessage = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessage(messageType, clientMessage.Message);

            Logger.Info("AlveRia BROKER RECV MSG_ID {0} <== {1}: {2}", clientMessage.RequestId, clientMessage.ClientId, messageType);
            if (!_msgValidator.ValidateMessage(messageType, structuredMessage))
            {
                var errorMessage = String.Format("(AlveRia Broker) An invalid protobuf request message of ID {0} and type {1} was received from client {2}", Encoding.UTF8.GetString(clientMessage.RequestId), messageType, Encoding.UTF8.GetString(clientMessage.ClientId));
                Logger.Error(errorMessage);
                _clientSendQueue.Add(MakeErrorForIncomingClientRequest(clientMessage, TransportErrorType.InvalidRequest, errorMessage));
                isValid = false;
                return null;
            }
            isValid = true;
            return _sessionApiBinding.SessionIdOfMessage(messageType, structuredMessage);
        }

        /// <summary>
        /// Used by BrokerTransform for unreserved requests and handed to
        /// ReservedWorkerQueue.StartBroker for session requests. Holding the lock means a
        /// concurrent cancel either happens before the IsCancelled check or finds the request
        /// already assigned to a worker.
        /// </summary>
        private void ForwardClientRequestToWorker(Request request, Guid workerGuid)
        {
            IncomingClientMessage incomingMessage;
            NetMQMessage outgoingMessage;
            lock (_cancellableRequests)
            {
                if (request.IsCancelled)
                {
                    // A request cancelled before assignment still consumed a worker slot, so the
                    // slot goes back to its pool: the reserved queue's WorkerFree signal if the
                    // worker is still in a session, the shared pool otherwise.
                    if (_reservedWorkers.ContainsKey(workerGuid))
                    {
                        _reservedWorkers[workerGuid].WorkerFree.Add(true);
                    }
                    else
                    {
                        _unreservedFreeWorkers.Add(workerGuid);
                    }
                    return;
                }
                incomingMessage = ParseClientZmqTransform(request.ClientMessage);

                // Worker layout: worker id, client id, request id, type, body. The router socket
                // uses the first frame to pick the worker.
                outgoingMessage = new NetMQMessage(ValidApiMessageFrameCount);
                outgoingMessage.Append(workerGuid.ToByteArray());
                outgoingMessage.Append(incomingMessage.ClientId);
                outgoingMessage.Append(incomingMessage.RequestId);
                outgoingMessage.Append(incomingMessage.MessageType);
                outgoingMessage.Append(incomingMessage.Message);
                // Storing the worker id here is what lets the Cancelled and Completed handlers
                // find and release the worker later.
                request.AssignToWorker(workerGuid, outgoingMessage);

                // The worker manager keeps the client ids and the raw message so BYE handling, the
                // unresponsive handler and the shutdown callback can address an error to this
                // client.
                _workerManager.StartRequest(workerGuid, incomingMessage.ClientId, incomingMessage.RequestId, request.ClientMessage);

                TransportUtils.TryAdd(_workerSendQueue, request);
            }
        }

        /// <summary>
        /// Registers the request under its id and attaches the cleanup run on cancel or completion.
        /// A duplicate id throws InvalidOperationException. IncomingClientMessageTransform catches
        /// and logs it, and the client gets no reply.
        /// </summary>
        private Request CreateCancellableRequest(NetMQMessage clientMessage, byte[] requestId, byte[] clientId)
        {
            lock (_cancellableRequests)
            {
                var request = new Request(clientMessage, requestId, clientId);
                if (!_cancellableRequests.TryAdd(requestId, request))
                {
                    throw new InvalidOperationException("Request does not have a unique ID");
                }

                // EventHandler for free worker
                var markWorkerFree = new Action(() =>
                {
                    // Try to get Request from dictionary
                    Request currentRequest;
                    // Removing the entry first makes the cleanup run once; if both Cancelled and
                    // Completed fire, the second call finds nothing and returns.
                    if (!_cancellableRequests.TryRemove(requestId, out currentRequest))
                    {
                        return;
                    }
                    // A null WorkerGuid means the request was never assigned, so there is no
                    // worker to release.
                    if (currentRequest.WorkerGuid != null)
                    {
                        // Mark the worker as free
                        if (_reservedWorkers.ContainsKey((Guid)currentRequest.WorkerGuid))
                        {
                            _reservedWorkers[(Guid)currentRequest.WorkerGuid].WorkerFree.Add(true);
                        }
                        else
                        {
                            _unreservedFreeWorkers.Add((Guid)currentRequest.WorkerGuid);
                        }
                        // If the request is being processed, tell the worker manager to end it
                        if (currentRequest.IsStarted)
                        {
                            // EndRequest runs only when the send timer has already called Start on
                            // the request, that is, when it reached the worker socket.
                            _workerManager.EndRequest((Guid)currentRequest.WorkerGuid);
                        }
                    }
                });
                // Register handlers for completetion and cancelation, removing the request from
                // cancellableRequests in either event
                request.Cancelled += delegate (object sender, EventArgs args)
                {
                    // Once the request has been sent, the worker gets a cancel request carrying
                    // the same client and request ids, so its own reply reaches the client. Before
                    // that point the broker answers the client with a CancelledRequest error.
                    if (request.IsStarted && request.WorkerGuid != null)
                    {
                        _workerSendQueue.Add(new Request(MakeWorkerCancelRequestMessage(
                                                        ((Guid)request.WorkerGuid).ToByteArray(), request.ClientId, request.RequestId,
                                                        _sessionApiBinding.BuildWorkerCancelOperationRequest())));
                    }
                    else
                    {
                        _clientSendQueue.Add(MakeErrorForClientRequest(request.ClientMessage, TransportErrorType.CancelledRequest, ""));
                    }
                    markWorkerFree();
                };
                request.Completed += delegate (object sender, EventArgs args)
                {
                    markWorkerFree();
                };
                return request;
            }
        }

        /// <summary>
        /// Cancels a tracked request only for the client that sent it. The string id is encoded as
        /// UTF-8 to match the stored key bytes. For example, client A asking to cancel id "42"
        /// owned by client B gets false, and "42" lands in the unsuccessful list. A null client id
        /// on either side also gives false.
        /// </summary>
        private bool TryCancelRequest(string requestId, byte[] clientId)
        {
            lock (_cancellableRequests)
            {        
                byte[] idBytes = Encoding.UTF8.GetBytes(requestId);
                Request request;
                if (!_cancellableRequests.TryGetValue(idBytes, out request))
                {
                    return false;
                }
                if (clientId == null || request.ClientId == null || !request.ClientId.SequenceEqual(clientId))
                {
                    return false;
                }
                // Cancel fires the Cancelled handler from CreateCancellableRequest while this lock
                // is still held.
                request.Cancel();
                return true;
            }
        }

        /// <summary>
        /// Runs on the receive dispatcher thread, one message at a time. Cancel requests are
        /// answered here with no worker involved. Other requests are validated and then either
        /// queued for BrokerTransform, when they have no session id, or put on the reserved
        /// worker's own queue. An exception only logs the message, and the client gets no reply.
        /// </summary>
        public void IncomingClientMessageTransform(IncomingClientMessage clientMessage)
        {
            try
            {
                // First handle CancelOperationRequest messages
                var messageType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(clientMessage.MessageType);
                // Cancel requests skip validation and session lookup, so they are handled even for
                // sessions the broker no longer knows.
                if (messageType.Equals(_sessionApiBinding.BrokerCancelOperationRequestMsgType))
                {
                    dynamic request = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessage(messageType, clientMessage.Message);
                    var opIds = _sessionApiBinding.ParseCancelOperationRequest(messageType, request);
                    var successfulCancels = new List<string>();
                    var unsuccessfulCancels = new List<string>();
                    // A null id list still gets a response, with both lists empty.
                    if (opIds != null)
                    {
                        foreach (var opId in opIds)
                        {
                            if (TryCancelRequest(opId, clientMessage.ClientId))
                            {
                                successfulCancels.Add(opId);
                            } else
                            {
                                unsuccessfulCancels.Add(opId);
                            }
                        }
                    }
                    // Each id appears in exactly one of the two lists, in the order the request
                    // listed it.
                    var response = _sessionApiBinding.BuildCancelOperationResponse(successfulCancels, unsuccessfulCancels);
                    _clientSendQueue.Add(MakeCancelResponseMessage(clientMessage.ClientId, clientMessage.RequestId, response));
                    return;
                }

                var sessionId = extractSessionId(clientMessage, out bool isValid);
                if (!isValid)
                {
                    // The error reply is already queued; an invalid request goes to no worker.
                    return;
                }
                // Handle requests outside of a session
                if (string.IsNullOrEmpty(sessionId))
                {
                    // These requests have the same form of the cancellable requests,
                    // but we don't need to track them with an ID since they are reusable
                    TransportUtils.TryAdd(_unreservedRequestQueue, 
                        CreateCancellableRequest(PassThroughMessage(clientMessage), clientMessage.RequestId, clientMessage.ClientId));
                }
                else
                {
                    // Range requests inside a session
                    Guid workerId;
                    // The session id is the worker's Guid string sent in the start-session
                    // response. It must parse, name a live worker and still have a reserved queue.
                    // For example, "abc" fails the parse and gets the error reply below.
                    var isKnownWorker = Guid.TryParse(sessionId, out workerId)
                                             && _workerManager.IsAlive(workerId)
                                             && _reservedWorkers.ContainsKey(workerId);

                    if (!isKnownWorker)
                    {
                        _clientSendQueue.Add(MakeErrorForIncomingClientRequest(clientMessage, TransportErrorType.InvalidRequest, "Unknown, unresponsive, or badly formatted session ID"));
                        return;
                    }
                    // Forward requests in a session directly to the assigned worker
                    _reservedWorkers[workerId].RequestQueue.Add(
                        CreateCancellableRequest(PassThroughMessage(clientMessage), clientMessage.RequestId, clientMessage.ClientId));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while processing client message. Error is printed below.");
                Logger.Error("Client Id: {0} Request Id: {1} Message Type: {2} Message: {3}", clientMessage.ClientId, clientMessage.RequestId, clientMessage.MessageType, clientMessage.Message);
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Runs on the poller thread for each message from the worker socket. A non-null result is
        /// passed on toward _clientSendQueue. Frame 0 is the worker's router identity, read as a
        /// 16-byte Guid. Every message first resets the worker's responsiveness, whatever its kind.
        /// </summary>
        public NetMQMessage WorkerReceiveTransform(NetMQMessage workerMessage)
        {
            try {
                var workerId = new Guid(workerMessage[0].Buffer);

                bool beatFound;
                // beatFound reports whether a heartbeat ping was outstanding, which the first
                // switch uses to restart monitoring.
                _workerManager.ResetResponsiveness(workerId, out beatFound);

                WorkerStatus workerStatus;
                bool validWorker = _workerManager.GetWorkerById(workerId, out workerStatus);

                // Instruction-shaped messages carry their kind in frame 3; otherwise frame 1 is
                // read. Text that names no WorkerMessageType, such as a client id in a response,
                // falls back to Response.
                var messageType = ParseNetMQMessageType(IsMessageTransportType(workerMessage[2]) ? workerMessage[3] : workerMessage[1]);

                // The first switch only restarts the heartbeat timer, which runs before the second
                // switch lets a response complete the request.
                switch (messageType)
                {
                    case ITransport.WorkerMessageType.Event:
                    case ITransport.WorkerMessageType.Beat:
                        if (validWorker && workerStatus.inRequest)
                        {
                            // If a worker in a request just responded to a ping with a heartbeat,
                            // start listening for it again 
                            //
                            // Do this first so that it happens before the response has a chance to
                            // clear the request
                            if (beatFound)
                            {
                                // The timeout is chosen from frame 2, the type, of the client
                                // message the worker is still processing.
                                var msgType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(workerStatus.lastClientMessage[2].Buffer);
                                StartHeartbeatMonitoring(workerId, msgType);
                            }
                        }
                        break;
                }
                switch (messageType)
                {
                    case ITransport.WorkerMessageType.Ready:
                        if (validWorker)
                        {
                            // A READY from a worker the manager already knows is logged and
                            // ignored, so its id is never added to the free pool twice.
                            Logger.Error($"AlveRia Broker - received READY from an existing worker that was not in session, id = {workerId}");
                            return null;
                        }
                        Logger.Info($"AlveRia Broker - Worker {workerId} reports READY");
                        // Frame 4 is converted to an int for AddWorker; BrokerTransform later
                        // checks the worker's processId to skip workers whose process has exited.
                        _workerManager.AddWorker(workerId, workerMessage[4].ConvertToInt32());
                        _unreservedFreeWorkers.Add(workerId);
                        return null;
                    case ITransport.WorkerMessageType.Event:
                        // Event frames from 2 to 5 are client id, request id, event type and
                        // payload; they are republished in that order on the event socket, and
                        // frames 0 and 1 are dropped.
                        var clientId = Encoding.UTF8.GetString(workerMessage[2].Buffer);
                        var reqId = Encoding.UTF8.GetString(workerMessage[3].Buffer);
                        var eventType = ProtobufSerializer<TMessageType, TEventType>.DeserializeEventType(workerMessage[4].Buffer);

                        Logger.Info($"AlveRia Broker - Worker {workerId} sending EVENT data (frame count {workerMessage.FrameCount}, reserved={workerStatus.isReserved}) clientId: {clientId}, requestId: {reqId}");
                        var eventMsg = new NetMQMessage(ValidApiMessageFrameCount);
                        eventMsg.Append(workerMessage[2].Buffer);
                        eventMsg.Append(workerMessage[3].Buffer);
                        eventMsg.Append(workerMessage[4].Buffer);
                        eventMsg.Append(workerMessage[5].Buffer);
                        _eventSendQueue.Add(eventMsg);
                        return null;
                    // RemoveWorker succeeds only for a known worker. What the client is told
                    // depends on what the worker was doing: a session gets InterruptedSession, a
                    // request gets FailedRequest, and a free worker leaves quietly.
                    case ITransport.WorkerMessageType.Bye:
                        NetMQMessage errorMessage = null;

                        if (_workerManager.RemoveWorker(workerId))
                        {
                            if (workerStatus.isReserved)
                            {
                                Logger.Error("AlveRia Broker: worker exiting while in session, message = " + ConstructMessageDescription(workerMessage, 2, true));
                                ReservedWorkerQueue<TMessageType, TEventType> removedQueue;
                                if (_reservedWorkers.TryRemove(workerId, out removedQueue))
                                {
                                    Logger.Error("AlveRia Broker: worker exiting while in session");
                                    // Closing the session queue stops its broker from taking more
                                    // requests; Dispose follows only after CompleteAdding.
                                    removedQueue.RequestQueue.CompleteAdding();
                                    removedQueue.RequestQueue.Dispose();
                                }
                                else
                                {
                                    Logger.Error("AlveRia Broker: unable to remove session queue for reserved worker");
                                }
                                // The error goes to the session's client, with the worker's id
                                // bytes as the second frame, because there is no single request to
                                // answer.
                                errorMessage = MakeErrorMessage(workerStatus.lastClientId, workerMessage[0].Buffer, TransportErrorType.InterruptedSession,
                                                                                               "Worker exited while still in session");
                            }
                            else if (workerStatus.inRequest)
                            {
                                Logger.Error("AlveRia Broker: worker exiting while in request, message = " + ConstructMessageDescription(workerMessage, 2, true));
                                errorMessage = MakeErrorForClientRequest(workerStatus.lastClientMessage, TransportErrorType.FailedRequest, "Worker exited while processing request");
                            }
                            else
                            {
                                Logger.Info("AlveRia Broker: free worker exiting");
                            }

                            if (ExitingWorker != null)
                            {
                                ExitingWorker(this, new WorkerSnapshot(workerId, workerStatus));
                            }

                        }
                        else
                        {
                            Logger.Error("AlveRia Broker - Recevied BYE message from an unknown worker! Message = " + ConstructMessageDescription(workerMessage, 2, true));
                        }
                        // Null when the worker was free or unknown, so nothing is sent to a
                        // client.
                        return errorMessage;
                    case ITransport.WorkerMessageType.Beat:
                        // Handled by the ReceiveReady when we get a heartbeat:
                        // Just leave this here to avoid hitting a case where the worker replies to its own heartbeat requests (LOL)
                        Logger.Debug("Received heartbeat response from worker, message = " + ConstructMessageDescription(workerMessage, 2, true));
                        return null;
                    case ITransport.WorkerMessageType.Response:
                        // Responses from unknown workers are dropped, since they cannot be matched
                        // to a tracked worker.
                        if (!validWorker)
                        {
                            Logger.Error("Recevieved response from a worker that does not exist. Ignoring.");
                            return null;
                        }
                        return HandleWorkerResponseMessage(workerMessage);
                    case ITransport.WorkerMessageType.KillMe:
                        // The worker asked to be stopped; it is answered with a forced KILL
                        // instruction through the normal send queue.
                        KillWorker(workerId, true);
                        return null;
                }
            } catch (Exception e) {
                Logger.Error("Broker could not parse worker response message. Error is printed below; the response = " + ConstructMessageDescription(workerMessage, 3, true));
                Logger.Error(e);
            }
            return null;
        }

        /// <summary>
        /// Worker layout here is worker id, client id, request id, type, body. Completing the
        /// tracked request under the lock fires its Completed handler, which frees the worker. The
        /// reply is forwarded even when no tracked request remains, for example after a cancel. On
        /// failure the client gets a FailedRequest error built from frames 1 and 2.
        /// </summary>
        protected virtual NetMQMessage HandleWorkerResponseMessage(NetMQMessage workerMessage) {
            try {
                lock (_cancellableRequests)
                {
                    Request request;
                    if (_cancellableRequests.TryGetValue(workerMessage[2].Buffer, out request))
                    {
                        // Clean up request info
                        request.Complete();
                    }
                }

                var clientId = Encoding.UTF8.GetString(workerMessage[1].Buffer);
                Logger.Info("AlveRia Broker: worker response = " + ConstructMessageDescription(workerMessage, 3, true));

                var responseToClient = new NetMQMessage(ValidApiMessageFrameCount);

                var reqId = Encoding.UTF8.GetString(workerMessage[2].ToByteArray(false));
                var msgType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(workerMessage[3].ToByteArray(false));

                Logger.Info("AlveRia BROKER SEND MSG_ID {0} ==> {1}: {2}", reqId, clientId, msgType);

                // The worker id frame is dropped, so the result is the four-frame client layout
                // routed by the client id.
                responseToClient.Append(workerMessage[1].Buffer);
                responseToClient.Append(workerMessage[2].Buffer);
                responseToClient.Append(workerMessage[3].Buffer);
                responseToClient.Append(workerMessage[4].Buffer);
                return responseToClient;
            } catch (Exception e) {
                Logger.Error("Broker failed to forward worker response to the client send queue; sending error response to client. Error is printed below; the response = " + ConstructMessageDescription(workerMessage, 3, true));
                Logger.Error(e);
                return MakeErrorForWorkerRequest(workerMessage, TransportErrorType.FailedRequest, "Broker failed to process worker response");
            }
        }

        /// <summary>
        /// Runs on the request dispatcher thread for each unreserved request. It blocks until a
        /// free worker appears, skipping ids whose process has exited or that the manager no longer
        /// counts as alive. A start-session request reserves the worker; any other request is
        /// forwarded to it.
        /// </summary>
        private void BrokerTransform(Request request)
        {
            Guid? workerId;
            IncomingClientMessage incomingMessage;
            try
            {
                // Create IncomingClientMessage Container from clientMessage
                incomingMessage = ParseClientZmqTransform(request.ClientMessage);

                // Wait for a free worker to become available and assign the request to it
                bool exited;
                do
                {
                    exited = false;
                    // Take blocks this dispatcher thread, so unreserved requests wait in order
                    // until a worker is free.
                    workerId = _unreservedFreeWorkers.Take();
                    WorkerStatus workerStatus;
                    _workerManager.GetWorkerById((Guid)workerId, out workerStatus);
                    try
                    {
                        // GetProcessById throws when no process has that id, so the catch treats
                        // the worker as exited as well.
                        Process p = Process.GetProcessById(workerStatus.processId);
                        exited = p.HasExited;
                    } catch
                    {
                        exited = true;
                    }
                    if (exited)
                    {
                        // Marking it unresponsive makes IsAlive false, so the loop takes the next
                        // id instead of sending to a dead process.
                        _workerManager.MarkUnresponsive((Guid)workerId);
                    }
                } while (!_workerManager.IsAlive((Guid)workerId) || exited);
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException from Take, such as after its collection is marked
                // complete, ends handling of this request silently.
                return;
            }

            try
            {
                var messageType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(incomingMessage.MessageType);

                // A start-session request does not reach the worker. The broker reserves the
                // worker, builds its session queue and replies itself with the worker's Guid
                // string, which later requests send back as their session id.
                if (messageType.Equals(_sessionApiBinding.StartSessionRequestMsgType))
                {
                    var clientId = Encoding.UTF8.GetString(incomingMessage.ClientId);
                    var reqId = Encoding.UTF8.GetString(incomingMessage.RequestId);
                    _workerManager.StartSession((Guid)workerId, incomingMessage.ClientId);

                    var worker = new ReservedWorkerQueue<TMessageType, TEventType>((Guid)workerId);
                    // Any leftover entry for the same worker id is replaced by the new queue.
                    _reservedWorkers.AddOrUpdate((Guid)workerId, worker, (key, oldvalue) =>
                    {
                        return worker;
                    });
                    // When the session queue sees an end-session request, the handler closes and
                    // removes the queue, ends the session in the manager and returns the worker to
                    // the shared free pool.
                    _reservedWorkers[(Guid)workerId].EndSessionRequested += delegate (object s, EventArgs e)
                    {
                        var queue = (ReservedWorkerQueue<TMessageType, TEventType>)s;
                        _reservedWorkers[queue.WorkerID].RequestQueue.CompleteAdding();
                        _reservedWorkers[queue.WorkerID].RequestQueue.Dispose();
                        ReservedWorkerQueue<TMessageType, TEventType> o;
                        _reservedWorkers.TryRemove(queue.WorkerID, out o);
                        _workerManager.EndSession(queue.WorkerID);
                        _unreservedFreeWorkers.Add(queue.WorkerID);
                    };
                    // The session queue forwards its requests through ForwardClientRequestToWorker
                    // and uses the end-session type to know when to raise EndSessionRequested.
                    _reservedWorkers[(Guid)workerId].StartBroker(_workerSendQueue, ForwardClientRequestToWorker, _sessionApiBinding.EndSessionRequestMsgType);

                    var resp = new NetMQMessage(ValidApiMessageFrameCount);

                    var msgType = _sessionApiBinding.StartSessionResponseMsgType;
                    Logger.Info("AlveRia BROKER SEND MSG_ID {0} ==> {1}: {2}. Worker {3} assign to session.", reqId, clientId, msgType,
                                                                                                                    workerId.ToString());
                    resp.Append(incomingMessage.ClientId);
                    resp.Append(incomingMessage.RequestId);
                    resp.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(msgType));

                    var serializedMsg = _sessionApiBinding.BuildStartSessionResponse(workerId.ToString());

                    resp.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(serializedMsg));

                    TransportUtils.TryAdd(_clientSendQueue, resp);
                } else {
                    ForwardClientRequestToWorker(request, (Guid)workerId);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while processing client request. Error is printed below; the message = " + ConstructMessageDescription(request.ClientMessage, 3, false));
                Logger.Error(e);
                // Any failure here is reported to the client as FailedRequest using frames 0 and 1
                // of the stored client message.
                _clientSendQueue.Add(MakeErrorForClientRequest(request.ClientMessage, TransportErrorType.FailedRequest, "Broker failed to process request"));
            }
        }

        /// <summary>
        /// Does nothing on a second call. Otherwise it recreates every queue and the worker
        /// manager, starts both dispatchers, then starts the poller task and waits until that task
        /// has tried to bind the client and worker sockets. A bind failure cancels the dispatchers,
        /// removes the handler added here and throws, leaving _started false.
        /// </summary>
        public override void Start()
        {
            lock (_startStopLock)
            {
                if (_started)
                {
                    Logger.Warn("(AlveRia.Start) Broker - transport is already started");
                    return;
                }

                var clientURL = ConstructConnectionUrl(_config.TransportProtocol, _config.Host, _config.Port);
                var workerURL = ConstructConnectionUrl(_config.TransportProtocol, _config.Host, _config.WorkerPort);
                var eventURL  = ConstructConnectionUrl(_config.TransportProtocol, _config.Host, _config.EventPort);

                Logger.Info("Starting ZeroMQBroker transport. Client URL: {0}, Worker URL: {1}", clientURL, workerURL);

                // Clear out any residual state
                _unreservedRequestQueue = new BlockingCollectionShim<Request>();
                _unreservedFreeWorkers = new BlockingCollection<Guid>();
                _reservedWorkers = new ConcurrentDictionary<Guid, ReservedWorkerQueue<TMessageType, TEventType>>();
                _clientSendQueue = new BlockingCollectionShim<NetMQMessage>();
                _workerSendQueue = new BlockingCollectionShim<Request>();
                _eventSendQueue = new BlockingCollectionShim<NetMQMessage>();
                _clientReceiveQueue = new BlockingCollectionShim<IncomingClientMessage>();
                // The content comparer lets an id taken from a freshly received frame find the
                // entry stored from an earlier message.
                _cancellableRequests = new ConcurrentDictionary<byte[], Request>(new WorkerManager.ByteArrayComparer());

                // Launch the dispatching thread before the poller thread to make sure we catch all queue messages
                _requestSendToken = TransportUtils.StartSingleThreadDispatcher(_unreservedRequestQueue, BrokerTransform);
                _clientReceiveToken = TransportUtils.StartSingleThreadDispatcher(_clientReceiveQueue, IncomingClientMessageTransform);

                // A new manager on each start means workers from a previous run are unknown until
                // they send READY again.
                _workerManager = new WorkerManager();

                var socketBindMonitor = new Object();
                bool bindError = false;
                bool socketsBound = false;

                // Turns an unresponsive-worker event into a client error: InterruptedSession for a
                // reserved worker, FailedRequest for one mid-request, and nothing for a free
                // worker. Failure to build the error is only logged.
                EventHandler<WorkerSnapshot> handler = delegate (object s, WorkerSnapshot e)
                {
                    try
                    {
                        if (e.Status.isReserved)
                        {
                            _clientSendQueue.Add(MakeErrorForClientRequest(e.Status.lastClientMessage, TransportErrorType.InterruptedSession,
                                                    "Worker reserved for session requests has become unresponsive; work has been aborted."));
                        }
                        else if (e.Status.inRequest)
                        {
                            _clientSendQueue.Add(MakeErrorForClientRequest(e.Status.lastClientMessage, TransportErrorType.FailedRequest,
                                                     "Worker performing request has become unresponsive; work has been aborted."));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Unable to send error message to client about unresponsive worker");
                        Logger.Error(ex);
                    }
                };
                // Subscribed on every start; removed again below only if binding fails.
                UnresponsiveWorker += handler;

                // Launch the poller thread, in which we launch sockets, poller w/ timers, and block until polling ends
                _pollerTask = Task.Factory.StartNew(() =>
                {
                    try {
                        // The finally block sets socketsBound and pulses even when binding throws,
                        // so Start's wait always ends; bindError is set before the rethrow so
                        // Start can see it.
                        lock (socketBindMonitor) {
                            try {
                                _clientSocket = new RouterSocket();
                                // A 50 ms linger limits how long unsent messages hold up closing
                                // the socket.
                                _clientSocket.Options.Linger = TimeSpan.FromMilliseconds(50);
                                _clientSocket.Bind(clientURL);

                                _workerSocket = new RouterSocket();
                                _workerSocket.Options.Linger = TimeSpan.FromMilliseconds(50);
                                _workerSocket.Bind(workerURL);
                            } catch(Exception) {
                                bindError = true;
                                throw;
                            }
                            finally {
                                socketsBound = true;
                                Monitor.Pulse(socketBindMonitor);
                            }
                        }

                        // The publisher is bound after Start has been released, so a failure here
                        // is only logged by the outer catch and Start still reports success.
                        _eventSocket  = new PublisherSocket();
                        _eventSocket.Options.SendHighWatermark = PollFreqMS;
                        _eventSocket.Bind(eventURL);

                        // Both sends and the shutdown callback are registered with this same
                        // poller, which keeps socket use on this task.
                        NetMQTimer[] timers = new NetMQTimer[]
                        {
                        TransportUtils.GenerateTimer(_workerSendQueue, 200, (Request request) => {
                            // Records whether heartbeat monitoring began, so a failed send can
                            // cancel it again and tell the client.
                            bool heartbeatStarted = false;
                            try
                            {
                                lock (_cancellableRequests)
                                {
                                    // Don't send a request with a heartbeat if
                                    // it has already been handled
                                    if (request.IsCancelled)
                                    {
                                        // short circuit
                                        return;
                                    }
                                    // Instruction messages start no heartbeat. A forwarded client
                                    // request starts the request-timeout timer before it is sent.
                                    heartbeatStarted = StartHeartbeatConditionally(request.WorkerMessage);
                                    // Marking the request started before sending means a later
                                    // cancel sends a cancel request to the worker rather than an
                                    // error to the client.
                                    request.Start();
                                    _workerSocket.SendMessage(request.WorkerMessage);
                                }
                            } catch (Exception e) {
                                if (heartbeatStarted)
                                {
                                    bool beatFound;
                                    // Resetting cancels the timer just started, so a request that
                                    // never reached the worker cannot later mark it unresponsive.
                                    _workerManager.ResetResponsiveness(new Guid(request.WorkerMessage[0].Buffer), out beatFound);
                                }
                                Logger.Error("Error in Broker while sending message via worker socket, message = " + ConstructMessageDescription(request.WorkerMessage, 3, true));
                                Logger.Error(e);
                                if (heartbeatStarted)
                                {
                                    // Only client requests, the ones that started a heartbeat,
                                    // produce a client error; a failed instruction is only logged.
                                    _clientSendQueue.Add(MakeErrorForWorkerRequest(request.WorkerMessage, TransportErrorType.FailedRequest, "Broker failed to send request to worker"));
                                }
                            }
                        }),
                        TransportUtils.GenerateTimer(_clientSendQueue, 200, (NetMQMessage message) => {
                            try {
                                _clientSocket.SendMessage(message);
                            } catch (Exception e) {
                                Logger.Error("Error in Broker while sending message via client socket, message = "+ ConstructMessageDescription(message, 2, false));
                                Logger.Error(e);
                            }
                        }),
                        TransportUtils.GenerateSendTimer(_eventSocket, _eventSendQueue, 50)
                        };

                        // The client handler routes through HandleClientMessage into the receive
                        // queue; worker replies go through WorkerReceiveTransform straight to the
                        // client send queue.
                        _clientSocket.ReceiveReady += TransportUtils.GenerateSocketReceiveHandler(HandleClientMessage, _clientReceiveQueue);
                        _workerSocket.ReceiveReady += TransportUtils.GenerateSocketReceiveHandler(WorkerReceiveTransform, _clientSendQueue);

                        _poller = new NetMQPoller();

                        // The callback runs when polling stops and sends directly on the client
                        // socket. A worker that is both in a request and reserved gets both
                        // errors.
                        TransportUtils.LaunchSocketPoller(_poller, new NetMQSocket[] { _clientSocket, _workerSocket }, timers, delegate {
                            // On shutdown, tell clients about requests and sessions
                            // that were interrupted
                            foreach (var w in _workerManager.ListBusyWorkers())
                            {
                                try
                                {
                                    if (w.Status.inRequest)
                                    {
                                        _clientSocket.SendMessage(MakeErrorForClientRequest(w.Status.lastClientMessage, TransportErrorType.FailedRequest,
                                                                         "Broker detected an interrupted request during shutdown"));
                                    }
                                    if (w.Status.isReserved)
                                    {
                                        _clientSocket.SendMessage(MakeErrorForClientRequest(w.Status.lastClientMessage, TransportErrorType.InterruptedSession,
                                                                                           "Broker detected an interrupted session during shutdown"));
                                    }
                                } catch (Exception e) {
                                    Logger.Error("During broker shutdown, failed to send error messages to client about interrupted request or session. Error printed below");
                                    Logger.Error(e);
                                }
                            }
                        });

                        // Blocks right here because of the poller

                    }
                    catch (Exception e)
                    {
                        Logger.Error("*** Exception in AlveRia Broker, from Poller");
                        Logger.Error(e);
                    }
                    finally {
                        // Runs after the poller returns or fails, closing all three sockets
                        // whichever way the task ends.
                        TransportUtils.TerminateSocketsSafely(new NetMQSocket[] { _workerSocket, _clientSocket, _eventSocket });
                    }
                },
                TaskCreationOptions.LongRunning);
                // Checking the flag in a loop also covers a pulse sent before this thread reached
                // Wait.
                lock (socketBindMonitor) {
                    while (!socketsBound) {
                        Monitor.Wait(socketBindMonitor);
                    }
                }
                if (bindError) {
                    UnresponsiveWorker -= handler;
                    _requestSendToken.Cancel();
                    _clientReceiveToken.Cancel();
                    throw new Exception("Broker Transport failed to start due to binding errors");
                }

                _started = true;

                Logger.Debug("Broker Start() has finished sucessefully.");
            }
        }

        /// <summary>
        /// Clearing _started first makes KillWorker refuse new kills. Stopping the poller runs its
        /// shutdown callback. The dispatchers are then cancelled, and the poller task gets a
        /// bounded wait. Queues keep their contents until the next Start replaces them.
        /// </summary>
        public override void Stop()
        {
            lock (_startStopLock)
            {
                if (!_started)
                {
                    Logger.Warn("Attempt to Stop ZMQ transport in broker, but it was never started.");
                    return;
                }

                _started = false;

                Logger.Info("Stopping ZeroMQ transport in broker");

                try {
                    TransportUtils.StopPoller(_poller);
                } catch (Exception e) {
                    Logger.Warn(e, "Tryign to stop poller in broker");
                }

                _clientReceiveToken.Cancel();
                _requestSendToken.Cancel();
                _pollerTask.Wait(ITransport.TERMINATION_TIMEOUT);
            }
        }

        /// <summary>
        /// Tells instruction messages from forwarded requests by shape: four frames with a
        /// transport type in frame 2 is an instruction, while a forwarded request has its type in
        /// frame 3. It returns true only when monitoring was started.
        /// </summary>
        private bool StartHeartbeatConditionally(NetMQMessage workerMessage) {
                // Give it a different condition than the
                // pass through messages
                var workerId = new Guid(workerMessage[0].Buffer);
                if (workerMessage.FrameCount == ValidApiMessageFrameCount && ITransport.IsMessageTransportType(workerMessage[2]))
                {
                    // This is one of the transport messages created in SendInstruction,
                    // it has nothing to do with heartbeats as it is almost certainly an "EXIT" or "KILL" message
                    var type = Encoding.UTF8.GetString(workerMessage[3].Buffer);
                    Logger.Debug("Sending instruction " + type + " to worker " + workerId.ToString());
                    return false;
                } else {
                    var msgType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(workerMessage[3].Buffer);
                    StartHeartbeatMonitoring(workerId, msgType);
                    return true;
                }
        }

        /// <summary>
        /// A two-stage timer. For example, if the mapper returns 30000 for this type and
        /// _heartbeatTimeout is 5000, a HEART ping is queued after 30 s, and if the token is still
        /// not cancelled 5 s later the worker is marked unresponsive. Both delays share the token
        /// stored with the worker manager, and a cancelled token ends them as Canceled.
        /// </summary>
        private void StartHeartbeatMonitoring(Guid worker, TMessageType msgType)
        {
            var canceller = new CancellationTokenSource();
            _workerManager.AssignResponsivenessToken(worker, canceller);

            Task.Delay(_requestTimeoutMapper(msgType), canceller.Token).ContinueWith(delegate (Task reqTimeTask) {
                // Only a delay that ran to completion counts; a cancelled delay means the worker
                // answered or the request ended.
                if (reqTimeTask.Status == TaskStatus.RanToCompletion)
                {
                    try {
                        // Construct and send the heartbeat
                        var workerMessage = new NetMQMessage(new NetMQFrame[] {
                            new NetMQFrame(worker.ToByteArray()),
                            NetMQFrame.Empty,
                            NetMQFrame.Empty,
                            new NetMQFrame("HEART")
                        });
                        // The ping is queued as an instruction-shaped Request, so the send timer
                        // starts no new heartbeat for it.
                        _workerSendQueue.Add(new Request(workerMessage));

                        Task.Delay(_heartbeatTimeout, canceller.Token).ContinueWith(delegate (Task heartTimeTask) {
                            // Worker is non responsive
                            if (heartTimeTask.Status == TaskStatus.RanToCompletion)
                            {
                                // MarkUnresponsive returns a snapshot, or null when there is
                                // nothing to report; only a snapshot raises UnresponsiveWorker.
                                var inquestWorker = _workerManager.MarkUnresponsive(worker);
                                if (inquestWorker != null && UnresponsiveWorker != null)
                                {
                                    UnresponsiveWorker(this, inquestWorker);
                                }
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Error while starting heartbeat ping, error below: ");
                        Logger.Error(e);
                    }
                }
            });
        }

        /// <summary>
        /// Queues a KILL, or KILL_FORCED when force is set, as an instruction for the worker. It
        /// returns false when the broker is stopped, the worker is unknown or queuing throws. True
        /// means queued, not delivered.
        /// </summary>
        public bool KillWorker(Guid workerId, bool force = false)
        {
            lock (_startStopLock)
            {
                if (_started && _workerManager.Exists(workerId))
                {
                    var endTrigger = new NetMQMessage(new NetMQFrame[] {
                        new NetMQFrame(workerId.ToByteArray()),
                        NetMQFrame.Empty,
                        NetMQFrame.Empty,
                        new NetMQFrame(force ? "KILL_FORCED" : "KILL")
                    });
                    
                    try {
                        _workerSendQueue.Add(new Request(endTrigger));
                        return true;
                    } catch (Exception e) {
                        Logger.Error($"Error while sending KILL message to worker, Guid = {workerId}");
                        Logger.Error(e);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Formats a message for logs, showing at most maxFrame frames. With firstFrameGuid, frame
        /// 0 is shown as a Guid and must be exactly 16 bytes; the other frames are shown as UTF-8.
        /// For example, five frames with maxFrame 3 give "[ f0, f1, f2...]", because the loop adds
        /// frame 1 and then frame 2 gets the ellipsis.
        /// </summary>
        private static string ConstructMessageDescription(NetMQMessage msg, int maxFrame, bool firstFrameGuid)
        {
            if (msg == null)
            {
                return "null";
            }
            if (msg.FrameCount == 0)
            {
                return "[]";
            }

            string msgstr = "[ ";
            msgstr += firstFrameGuid ? new Guid(msg[0].Buffer).ToString() : Encoding.UTF8.GetString(msg[0].Buffer);
            msgstr += ", ";
            if (maxFrame < msg.FrameCount)
            {
                for (var i = 1; i < maxFrame - 1; ++i)
                {
                    msgstr += Encoding.UTF8.GetString(msg[i].Buffer) + ", ";
                }
                msgstr += Encoding.UTF8.GetString(msg[maxFrame-1].Buffer) + "...]";
            }
            else
            {
                for (var i = 1; i < msg.FrameCount-1; ++i)
                {
                    msgstr += Encoding.UTF8.GetString(msg[i].Buffer) + ", ";
                }
                msgstr += Encoding.UTF8.GetString(msg.Last.Buffer) + " ]";
            }
            return msgstr;
        }

        /// <summary>
        /// Case-insensitive lookup of the frame's UTF-8 text among the WorkerMessageType names; any
        /// text that does not parse is treated as a worker Response.
        /// </summary>
        protected static ITransport.WorkerMessageType ParseNetMQMessageType(NetMQFrame frame)
        {
            ITransport.WorkerMessageType msgType;
            var typeStr = Encoding.UTF8.GetString(frame.ToByteArray(false));
            if (Enum.TryParse(typeStr, true, out msgType))
            {
                return msgType;
            }
            else
            {
                return ITransport.WorkerMessageType.Response;
            }
        }

        private string ConstructConnectionUrl(string protocol, string host, int port)
        {
            return protocol + "://" + host + ":" + port;
        }

        /// <summary>
        /// In the worker layout frames 1 and 2 are the client id and request id, so the error is
        /// routed back to the requesting client.
        /// </summary>
        private NetMQMessage MakeErrorForWorkerRequest(NetMQMessage toworkerMessage, TransportErrorType errorType, string message)
        {
            return MakeErrorMessage(toworkerMessage[1].Buffer, toworkerMessage[2].Buffer, errorType, message);
        }

        private NetMQMessage MakeErrorForIncomingClientRequest(IncomingClientMessage clientMessage, TransportErrorType errorType, string message)
        {
            return MakeErrorMessage(clientMessage.ClientId, clientMessage.RequestId, errorType, message);
        }

        /// <summary>
        /// In the client layout frames 0 and 1 are the client id and request id.
        /// </summary>
        private NetMQMessage MakeErrorForClientRequest(NetMQMessage clientMessage, TransportErrorType errorType, string message)
        {
            return MakeErrorMessage(clientMessage[0].Buffer, clientMessage[1].Buffer, errorType, message);
        }

        /// <summary>
        /// The error builder picks the protobuf type through its out parameter; the result is the
        /// four-frame client layout, with identity as the request-id frame.
        /// </summary>
        private NetMQMessage MakeErrorMessage(byte[] clientId, byte[] identity, TransportErrorType errorType, string message)
        {

            TMessageType messageType;
            dynamic serializedMsg = _errorBuilder.BuildError(errorType, message, out messageType);
            var serializedMsgType = ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(messageType);

            var response = new NetMQMessage(ValidApiMessageFrameCount);
            response.Append(clientId);
            response.Append(identity);
            response.Append(serializedMsgType);
            response.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(serializedMsg));

            return response;
        }

        /// <summary>
        /// Five-frame worker layout whose type is the binding's worker cancel type and whose body
        /// is the serialized cancel request.
        /// </summary>
        private NetMQMessage MakeWorkerCancelRequestMessage(byte[] workerId, byte[] clientId, byte[] requestId, dynamic message)
        {
            var requestEntry = new NetMQMessage(ValidApiMessageFrameCount);
            requestEntry.Append(workerId);
            requestEntry.Append(clientId);
            requestEntry.Append(requestId);
            requestEntry.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(_sessionApiBinding.WorkerCancelOperationRequestMsgType));
            requestEntry.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(message));
            return requestEntry;
        }

        /// <summary>
        /// Four-frame client reply to a cancel request, echoing the client's own request id.
        /// </summary>
        private NetMQMessage MakeCancelResponseMessage(byte[] clientId, byte[] requestId, dynamic message)
        {
            var response = new NetMQMessage(ValidApiMessageFrameCount);
            response.Append(clientId);
            response.Append(requestId);
            response.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(_sessionApiBinding.CancelOperationResponseMsgType));
            response.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(message));
            return response;
        }
    }
}
