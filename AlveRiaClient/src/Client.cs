/*
 * A facade over a ZeroMQ transport client that forwards connection state, settings and events to
 * the wrapped instance. It also turns a send into a Task that completes when the matching response
 * arrives. Each call creates a CancelableRequest with a fresh GUID id, which subscribes to the
 * client's response and failure events. The request then sends a ClientMessage carrying that id.
 * Whichever handler sees a matching id, or a cancellation, settles the task, after which the
 * request unsubscribes. TimedRequestAndResponse wraps this in a blocking wait with an optional
 * timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlveRia.Transports;

namespace AlveRiaClient
{
    public abstract class Client<TC, T1, T2> where TC : ZeroMqClient<T1, T2>
        where T1 : IFormattable
        where T2 : IFormattable
    {
        protected readonly TC _client;

        protected Client(TC client)
        {
            _client = client;
        }

        public string ClientId { get { return _client.ClientId; } }
        public bool IsClientConnected { get { return _client.IsClientConnected; } }
        public string ApiUrl { get { return _client.ApiUrl; } }
        public bool IsConnected { get { return _client.IsConnected; } }
        /// <summary>
        /// When true, a Disconnected event fails every pending request's task with
        /// MessageFailureException.
        /// </summary>
        public bool FailOnDisconnect { get { return _client.FailOnDisconnect; } set { _client.FailOnDisconnect = value; } }
        public bool CheckForExpiration { get { return _client.CheckForExpiration; } set { _client.CheckForExpiration = value; } }

        /// <summary>
        /// A timeout of 0 is passed straight through to the transport's Connect.
        /// </summary>
        public void Connect(int timeoutMS = 0)
        {
            _client.Connect(timeoutMS);
        }

        public void SetTimeout(int timeoutMS)
        {
            _client.SetTimeout(timeoutMS);
        }

        /// <summary>
        /// Each event accessor adds or removes the handler on the wrapped client, so subscribers
        /// attach to the transport's own event.
        /// </summary>
        public event EventHandler<ErrorEventArgs> Error
        {
            add
            {
                _client.Error += value;
            }
            remove
            {
                _client.Error -= value;
            }
        }

        public event EventHandler Connected
        {
            add
            {
                _client.Connected += value;
            }
            remove
            {
                _client.Connected -= value;
            }
        }

        public event EventHandler Disconnected
        {
            add
            {
                _client.Disconnected += value;
            }
            remove
            {
                _client.Disconnected -= value;
            }
        }

        public event EventHandler<MessageEventArgs<T1>> RequestSent
        {
            add
            {
                _client.RequestSent += value;
            }
            remove
            {
                _client.RequestSent -= value;
            }
        }

        public event EventHandler<MessageEventArgs<T1>> RequestFailed
        {
            add
            {
                _client.RequestFailed += value;
            }
            remove
            {
                _client.RequestFailed -= value;
            }
        }

        public event EventHandler<MessageEventArgs<T2>> ResponseFailed
        {
            add
            {
                _client.ResponseFailed += value;
            }
            remove
            {
                _client.ResponseFailed -= value;
            }
        }

        public void Disconnect()
        {
            _client.Disconnect();
        }

        public void Terminate()
        {
            _client.Terminate();
        }

        public bool CheckForChangeAndReconnectIfNeeded(ZmqTransportConfig config)
        {
            return _client.CheckForChangeAndReconnectIfNeeded(config);
        }

        /// <summary>
        /// The out id lets callers correlate later events or failures with this call. The token,
        /// when present, goes both into the pending request and into the message so either side can
        /// observe cancellation.
        /// </summary>
        protected Task<T2> RequestAndResponse(T1 message, out string requestId, CancellationTokenSource cts = null, int? sendTimeoutInSec = null)
        {
            CancellationToken? token = null;
            if (cts != null)
            {
                token = cts.Token;
            }
            // Constructing the request subscribes its handlers before Send, so a response for this
            // id already has a listener.
            var cancelable = new CancelableRequest(_client, token);
            requestId = cancelable.RequestId;
            var clientMessage = new ClientMessage<T1>(requestId, message, token, sendTimeoutInSec);

            _client.Send(clientMessage);
            return cancelable.ToTask();
        }

        protected T2 TimedRequestAndResponse(T1 message, out string requestId, int? timeoutInSec = null)
        {
            using (var cts = new CancellationTokenSource())
            {
                var task = RequestAndResponse(message, out requestId, cts, timeoutInSec);
                // A null timeout becomes -1 ms, which the wait handle treats as infinite.
                var timeout = timeoutInSec != null ? TimeSpan.FromSeconds(timeoutInSec.Value) : TimeSpan.FromMilliseconds(-1);
                // WaitOne returns false on timeout. The source is then cancelled so the token
                // registration detaches the request before throwing.
                if (!((IAsyncResult)task).AsyncWaitHandle.WaitOne(timeout))
                {
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                    }
                    throw new MessageFailureException("Message timed out:" + message + " requestId:" + requestId, task.Exception);
                }

                // The wait handle does not throw for a faulted task, so a faulted task is
                // checked explicitly and wrapped.
                if (task.IsFaulted)
                {
                    throw new MessageFailureException("Request:" + requestId + " type:" + message + " failed.", task.Exception);
                }

                // Result is read only after the fault check, so here the task either succeeded or
                // was cancelled.
                var result = task.Result;
                // A response with no data completes with default(T2). For reference types that is
                // null, so this reports it as a failure instead of returning null.
                if (result == null)
                {
                    throw new MessageFailureException("Request:" + requestId + " type:" + message + " failed with unkown error - no message body.");
                }

                return result;
            }
        }

        /// <summary>
        /// Owns one pending request: its id, its completion source and the event handlers tying it
        /// to the client. Complete runs only through the hooks ToTask installs, so a request whose
        /// ToTask is never called keeps its handlers attached to the client.
        /// </summary>
        protected class CancelableRequest
        {
            private readonly CancellationToken? _token;

            protected readonly TaskCompletionSource<T2> _tsc;
            protected readonly string _requestId;
            protected readonly TC _client;

            public CancelableRequest(TC client, CancellationToken? token)
            {
                // A new GUID per request keeps ids distinct across concurrent calls on the same
                // client.
                _requestId = Guid.NewGuid().ToString();
                _client = client;
                _token = token;
                _tsc = new TaskCompletionSource<T2>(TaskCreationOptions.None);

                _client.ResponseReady += OnMessage;
                _client.RequestFailed += OnRequestFailed;
                _client.ResponseFailed += OnResponseFailed;
                _client.Disconnected += OnDisconnected;
            }

            /// <summary>
            /// This handler checks neither request id nor cancellation: any disconnect affects all
            /// pending requests alike.
            /// </summary>
            private void OnDisconnected(object sender, EventArgs e)
            {
                var client = _client;
                if (client.FailOnDisconnect)
                {
                    _tsc.SetException(new MessageFailureException("Client Disconnected!"));
                }
            }

            private void OnResponseFailed(object sender, MessageEventArgs<T2> e)
            {
                // After cancellation, any failure event, even for another request id, fails this
                // task with OperationCanceledException carrying the token.
                if (IsCancelled())
                {
                    _tsc.SetException(new OperationCanceledException(_token.Value));
                    return;
                }

                var message = e.Message;
                if (message != null && message.RequestId == _requestId)
                {
                    _tsc.SetException(message.Exception);
                }
            }

            private void OnRequestFailed(object sender, MessageEventArgs<T1> e)
            {
                if (IsCancelled())
                {
                    _tsc.SetException(new OperationCanceledException(_token.Value));
                    return;
                }

                var message = e.Message;
                // Failure events are shared by all requests on the client, so a null message or a
                // different id is ignored.
                if (message != null && message.RequestId == _requestId)
                {
                    _tsc.SetException(message.Exception);
                }
            }

            public string RequestId { get { return _requestId; } }

            /// <summary>
            /// Cleanup is hooked twice: on token cancellation and on task completion. Either path
            /// detaches the handlers, whichever comes first.
            /// </summary>
            public Task<T2> ToTask()
            {
                if (_token != null)
                {
                    _token.Value.Register(Complete);
                }
                _tsc.Task.ContinueWith((t)=>Complete());
                return _tsc.Task;
            }

            protected bool IsCancelled()
            {
                return _token != null && _token.Value.IsCancellationRequested;
            }

            private void OnMessage(object sender, MessageEventArgs<T2> e)
            {
                // As with the failure handlers, once cancelled any response event settles this
                // task as cancelled, whatever its id.
                if (IsCancelled())
                {
                    _tsc.SetException(new OperationCanceledException(_token.Value));
                    return;
                }

                var message = e.Message;
                if (message.RequestId == _requestId)
                {
                    // An error response faults the task with the message's own exception.
                    if (message.IsError)
                    {
                        _tsc.SetException(message.Exception);
                        return;
                    }

                    // A body-less, error-free response completes successfully with default(T2)
                    // rather than faulting.
                    if (!message.HasData)
                    {
                        _tsc.SetResult(default(T2));
                        return;
                    }

                    _tsc.SetResult(message.Body);
                }
            }

            /// <summary>
            /// Virtual so subclasses can detach extra handlers; overrides are expected to call this
            /// base version.
            /// </summary>
            public virtual void Complete()
            {
                _client.ResponseReady -= OnMessage;
                _client.RequestFailed -= OnRequestFailed;
                _client.ResponseFailed -= OnResponseFailed;
                _client.Disconnected -= OnDisconnected;
            }
        }
    }
}
