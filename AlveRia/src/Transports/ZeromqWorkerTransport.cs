/*
 * Connects a service to a ZeroMQ broker as a worker and moves messages through three queues.
 * RequestTransform checks incoming broker frames and they go onto the request queue.
 * PerformRequest decodes them and dispatches them to the API binding on a multi-thread pipe, and
 * ResponseTransform re-encodes the results on a single-thread pipe into the send queue. The send
 * queue also receives the READY registration, transport-message replies and API events, and a
 * timer set up on the poller task writes it to the dealer socket. Start and Stop are serialized by
 * one lock and the _started flag, and the socket is created inside the poller task.
 */
using NetMQ;
using NLog;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlveRia.Config;
using AlveRia.Protobuf;
using AlveRia.Serializers;

namespace AlveRia.Transports
{
    /// <summary>
    /// This transport is responsible for wrapping EagleApi behind a ZeroMQ transport. This transport will,
    /// upon starting, register itself with the ZeroMQ broker. Once registered the broker will send message
    /// events relating to API events, API requests, Heartbeat messages, and life cycle messages. For example,
    /// the Heartbeat messages and life cycle messages are 
    /// for managing the lifetime the worker transport list.
    /// 
    /// The API events are these events that are sent by this service and fires on the main worker transport
    /// thread. The API requests are messages that are decoded and handed to the API binding.
    /// </summary>
    public class ZeromqWorkerTransport<TMessageType, TEventType, TSericeApi> : ITransport
        where TMessageType : struct, IConvertible
        where TEventType : struct, IConvertible
        where TSericeApi : IServiceApi
    {
        #region Constructors

        /// <summary>
        /// Stores the identity and collaborators only; no queue, socket or thread exists until
        /// Start runs.
        /// </summary>
        public ZeromqWorkerTransport(
            Guid identity,
            ZmqTransportConfig config,
            ApiBinding<TMessageType, TSericeApi> apiBinder,
            EventBinding<TMessageType, TEventType> eventBinder,
            MessageValidator<TMessageType> msgValidator,
            TransportErrorBuilder<TMessageType> errorBuilder)
        {
            _identity = identity;
            _config = config;
            _apiBinding = apiBinder;
            _eventBinding = eventBinder;
            _msgValidator = msgValidator;
            _errorBuilder = errorBuilder;
        }

        #endregion

        #region Request Pipeline

        /// <summary>
        /// Decodes a four-frame broker request (client id, request id, message type, payload, in
        /// that order) and hands it to the API binding; Start runs it on the multi-thread pipe that
        /// drains the request queue, so several calls can run at once, and it touches no instance
        /// state beyond the binding, logger and identity.
        /// </summary>
        public Response<TMessageType> PerformRequest(NetMQMessage brokerMessage)
        {
            // Frames 0 and 1 are read as UTF-8 text; these strings travel in the Request and are
            // written back as the first two frames of the reply by ResponseTransform.
            var clientId = Encoding.UTF8.GetString(brokerMessage[0].ToByteArray());
            var requestId = Encoding.UTF8.GetString(brokerMessage[1].ToByteArray());
            // The type is deserialized first because DeserializeMessage takes it to decide how to
            // read the payload in frame 3.
            var messageType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(brokerMessage[2].ToByteArray());
            var message = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessage(messageType, brokerMessage[3].ToByteArray());
            Logger.Info("WORKER {0} RECV MSG_ID {1} <== {2}: {3}", _identity, requestId, clientId, messageType);
            var request = new Request<TMessageType>(clientId, requestId, messageType, message);
            var response = _apiBinding.HandleRequest(request);
            // Returns the Result of what the binding's HandleRequest produced; this is the value
            // the pipe was given responseQueue to receive.
            return response.Result;
        }

        /// <summary>
        /// Checks the validity of the request. Transport messages are answered directly and
        /// malformed messages are logged and dropped.
        /// </summary>
        /// <param name="brokerMessage"></param>
        private NetMQMessage RequestTransform(NetMQMessage brokerMessage)
        {
            // Three-frame messages whose second frame IsMessageTransportType recognises are
            // transport control traffic: any reply from RespondToTransportMessage goes straight
            // onto the send queue, bypassing the request pipeline, and null is returned in place
            // of the message.
            if (brokerMessage.FrameCount == 3 && IsMessageTransportType(brokerMessage[1]))
            {
                var response = RespondToTransportMessage(brokerMessage);
                if (response != null)
                {
                    _sendQueue.Add(response);
                }
                //and just for clarity
                return null;
            }

            // Every other message must have exactly four frames, the layout PerformRequest
            // indexes; anything else, for example a two-frame message, is logged with its frame
            // count and contents and null is returned in place of it.
            if (!MatchesClientBrokerWorkerFrameCount(brokerMessage))
            {
                var errMessage = String.Format("AlveRia Worker: Malformed message received. Message contained an invalid number of frames (Had {0} but was expecting 3 or 4, message={1})", brokerMessage.FrameCount, brokerMessage.ToString());
                Logger.Error(errMessage);
                return null;
            }
            // A valid request is returned unchanged to the receive handler built in Start, which
            // was given the request queue.
            return brokerMessage;
        }

        /// <summary>
        /// This is a straight forward transform on the message.
        /// </summary>
        /// <param name="response"></param>
        private NetMQMessage ResponseTransform(Response<TMessageType> response)
        {
            // Runs on the single-thread response pipe; the reply uses the same frame order
            // PerformRequest reads: client id, request id, serialized message type, serialized
            // payload.
            var brokerMessage = new NetMQMessage(4);
            brokerMessage.Append(response.GetRequest().GetClientId());
            brokerMessage.Append(response.GetRequest().GetRequestId());
            brokerMessage.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(response.MessageType));
            brokerMessage.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(response.Message));
            return brokerMessage;
        }

        #endregion

        #region Start / Stop / Helpers

        /// <summary>
        /// Sets up queues and pipes, launches the poller task that creates the broker socket, waits
        /// until the socket has been connected or has failed, then queues READY; a second call
        /// while started only logs a warning.
        /// </summary>
        public override void Start()
        {
            lock (_startStopLock)
            {
                // _started is read and written only under _startStopLock, so concurrent Start and
                // Stop calls run one after another.
                if (_started)
                {
                    Logger.Warn("(AlveRia.Start) Worker - transport is already started");
                    return;
                }

                var brokerURL = ConstructConnectionUrl(_config.TransportProtocol, _config.Host, _config.WorkerPort);
                Logger.Info("Starting ZeroMQWorker transport listening on {0}://{1}:{2} (API)",
                    _config.TransportProtocol, _config.Host, _config.Port);

                // Fresh queues are created on each Start, so a restart does not reuse the queues
                // of an earlier run.
                _sendQueue = new BlockingCollectionShim<NetMQMessage>();
                _requestQueue = new BlockingCollectionShim<NetMQMessage>();

                // responseQueue is local: only the two pipes see it, joining PerformRequest's
                // output to ResponseTransform's input; Stop ends both pipes through their
                // cancellation tokens.
                var responseQueue = new BlockingCollectionShim<Response<TMessageType>>();
                _requestComputeToken = TransportUtils.StartMultiThreadPipe(
                    _requestQueue, PerformRequest, responseQueue);
                _responseEncodeToken = TransportUtils.StartSingleThreadPipe(
                    responseQueue, ResponseTransform, _sendQueue);

                // Subscribing before the socket exists means events raised early are placed on the
                // send queue and wait there for the send timer.
                _eventBinding.APIEvent += _eventBinding_APIEvent;


                // Handshake between Start and the poller task: Start holds socketBindMonitor while
                // starting the task, so the task blocks at its own lock until Monitor.Wait below
                // releases it, and its pulse cannot be missed.
                var socketBindMonitor = new object();
                var bindError = false;
                var socketsBound = false;

                lock (socketBindMonitor)
                {
                    // LongRunning asks the scheduler for a dedicated thread, as this task hosts
                    // the socket poller.
                    _pollerTask = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            //All sockets need to be created in this task do cross-threading violates
                            lock (socketBindMonitor)
                            {
                                try
                                {
                                    // NetMQ sockets are not thread-safe, so the socket is created
                                    // here on the thread that will poll it.
                                    _brokerSocket = new NetMQ.Sockets.DealerSocket();
                                    // A 50 ms linger caps how long unsent messages keep the socket
                                    // open once it is closed.
                                    _brokerSocket.Options.Linger = TimeSpan.FromMilliseconds(50);
                                    // The worker's Guid bytes become the dealer identity, which
                                    // the broker sees as the sender of this worker's messages.
                                    _brokerSocket.Options.Identity = _identity.ToByteArray();
                                    _brokerSocket.Connect(brokerURL);
                                }
                                catch (Exception)
                                {
                                    // Records the failure for Start before rethrowing; the rethrow
                                    // reaches the outer catch, which logs it, and the outer
                                    // finally terminates the socket.
                                    bindError = true;
                                    throw;
                                }
                                finally
                                {
                                    // Set in finally so Start is woken on failure as well as on
                                    // success; without it a failed Connect would leave Start
                                    // waiting forever.
                                    socketsBound = true;
                                    Monitor.Pulse(socketBindMonitor);
                                }
                            }

                            // Handlers are attached after the handshake lock is released, so Start
                            // may already be continuing; incoming frames pass through
                            // RequestTransform on their way to the request queue.
                            _brokerSocket.ReceiveReady +=
                                TransportUtils.GenerateSocketReceiveHandler(RequestTransform, _requestQueue,
                                    ReceiveTimeoutInSecs);
                            // The timer is given the socket and the send queue, with an interval
                            // argument of 50 and the 60-second send timeout.
                            var brokerSocketTimer = TransportUtils.GenerateSendTimer(_brokerSocket, _sendQueue, 50,
                                SendTimeoutInSecs);
                            // Kept in a field so Stop, on another thread, can stop this poller.
                            _poller = new NetMQPoller();
                            TransportUtils.LaunchSocketPoller(_poller, new[] { _brokerSocket }, new[]
                            {
                                brokerSocketTimer
                            },
                                () =>
                                {
                                    // The last callback sends BYE in the same shape as READY: two
                                    // empty frames, then the worker message string, but without
                                    // the process id.
                                    Logger.Info($"AlveRia Worker {_identity} sending BYE ");
                                    //send a client bye message
                                    _brokerSocket.SendMessage(new NetMQMessage {
                                        NetMQFrame.Empty,
                                        NetMQFrame.Empty,
                                        new NetMQFrame(GetWorkerMessageString(WorkerMessageType.Bye))
                                    });
                                });
                        }
                        catch (Exception e)
                        {
                            Logger.Error("Error while starting AlveRia Worker Transport Poller");
                            Logger.Error(e);
                        }
                        finally
                        {
                            // Runs whether LaunchSocketPoller returned or threw, and after a
                            // failed connect as well.
                            TransportUtils.TerminateSocketsSafely(_brokerSocket);
                        }

                    }, TaskCreationOptions.LongRunning);
                    // The loop re-checks socketsBound after each wakeup; Monitor.Wait releases
                    // socketBindMonitor, which lets the task enter its lock.
                    while (!socketsBound)
                        Monitor.Wait(socketBindMonitor);
                }

                // READY is queued only after a successful connect and sits on the send queue until
                // the poller's timer picks it up.
                if (!bindError)
                {
                    //MDPW_READY (which is an encode NetMQMessage with an EMPTY frame
                    Logger.Info("AlveRia Worker {0} sending READY ", _identity);
                    //READY requires special treatment due to process ID is appended to the message
                    var pid = Process.GetCurrentProcess().Id;
                    var readyMessage = new NetMQMessage {
                        NetMQFrame.Empty,
                        NetMQFrame.Empty,
                        new NetMQFrame(GetWorkerMessageString(WorkerMessageType.Ready))
                    };
                    // The process id is appended as one extra frame after the READY string, so
                    // READY has four frames where BYE has three.
                    readyMessage.Append(pid);
                    _sendQueue.Add(readyMessage);

                }

                // On failure the start is undone: the event subscription is removed, both pipes
                // are cancelled and _started stays false, so Start can be called again.
                if (bindError)
                {
                    _eventBinding.APIEvent -= _eventBinding_APIEvent;
                    _requestComputeToken.Cancel();
                    _responseEncodeToken.Cancel();
                    throw new Exception("Worker Transport failed to start due to binding errors");
                }
                _started = true;
            }
        }

        /// <summary>
        /// Upon receiving a response event from the server it will be forwarded to the broker via the send
        /// queue via this delegate method.
        /// </summary>
        private void _eventBinding_APIEvent(object sender, ServiceEvent<TMessageType, TEventType> serviceEvent)
        {
            // Runs on whatever thread raises APIEvent and only adds to the send queue, so the
            // socket is never touched from here; null events are ignored.
            if (serviceEvent != null)
            {
                var brokerMessage = new NetMQMessage(4);
                try
                {
                    // Event frames are the EVENT string, client id, request id, serialized event
                    // type and serialized payload; that makes five, so the 4 passed to the
                    // constructor is only an initial size.
                    brokerMessage.Append(GetWorkerMessageString(WorkerMessageType.Event));
                    brokerMessage.Append(serviceEvent.Request.GetClientId());
                    brokerMessage.Append(serviceEvent.Request.GetRequestId());
                    var eventType = ProtobufSerializer<TEventType, TEventType>.SerializeEventType(serviceEvent.EventType);
                    byte[] eventMessage = ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(serviceEvent.Message);
                    brokerMessage.Append(eventType);
                    brokerMessage.Append(eventMessage);
                    //add the outgoing message to the send queue
                    _sendQueue.Add(brokerMessage);
                }
                catch (Exception ex)
                {
                    // Logs at most the first three frames, which are whatever was appended before
                    // the failure; for example, if serializing the event type threw, they are the
                    // EVENT string, client id and request id.
                    Logger.Error("AlveRia Worker encountered a failure while handling API event. Error printed below; event message = " 
                        + ConstructMessageDescription(brokerMessage, 3));
                    Logger.Error(ex);
                }
            }
        }

        public override void Stop()
        {
            lock (_startStopLock)
            {
                // Only a started transport can be stopped; an extra call logs a warning and
                // returns.
                if (!_started)
                {
                    Logger.Warn("Attempt to Stop ZMQ transport in worker, but it was never started.");
                    return;
                }
                // Cleared first, inside the lock, so the transport counts as stopped even if a
                // later step throws.
                _started = false;
                Logger.Info($"Stopping ZeroMQ transport in worker {_identity}");


                try
                {
                    // Failures here are logged as warnings so that the unsubscribe, the pipe
                    // cancellation and the wait below still run.
                    TransportUtils.StopPoller(_poller);
                }catch(Exception e)
                {
                    Logger.Warn(e, "Tryign to stop poller in worker");
                }
                _eventBinding.APIEvent -= _eventBinding_APIEvent;
                _requestComputeToken.Cancel();
                _responseEncodeToken.Cancel();
                // Waits at most TERMINATION_TIMEOUT for the poller task; Stop returns after that
                // even if the task is still running.
                _pollerTask.Wait(TERMINATION_TIMEOUT);

            }
        }

        private string ConstructConnectionUrl(string protocol, string host, int port)
        {
            return protocol + "://" + host + ":" + port;
        }

        /// <summary>
        /// Renders frames as UTF-8 text in brackets for logs: with maxFrame 3, a five-frame message
        /// a,b,c,d,e gives "[ a, b, c...]" and a two-frame message a,b gives "[ a, b ]"; a null
        /// message gives "null" and one with no frames gives "[]".
        /// </summary>
        private static string ConstructMessageDescription(NetMQMessage msg, int maxFrame)
        {
            if (msg == null)
            {
                return "null";
            }
            if (msg.FrameCount == 0)
            {
                return "[]";
            }
            string str = "[ ";
            // When maxFrame equals FrameCount the else branch runs, so all frames are shown
            // without the ellipsis.
            if (maxFrame < msg.FrameCount)
            {
                for (int i = 0; i < maxFrame - 1; i++)
                {
                    str = str + Encoding.UTF8.GetString(msg[i].Buffer) + ", ";
                }
                str = str + Encoding.UTF8.GetString(msg[maxFrame - 1].Buffer) + "...]";
            }
            else
            {
                for (int i = 0, end = msg.FrameCount - 1; i < end; i++)
                {
                    str = str + Encoding.UTF8.GetString(msg[i].Buffer) + ", ";
                }
                str = str + Encoding.UTF8.GetString(msg.Last.Buffer) + " ]";
            }

            return str;
        }
        #endregion

        #region Error Generation

        /// <summary>
        /// Builds an error reply, using frames 1 and 2 of the given message as the client id and
        /// identity frames.
        /// </summary>
        private NetMQMessage MakeErrorForRequest(NetMQMessage toworkerMessage, TransportErrorType errorType, string message)
        {
            return MakeErrorMessage(toworkerMessage[1].Buffer, toworkerMessage[2].Buffer, errorType, message);
        }

        /// <summary>
        /// The error builder supplies both the payload and the message type it is sent as; the
        /// frames then follow the four-frame layout of ResponseTransform.
        /// </summary>
        private NetMQMessage MakeErrorMessage(byte[] clientId, byte[] identity, TransportErrorType errorType, string message)
        {
            TMessageType responseMessageType;
            var messagePayload = _errorBuilder.BuildError(errorType, message, out responseMessageType);
            var toworkerMessage = new NetMQMessage(4);
            toworkerMessage.Append(clientId);
            toworkerMessage.Append(identity);
            toworkerMessage.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(responseMessageType));
            toworkerMessage.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(messagePayload));
            return toworkerMessage;
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Exactly four frames is the request layout PerformRequest reads.
        /// </summary>
        private static bool MatchesClientBrokerWorkerFrameCount(NetMQMessage msg) => msg.FrameCount == 4;
        #endregion

        #region Readonly Variables

        /// <summary>
        /// Supplies the protocol, host and worker port for the broker connection.
        /// </summary>
        private readonly ZmqTransportConfig _config;
        /// <summary>
        /// Called concurrently from the threads of the multi-thread request pipe.
        /// </summary>
        private readonly ApiBinding<TMessageType, TSericeApi> _apiBinding;
        /// <summary>
        /// Subscribed in Start; unsubscribed in Stop or when Start fails.
        /// </summary>
        private readonly EventBinding<TMessageType, TEventType> _eventBinding;
        private readonly MessageValidator<TMessageType> _msgValidator;
        /// <summary>
        /// Used only by MakeErrorMessage, to produce error payloads and their message types.
        /// </summary>
        private readonly TransportErrorBuilder<TMessageType> _errorBuilder;

        #endregion

        #region Instance Variables

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Passed to the receive handler and to the send timer, respectively.
        /// </summary>
        private const int ReceiveTimeoutInSecs = 60;
        private const int SendTimeoutInSecs = 60;

        /// <summary>
        /// Shared outbound queue, filled by the response pipe, the event handler, transport replies
        /// and READY, and handed to the poller's send timer.
        /// </summary>
        private IBlockingCollection<NetMQMessage> _sendQueue;
        /// <summary>
        /// Filled through the socket receive handler and drained by the multi-thread request pipe.
        /// </summary>
        private IBlockingCollection<NetMQMessage> _requestQueue;

        /// <summary>
        /// Cancelling these ends the two pipes created in Start.
        /// </summary>
        private CancellationTokenSource _requestComputeToken;
        private CancellationTokenSource _responseEncodeToken;

        /// <summary>
        /// Created inside the poller task, not on the thread that calls Start.
        /// </summary>
        private NetMQSocket _brokerSocket;

        private Task _pollerTask;
        private NetMQPoller _poller;
        /// <summary>
        /// Guarded by _startStopLock.
        /// </summary>
        private bool _started;

        private readonly object _startStopLock = new object();

        /// <summary>
        /// Used as the socket identity bytes and in log lines.
        /// </summary>
        private readonly Guid _identity;

        #endregion
    }
}
