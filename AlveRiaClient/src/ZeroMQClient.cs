/*
 * A dealer-socket request client built around one NetMQ poller thread plus two dispatch tasks.
 * Send puts messages into a bounded queue. On SendReady the poller thread takes one message, sends
 * it and posts the outcome to a processed queue. On ReceiveReady it deserializes one reply into a
 * received queue. Two long-running tasks drain those queues and raise the public events, so
 * subscribers run off the poller thread. A monitor on the socket tracks link state. The expected
 * order is construct, Connect, Send, Disconnect, and finally Terminate, which stops the poller and
 * completes the queues so the tasks end.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading.Tasks;
using AlveRia.Transports;
using NetMQ;
using NetMQ.Monitoring;
using NetMQ.Sockets;

namespace AlveRiaClient
{
    public class ZeroMqClient<T1, T2>
        where T1 : IFormattable
        where T2 : IFormattable
    {
        /// <summary>
        /// Zero means no extra wait: OnReceive uses _timeout as its receive timeout in
        /// milliseconds, and Connect only overrides it with positive values.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 0;

        #region Public events

        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// Connected and Disconnected fire on the poller thread, and Send raises RequestFailed on
        /// the caller's thread; the other message events come from the dispatch tasks.
        /// </summary>
        public event EventHandler<MessageEventArgs<T2>> ResponseReady = (sender, args) => { };
        public event EventHandler<MessageEventArgs<T1>> RequestSent = (sender, args) => { };
        public event EventHandler<MessageEventArgs<T1>> RequestFailed = (sender, args) => { };
        public event EventHandler<MessageEventArgs<T2>> ResponseFailed = (sender, args) => { };
        public event EventHandler<ErrorEventArgs> Error = (sender, args) => { };
        public event EventHandler Connected = (sender, args) => { };
        public event EventHandler Disconnected = (sender, args) => { };
        #endregion

        protected readonly MessageSerializer<T1> _serializer;
        protected readonly MessageDeserializer<T2> _deserializer;

        protected readonly NetMQPoller _poller;
        protected readonly DealerSocket _apiSocket;
        protected readonly NetMQMonitor _monitor;

        /// <summary>
        /// _failOnDisconnect and _checkForExpiration are set by callers and read on the poller
        /// thread in GetMessageToSend. _connected mirrors the monitor's socket events and can
        /// differ from _clientConnected, which only tracks the Connect and Disconnect calls.
        /// </summary>
        private volatile bool _failOnDisconnect;
        private volatile bool _checkForExpiration;
        private volatile bool _connected;

        /// <summary>
        /// This bounded queue is filled by Send and drained by OnSend. It may be shared between
        /// clients, in which case _ownSendQueue is false and this client never completes it.
        /// </summary>
        protected readonly ZeroMqClientQueue<T1> _sendQueue;

        private readonly bool _ownSendQueue;
        /// <summary>
        /// Each item pairs a message with the exception that occurred, or null. Poller handlers put
        /// items here and the matching dispatch task consumes them.
        /// </summary>
        private readonly BlockingCollection<Tuple<Message<T2>, Exception>> _recievedMessagesQueue;
        private readonly BlockingCollection<Tuple<Message<T1>, Exception>> _processedMessagesQueue;
        /// <summary>
        /// Milliseconds GetMessageToSend waits for each item; the poller thread is blocked for that
        /// time.
        /// </summary>
        private readonly int _checkForSendTimeout;

        /// <summary>
        /// Service API URL.
        /// </summary>
        protected string _apiUrl;

        /// <summary>
        /// Service timeout, which determines how much to wait for messages to arrive
        /// </summary>
        protected volatile int _timeout;

        /// <summary>
        /// Does client think it's connected?
        /// </summary>
        protected volatile bool _clientConnected;

        public string ClientId { get; private set; }

        /// <summary>
        /// Creates and owns a queue bounded by the config's send high watermark.
        /// </summary>
        public ZeroMqClient(ZmqTransportConfig config, MessageSerializer<T1> serializer,
            MessageDeserializer<T2> deserializer)
            : this(config, new ZeroMqClientQueue<T1>(config.SendHighWatermark), true, serializer, deserializer)
        {
        }

        public ZeroMqClient(ZmqTransportConfig config, ZeroMqClientQueue<T1> queue, bool ownSendQueue,
            MessageSerializer<T1> serializer, MessageDeserializer<T2> deserializer)
        {
            _checkForSendTimeout = config.CheckForSendTimeout;
            _ownSendQueue = ownSendQueue;
            _serializer = serializer;
            _deserializer = deserializer;

            // A new GUID per instance, used both as the socket identity and in the monitor's
            // inproc endpoint.
            ClientId = Guid.NewGuid().ToString();

            _poller = new NetMQPoller();
            _sendQueue = queue;
            _recievedMessagesQueue = new BlockingCollection<Tuple<Message<T2>, Exception>>();
            _processedMessagesQueue = new BlockingCollection<Tuple<Message<T1>, Exception>>();

            _apiUrl = ConstructConnectionUrl(config);
            _apiSocket = new DealerSocket();
            _apiSocket.Options.Identity = Encoding.UTF8.GetBytes(ClientId);

            if (config.Linger != null)
            {
                // Linger is read as milliseconds; when it is unset the socket keeps its default.
                _apiSocket.Options.Linger = TimeSpan.FromMilliseconds((int)config.Linger);
            }

            // The socket's send high watermark equals the queue capacity, so a queue of 1000 also
            // caps the socket at 1000 pending messages.
            _apiSocket.Options.SendHighWatermark = _sendQueue.Size;
            _poller.Add(_apiSocket);

            // The monitor's inproc address includes the client id, so each client in one process
            // binds its own endpoint.
            _monitor = new NetMQMonitor(_apiSocket, $"inproc://zeromqclientmonitor-{ClientId}.inproc",
                SocketEvents.Connected | SocketEvents.Disconnected);
            // This is a static event, so every instance adds its own console-logging handler.
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // Drains processed sends. If an exception is present, the message is failed and
            // RequestFailed is raised. Otherwise IsError chooses between RequestFailed and
            // RequestSent, which also covers the cancelled and expired messages posted by
            // GetMessageToSend.
            Task.Factory.StartNew(() =>
                {
                    while (!_processedMessagesQueue.IsCompleted)
                    {
                        try
                        {
                            // Take blocks until an item arrives. Once CompleteAdding has been
                            // called and the collection is empty, it throws
                            // InvalidOperationException, and the filtered catch turns that into a
                            // loop exit.
                            var tuple = _processedMessagesQueue.Take();
                            if (tuple != null)
                            {
                                var message = tuple.Item1;
                                var exception = tuple.Item2;

                                if (exception != null)
                                {
                                    OnMessageFailed(message, exception, "Send failed");
                                    RequestFailed(this, new MessageEventArgs<T1>(message));
                                }
                                else if (message != null)
                                {
                                    if (message.IsError)
                                    {
                                        RequestFailed(this, new MessageEventArgs<T1>(message));
                                    }
                                    else
                                    {
                                        RequestSent(this, new MessageEventArgs<T1>(message));
                                    }
                                }
                                else
                                {
                                    // When both items are null, OnMessageFailed falls through to
                                    // FireError, producing a MessageFailureException with no inner
                                    // exception.
                                    OnMessageFailed(message, exception, "Unknown recieve error");
                                    RequestFailed(this, new MessageEventArgs<T1>(message));
                                }
                            }
                        }
                        catch (InvalidOperationException) when (_processedMessagesQueue.IsCompleted)
                        {
                            // IsCompleted == true
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Any other exception, including one thrown by a subscriber's handler,
                            // is reported and the loop keeps draining.
                            FireError(ex, $"Failed to dispatch failed messages");
                        }
                    }
                },
                TaskCreationOptions.LongRunning);

            // Drains received messages the same way. A deserialized message raises ResponseReady,
            // and a failure raises ResponseFailed after OnMessageFailed. A null message means
            // receive or deserialization threw first, so it surfaces as an Error event instead.
            Task.Factory.StartNew(() =>
                {
                    while (!_recievedMessagesQueue.IsCompleted)
                    {
                        try
                        {
                            var tuple = _recievedMessagesQueue.Take();
                            if (tuple != null)
                            {
                                var message = tuple.Item1;
                                var exception = tuple.Item2;

                                if (exception != null)
                                {
                                    OnMessageFailed(message, exception, "ReceiveReady failed");
                                    ResponseFailed(this, new MessageEventArgs<T2>(message));
                                }
                                else if (message != null)
                                {
                                    ResponseReady(this, new MessageEventArgs<T2>(message));
                                }
                                else
                                {
                                    OnMessageFailed(message, exception, "Unknown response error");
                                    ResponseFailed(this, new MessageEventArgs<T2>(message));
                                }
                            }
                        }
                        catch (InvalidOperationException) when (_recievedMessagesQueue.IsCompleted)
                        {
                            // IsCompleted == true
                            break;
                        }
                        catch (Exception ex)
                        {
                            FireError(ex, $"Failed to dispatch response messages");
                        }
                    }
                },
                TaskCreationOptions.LongRunning);

            // Runs the poller, which blocks until Terminate stops it. All socket and monitor
            // handlers execute on this task's thread.
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        _poller.Run();
                    }
                    catch (Exception ex)
                    {
                        FireError(ex, "Error running poller");
                    }
                },
                TaskCreationOptions.LongRunning);
        }

        #region Public API

        /// <summary>
        /// Whether or not to cancel requests instead of sending them
        /// while the socket is disconnected
        /// </summary>
        public bool FailOnDisconnect
        {
            get => _failOnDisconnect;
            set => _failOnDisconnect = value;
        }

        /// <summary>
        /// Whether or not to check a request against its Expiry value
        /// and fail it when it have expired
        /// </summary>
        public bool CheckForExpiration
        {
            get => _checkForExpiration;
            set => _checkForExpiration = value;
        }

        public bool IsClientConnected => _clientConnected;

        public bool IsConnected => _connected;

        /// <summary>
        /// Sets connection timeout for client-server pair
        /// to the specified number of milliseconds to wait for the messages.
        /// </summary>
        /// <param name="timeoutMS"></param>
        public void SetTimeout(int timeoutMS)
        {
            // Both branches store the argument, and OnReceive uses it as the receive timeout in
            // milliseconds; for example, 250 lets each receive wait up to 250 ms.
            if (timeoutMS == DEFAULT_TIMEOUT)
            {
                _timeout = DEFAULT_TIMEOUT;
            }
            else
            {
                _timeout = timeoutMS; // Millisecond timeout      
            }
        }

        /// <summary>
        /// Throws ArgumentException when already connected. timeoutMS only replaces the stored
        /// timeout when it is positive, so Connect() keeps a value set earlier by SetTimeout;
        /// Disconnect resets it to zero.
        /// </summary>
        public virtual void Connect(int timeoutMS = DEFAULT_TIMEOUT)
        {
            CheckConnected();

            Connect(_apiUrl);

            if (timeoutMS > DEFAULT_TIMEOUT)
            {
                _timeout = timeoutMS;
            }

            // This flag is set right after the socket connect call, so IsClientConnected can be
            // true before the monitor reports the link through IsConnected.
            _clientConnected = true;
        }

        public virtual void Disconnect()
        {
            CheckDisconnected();

            Disconnect(_apiUrl);
            _timeout = DEFAULT_TIMEOUT;
            _clientConnected = false;
        }

        /// <summary>
        /// Handlers are attached here and removed in Disconnect(string), so each connect/disconnect
        /// cycle leaves no duplicate subscriptions.
        /// </summary>
        protected virtual void Connect(string address)
        {
            _monitor.Connected += onConnected;
            _monitor.Disconnected += OnDisconnected;

            _apiSocket.ReceiveReady += OnReceive;
            _apiSocket.SendReady += OnSend;

            try
            {
                // A monitor that is already attached throws InvalidOperationException, which is
                // ignored so repeated connects proceed.
                _monitor.AttachToPoller(_poller);
            }
            catch (InvalidOperationException)
            {
                // Already attached
            }

            _poller.Add(_apiSocket);
            _apiSocket.Connect(address);
        }

        protected virtual void Disconnect(string address)
        {
            try
            {
                _monitor.DetachFromPoller();
            }
            catch (InvalidOperationException)
            {
                // Already detached
            }

            _poller.Remove(_apiSocket);
            _apiSocket.Disconnect(address);

            _apiSocket.SendReady -= OnSend;
            _apiSocket.ReceiveReady -= OnReceive;

            _monitor.Connected -= onConnected;
            _monitor.Disconnected -= OnDisconnected;
        }

        protected void CheckConnected()
        {
            if (_clientConnected)
            {
                throw new ArgumentException("Client is already connected!");
            }
        }

        protected void CheckDisconnected()
        {
            if (!_clientConnected)
            {
                throw new ArgumentException("Client is already disconnected!");
            }
        }

        /// <summary>
        /// Shutdown order is: disconnect if the caller had connected, stop the poller so no handler
        /// runs, then complete the queues so both dispatch tasks exit once they are empty. Only
        /// after that are the monitor and socket released.
        /// </summary>
        public virtual void Terminate()
        {
            if (_clientConnected)
            {
                Disconnect(_apiUrl);
            }

            if (_poller.IsRunning)
            {
                _poller.Stop();
            }

            ShutdownQueues();
            _monitor.Dispose();
            _apiSocket.Close();
        }

        /// <summary>
        /// Guards _apiUrl, and the subclass's event URL, between the URL getters and the update in
        /// CheckForChangeAndReconnectIfNeeded.
        /// </summary>
        protected readonly object _apiUrlLock = new object();

        public string ApiUrl
        {
            get
            {
                lock(_apiUrlLock)
                {
                    return _apiUrl;
                }
            }
        }

        protected virtual void UpdateUrl(ZmqTransportConfig config)
        {
            _apiUrl = ConstructConnectionUrl(config);
        }

        protected virtual bool IsConfigurationChanged(ZmqTransportConfig config)
        {
            var newConfigUrl = ConstructConnectionUrl(config);
            return !string.Equals(newConfigUrl, _apiUrl, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reconnects client if transport configuration have been changed
        /// </summary>
        /// <param name="config">Cconfiguration to check against</param>
        /// <returns></returns>
        public bool CheckForChangeAndReconnectIfNeeded(ZmqTransportConfig config)
        {
            // Uses the protected Disconnect and Connect(string) overloads, so _clientConnected and
            // _timeout are left untouched. The disconnect runs before UpdateUrl so the sockets
            // leave the endpoints they joined, and the reconnect then uses the new URL. Returns
            // true whenever the URL changed, even if the client was not connected.
            if (IsConfigurationChanged(config))
            {
                var wasConnected = _clientConnected;
                if (wasConnected)
                {
                    Disconnect(_apiUrl);
                }

                lock (_apiUrlLock)
                {
                    UpdateUrl(config);
                }

                if (wasConnected)
                {
                    Connect(_apiUrl);
                }

                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// A shared send queue stays open; only a queue this client created is completed.
        /// </summary>
        private void ShutdownQueues()
        {
            if (_ownSendQueue)
            {
                _sendQueue.CompleteAdding();
            }

            _processedMessagesQueue.CompleteAdding();
            _recievedMessagesQueue.CompleteAdding();
        }

        /// <summary>
        /// Waits on the queue as long as Add allows. If that times out, the message is expired and
        /// RequestFailed is raised synchronously on the caller's thread before returning false.
        /// </summary>
        public bool Send(Message<T1> message)
        {
            if (_sendQueue.Add(message))
            {
                return true;
            }

            message.Expire();
            RequestFailed(this, new MessageEventArgs<T1>(message));
            return false;
        }

        private void onConnected(object sender, NetMQMonitorSocketEventArgs e)
        {
            _connected = true;
            Connected(this, null);
        }

        private void OnDisconnected(object sender, NetMQMonitorSocketEventArgs e)
        {
            _connected = false;
            Disconnected(this, null);
        }

        /// <summary>
        /// SendReady handler on the poller thread. It sends at most one message per call and queues
        /// the outcome for the dispatch task instead of raising events here.
        /// </summary>
        private void OnSend(object sender, NetMQSocketEventArgs e)
        {
            if (!_sendQueue.IsCompleted)
            {
                var msg = GetMessageToSend();
                if (msg != null)
                {
                    try
                    {
                        e.Socket.SendMessage(_serializer.ToNetMqMessage(msg), msg.TimeoutInSec);
                        AddToProcessedQueue(msg, null);
                    }
                    catch (Exception ex)
                    {
                        // The exception travels with the message, so the dispatch task raises
                        // RequestFailed for it.
                        msg.Fail(ex);
                        AddToProcessedQueue(msg, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Skips past cancelled and expired messages, posting each one as processed, until it finds
        /// one to send. Returns null when a take times out after _checkForSendTimeout ms, when
        /// checking a message throws, or once the queue is completed. For example, with
        /// FailOnDisconnect on and the monitor not yet reporting a connection, every queued message
        /// is cancelled until the queue empties and the take times out.
        /// </summary>
        private Message<T1> GetMessageToSend()
        {
            while (!_sendQueue.IsCompleted)
            {
                Message<T1> msg = null;

                // Check for First
                if (_sendQueue.TryTake(out msg, _checkForSendTimeout))
                {
                    try
                    {
                        // Cancellation is checked first, so a message that is both cancelled and
                        // expired is reported as cancelled.
                        if (msg.IsCancellationRequested || (_failOnDisconnect && !_connected)) 
                        {
                            msg.Cancelled();
                            AddToProcessedQueue(msg, null);
                        }
                        else if (_checkForExpiration && msg.IsExpired)
                        {
                            msg.Expire();
                            AddToProcessedQueue(msg, null);
                        }
                        else
                        {
                            return msg;
                        }
                    }
                    catch (Exception ex)
                    {
                        AddToProcessedQueue(msg, ex);
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Items offered after shutdown are dropped.
        /// </summary>
        private void AddToProcessedQueue(Message<T1> msg, Exception exception)
        {
            if (!_processedMessagesQueue.IsCompleted)
            {
                _processedMessagesQueue.Add(new Tuple<Message<T1>, Exception>(msg, exception));
            }
        }

        /// <summary>
        /// ReceiveReady handler on the poller thread; it receives one message, waiting up to
        /// _timeout ms.
        /// </summary>
        private void OnReceive(object sender, NetMQSocketEventArgs e)
        {
            if (!_recievedMessagesQueue.IsCompleted)
            {
                Message<T2> msg = null;
                try
                {
                    var netMqMessage = e.Socket.ReceiveMessage(TimeSpan.FromMilliseconds(_timeout));
                    msg = _deserializer.FromNetMqMessage(netMqMessage);
                    _recievedMessagesQueue.Add(new Tuple<Message<T2>, Exception>(msg, null));
                }
                catch (InvalidOperationException)
                {
                    //IsCompleted == true
                }
                catch (Exception ex)
                {
                    // msg is still null if receive or deserialization threw, so the dispatch task
                    // reports through Error instead of failing a message.
                    _recievedMessagesQueue.Add(new Tuple<Message<T2>, Exception>(msg, ex));
                }
            }
        }

        /// <summary>
        /// Attaches the exception to the message when there is one; otherwise it raises Error with
        /// the exception wrapped in a MessageFailureException carrying the given text.
        /// </summary>
        protected void OnMessageFailed<TM>(Message<TM> msg, Exception exception, string message)
            where TM : IFormattable
        {
            if (msg != null)
            {
                msg.Fail(exception);
            }
            else
            {
                FireError(exception, message);
            }
        }

        protected void FireError(Exception ex)
        {
            var args = new ErrorEventArgs(ex);
            Error(this, args);
        }

        protected void FireError(Exception ex, string message)
        {
            var args = new ErrorEventArgs(new MessageFailureException(message, ex));
            Error(this, args);
        }

        protected void FireMessageError(string message)
        {
            var args = new ErrorEventArgs(new MessageFailureException(message));
            Error(this, args);
        }

        private static string ConstructConnectionUrl(ZmqTransportConfig config)
        {
            return $"{config.TransportProtocol}://{config.Host}:{config.Port}";
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Console.WriteLine("*** Background task threw exception: {0}", e);
        }
    }
}
