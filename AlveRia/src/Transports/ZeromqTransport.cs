/*
 * Exposes a service over ZeroMQ: a router socket takes in four-frame API messages and a publisher
 * socket sends service events. Inbound frames are decoded into requests on the poller thread and
 * placed on a request queue. Several worker threads turn requests into responses, and one thread
 * encodes responses into a send queue. Timers on the same poller drain the send queue and the
 * event queue into their sockets. Start and Stop are serialized by one lock, and each Start builds
 * fresh queues, pipes and sockets.
 */
using Metrics;
using Newtonsoft.Json;
using NLog;
using NetMQ;
using NetMQ.Sockets;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AlveRia.Protobuf;
using System.Net.Sockets;
using AlveRia.Config;
using AlveRia.Serializers;

namespace AlveRia.Transports
{
    public class ZeromqTransport<TMessageType, TEventType, TServiceApi> : ITransport
        where TMessageType : struct, IConvertible
        where TEventType : struct, IConvertible
        where TServiceApi : IServiceApi
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Frame layout for API traffic: client identity, message ID, message type, serialized
        /// body; the router socket supplies the identity frame.
        /// </summary>
        private const int ValidApiMessageFrameCount = 4;

        private readonly ZmqTransportConfig _config;
        private readonly ApiBinding<TMessageType, TServiceApi> _apiBinding;
        private readonly EventBinding<TMessageType, TEventType> _eventBinding;
        private readonly MessageValidator<TMessageType> _msgValidator;
        private readonly TransportErrorBuilder<TMessageType> _errorBuilder;

        private IBlockingCollection<Request<TMessageType>> _requestQueue;
        private IBlockingCollection<Response<TMessageType>> _responseQueue;
        private CancellationTokenSource _requestComputeToken;
        private CancellationTokenSource _responseEncodeToken;
        private IBlockingCollection<NetMQMessage> _eventQueue;
        private IBlockingCollection<NetMQMessage> _sendQueue;

        private NetMQSocket _apiSocket;
        private NetMQSocket _eventSocket;

        private NetMQPoller _poller;
        private Task _pollerTask;

        /// <summary>
        /// Guarded by _startStopLock; set only after both sockets are bound, and cleared at the
        /// start of Stop.
        /// </summary>
        private bool _started;

        private readonly MetricsContext _metricsCtx;

        /// <summary>
        /// Makes Start and Stop exclusive, so a Stop cannot run while Start is still creating
        /// queues and waiting for the sockets to bind.
        /// </summary>
        private readonly object _startStopLock = new object();

        /// <summary>
        /// Inits the transport. Does *not* start the transport (subscribe/bind ZMQ ports). Call Start() to begin listening
        /// </summary>
        /// <param name="apiBinder"></param>
        /// <param name="eventBinder"></param>
        /// <param name="config"></param>
        /// <param name="msgValidator"></param>
        /// <param name="errorBuilder"></param>
        public ZeromqTransport(ZmqTransportConfig config,
                               ApiBinding<TMessageType, TServiceApi> apiBinder,
                               EventBinding<TMessageType, TEventType> eventBinder,
                               MessageValidator<TMessageType> msgValidator,
                               TransportErrorBuilder<TMessageType> errorBuilder)
        {
            _config = config;
            _apiBinding = apiBinder;
            _eventBinding = eventBinder;
            _msgValidator = msgValidator;
            _errorBuilder = errorBuilder;

            // The request queue created in Start reports through this context under the name
            // RequestQueue.
            _metricsCtx = Metric.Context("ZeromqTransport");
        }

        /// <summary>
        /// Runs on the poller thread for each received message; a null result means no Request is
        /// produced from that message.
        /// </summary>
        private Request<TMessageType> RequestTransform(NetMQMessage message)
        {
            // type byte will be the third frame of normal messages
            if (message.FrameCount == ValidApiMessageFrameCount && IsMessageTransportType(message[2]))
            {
                // The identity frame is taken off so the transport-level handler sees only the
                // remaining three frames, then pushed back onto any reply so the router can route
                // it to the sender.
                var identity = message.Pop();
                var response = RespondToTransportMessage(message);
                if (response != null)
                {
                    response.Push(identity);
                    _sendQueue.Add(response);
                }
                return null;
            }

            // Checked after the transport-type test because that test only reads frame 2 when
            // exactly four frames exist.
            if (message.FrameCount != ValidApiMessageFrameCount)
            {
                string err = $"Malformed message received. Message contained an invalid number of frames (Had {message.FrameCount} but was "
                                   + $"expecting {ValidApiMessageFrameCount} message= {message})";
                Logger.Error(err);
                return null;
            }

            string clientId = Encoding.UTF8.GetString(message[0].ToByteArray(false));
            string msgId = Encoding.UTF8.GetString(message[1].ToByteArray(false));

            TMessageType messageType = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessageType(message[2].ToByteArray(false));

            dynamic apiMessage = ProtobufSerializer<TMessageType, TEventType>.DeserializeMessage(messageType,
                                                                                                 message[3].ToByteArray(false));

            Logger.Info("RECV MSG_ID {1} <== {2}: {0}", messageType, msgId, clientId);

            // Built before validation so the error builder has the client and message IDs to
            // address an error reply.
            Request<TMessageType> request = new Request<TMessageType>(clientId, msgId, messageType, apiMessage);

            if (!_msgValidator.ValidateMessage(messageType, apiMessage))
            {
                string error = $"An invalid protobuf request message of ID {msgId} and type {messageType} was received "
                                  + $"from client {clientId}";
                Logger.Error(error);

                Response<TMessageType> errorMessage = _errorBuilder.BuildErrorResponse(request, TransportErrorType.InvalidRequest, error);

                // The error reply skips the request handlers and goes straight to the response
                // pipe, where ResponseTransform encodes and routes it like any other response.
                _responseQueue.Add(errorMessage);
                return null;
            }

            return request;
        }

        /// <summary>
        /// Runs on the single response-encoding thread; its result goes to the send queue that the
        /// API socket timer drains.
        /// </summary>
        private NetMQMessage ResponseTransform(Response<TMessageType> response)
        {
            // Validate outgoing response message
            if (!_msgValidator.ValidateMessage(response.MessageType, response.Message))
            {
                string error = $"An invalid protobuf response message of type {response.MessageType} was constructed";
                Logger.Error(error);

                Response<TMessageType> errorResponse = _errorBuilder.BuildErrorResponse(response.GetRequest(), 
                                                                                        TransportErrorType.InvalidResponse, 
                                                                                        error);

                // The invalid payload is swapped in place for the error payload while the original
                // request is kept, so the client still gets a reply with its own message ID.
                response.MessageType = errorResponse.MessageType;
                response.Message = errorResponse.Message;
            }

            NetMQMessage message = new NetMQMessage(ValidApiMessageFrameCount);
            byte[] messageType = ProtobufSerializer<TMessageType, TEventType>.SerializeMessageType(response.MessageType);
            string msgId = response.GetRequest().GetRequestId();
            string clientId = response.GetRequest().GetClientId();

            dynamic responseMessage = response.Message;

            Logger.Info("SEND MSG_ID {1} ==> {2}: {0}", response.MessageType, msgId, clientId);

            // Frames mirror the request layout, with the client identity first so the router
            // socket delivers the reply to that client.
            message.Append(clientId);
            message.Append(msgId);
            message.Append(messageType);
            message.Append(ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(responseMessage));

            return message;
        }

        /// <summary>
        /// Starts the ZeroMQ transport. All start-up exceptions that occur are thrown synchronously. Runtime exceptions
        /// are logged and result in the transport shutting down.
        /// </summary>
        public override void Start()
        {
            lock (_startStopLock)        // needs to be nonreentrant 
            {
                if (_started)
                {
                    Logger.Warn("transport is already started");
                    return;
                }

                Logger.Info("Start ZeroMQ transport listening on {0}://{1}:"
                                 +"{2} (API), port {3} (Events)", _config.TransportProtocol, _config.Host, 
                                                                  _config.Port, _config.EventPort);

                // The queues chain into pipes: requests feed the multi-threaded handler pipe,
                // which blocks on each HandleRequest result and fills the response queue; the
                // single-thread encoder then fills the send queue.
                _requestQueue = new BlockingCollectionShim<Request<TMessageType>>(_metricsCtx, "RequestQueue");
                _responseQueue = new BlockingCollectionShim<Response<TMessageType>>();
                _eventQueue = new BlockingCollectionShim<NetMQMessage>();
                _sendQueue = new BlockingCollectionShim<NetMQMessage>();

                // Subscribed before binding so events raised during start-up are queued; it is
                // removed again on a bind error or in Stop.
                _eventBinding.APIEvent += _eventBinding_APIEvent;

                // spawn worker threads to handle requests
                _requestComputeToken = TransportUtils.StartMultiThreadPipe<Request<TMessageType>, Response<TMessageType>>(_requestQueue,
                                                                                                                           (entry) => _apiBinding.HandleRequest(entry.Value).Result,
                                                                                                                           _responseQueue);

                // encode responses and send back to clients
                _responseEncodeToken = TransportUtils.StartSingleThreadPipe<Response<TMessageType>, NetMQMessage>(_responseQueue,
                                                                                                                     ResponseTransform,
                                                                                                                     _sendQueue);

                // spawn thread to handle queue polling
                object socketBindMonitor = new object();
                // Handshake flags shared with the poller task. Start holds socketBindMonitor while
                // launching the task, so the task cannot bind until Monitor.Wait releases the
                // lock.
                bool socketsBound = false;
                bool bindError = false;


                lock (socketBindMonitor)
                {
                    _pollerTask = Task.Factory.StartNew(() =>
                    {
                    try
                    {
                        lock (socketBindMonitor)
                        {
                            try
                            {
                                // bind sockets and ports
                                _apiSocket = new RouterSocket();
                                _apiSocket.Bind(ConstructConnectionUrl());

                                _eventSocket = new PublisherSocket();
                                // On a PUB socket, messages beyond this high watermark for a
                                // subscriber are dropped rather than blocking the publisher.
                                _eventSocket.Options.SendHighWatermark = 1000;
                                _eventSocket.Bind(ConstructEventConnectionUrl());
                            }
                            catch (Exception)
                            {
                                // Recorded before the finally block pulses, so Start sees the
                                // error as soon as it wakes.
                                bindError = true;
                                throw;
                            }
                            finally
                            {
                                // Set even when binding fails; otherwise Start would wait forever
                                // for a pulse.
                                socketsBound = true;
                                Monitor.Pulse(socketBindMonitor);
                            }
                        }

                        // modifies request queue in-place
                        _apiSocket.ReceiveReady += TransportUtils.GenerateSocketReceiveHandler(RequestTransform, _requestQueue);

                        // Add poller to check queues for new messages
                        NetMQTimer[] timers = new NetMQTimer[]
                                                        {
                                            TransportUtils.GenerateSendTimer(_apiSocket, _sendQueue, 200),
                                            TransportUtils.GenerateSendTimer(_eventSocket, _eventQueue, 200)
                                                        };

                        // Sockets and timers run on one poller so all socket I/O stays on this
                        // thread.
                        NetMQSocket[] sockets = {_apiSocket, _eventSocket};
                        _poller = new NetMQPoller();
                        // Keeps this long-running task busy for as long as the poller runs, which
                        // ends through Stop or an exception.
                        TransportUtils.LaunchSocketPoller(_poller, sockets, timers);
                    }
                    catch (Exception e)
                    {
                        ZeromqTransport<TMessageType, TEventType, TServiceApi>.Logger.Error("Error while starting AlveRia Transport Poller");
                        Logger.Error(e);
                    }
                    finally
                    {
                        // Runs once the poller has returned or binding has failed, so the sockets
                        // are closed on every exit path of the task.
                        TransportUtils.TerminateSocketsSafely(_apiSocket, _eventSocket);
                    }
                    }, TaskCreationOptions.LongRunning);

                    // Guards against waking before the flag is set, so Start continues only after
                    // the bind attempt has finished.
                    while (!socketsBound)
                    {
                        Monitor.Wait(socketBindMonitor);
                    }
                }

                // The task's own exception is only logged, so the bind failure reaches the caller
                // here: the event subscription and both pipes are undone and _started stays false.
                if (bindError)
                {
                    _eventBinding.APIEvent -= _eventBinding_APIEvent;
                    _requestComputeToken.Cancel();
                    _responseEncodeToken.Cancel();
                    throw new Exception("Transport failed to start due to binding errors");
                }
            

                _started = true;
            }
        }

        /// <summary>
        /// Raised from the service's event binding. Each event is framed like an API message, but
        /// with the event type in the third frame, then queued for the publisher timer.
        /// </summary>
        private void _eventBinding_APIEvent(object sender, ServiceEvent<TMessageType, TEventType> serviceEvent)
        {
            // _eventSocket is null until the first Start has bound it, so events raised earlier
            // are dropped.
            if (_eventSocket != null && serviceEvent != null)
            {
                NetMQMessage message = new NetMQMessage(ValidApiMessageFrameCount);

                // Subscribers filter on the prefix of the first frame, which here is the client ID
                // of the originating request.
                message.Append(serviceEvent.Request.GetClientId());
                message.Append(serviceEvent.Request.GetRequestId());

                byte[] messageType = ProtobufSerializer<TEventType, TEventType>.SerializeEventType(serviceEvent.EventType);
                byte[] messageBytes = ProtobufSerializer<TMessageType, TEventType>.SerializeMessage(serviceEvent.Message);

                message.Append(messageType);
                message.Append(messageBytes);

                _eventQueue.Add(message);
            }
        }

        /// <summary>
        /// Shuts the transport down. Returns when processes are shutdown or TERMINATION_TIMEOUT elapses
        /// </summary>
        public override void Stop()
        {
            lock (_startStopLock)
            {
                if (!_started)
                {
                    Logger.Warn("transport is not started");
                    return;
                }
                // Cleared first so a later Start can run even if a shutdown step below throws.
                _started = false;

                Logger.Info("Stopping ZeroMQ transport");

                // Unsubscribing first stops new events from entering the event queue while the
                // poller is shutting down.
                _eventBinding.APIEvent -= _eventBinding_APIEvent;

                try
                {
                    // cancel socket poller.
                    TransportUtils.StopPoller(_poller);
                }
                catch (Exception e)
                {
                    Logger.Warn(e, "Tryign to stop poller");
                }
                // Stopping the poller lets the poller task reach its finally block and close the
                // sockets; cancelling the tokens ends the request and response pipe threads.
                _requestComputeToken.Cancel();
                _responseEncodeToken.Cancel();

                // Waits up to the timeout; if the task has not finished by then, Stop still
                // returns.
                _pollerTask.Wait(TERMINATION_TIMEOUT);
            }
        }

        private string ConstructConnectionUrl()
        {
            return $"{_config.TransportProtocol}://{_config.Host}:{_config.Port}";
        }
        /// <summary>
        /// Same as the API address, but with EventPort in place of Port.
        /// </summary>
        private string ConstructEventConnectionUrl()
        {
            return $"{_config.TransportProtocol}://{_config.Host}:{_config.EventPort}";
        }
    }
}
