/*
 * Adds a per-request event stream on top of the base request/response flow. A caller's callback
 * receives every event whose request id matches the pending request, until that request completes.
 * CancelableAPIRequest also listens on the client's EventReady event. It detaches from that event
 * in Complete, alongside the handlers the base request detaches. The timed variant blocks on the
 * returned task and turns a timeout, fault, cancellation or null result into a
 * MessageFailureException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AlveRiaClient
{
    public abstract class APIClient<TC, T1, T2, E> : Client<TC, T1, T2>
        where TC : ZeroMqAPIClient<T1, T2, E>
        where T1 : IFormattable
        where T2 : IFormattable
        where E : IFormattable
    {
        protected APIClient(TC client) : base(client)
        {
        }

        public string EventUrl { get { return _client.EventUrl; } }

        /// <summary>
        /// With no callback this is exactly the base overload, so no EventReady handler is
        /// attached. Otherwise the request object is built before Send so its handlers, events
        /// included, are listening when results for its id arrive.
        /// </summary>
        protected Task<T2> RequestAndResponse(T1 message, Action<E> onEventData, out string reqId, CancellationTokenSource cts = null, int? sendTimeoutInSec = null)
        {
            if (onEventData == null)
            {
                return RequestAndResponse(message, out reqId, cts, sendTimeoutInSec);
            }
            CancellationToken? token = null;
            if (cts != null)
            {
                token = cts.Token;
            }
            // The request's generated id is the key that both the response handlers and OnEvent
            // compare against incoming messages.
            var cancelable = new CancelableAPIRequest(_client, token, onEventData);
            reqId = cancelable.RequestId;
            var clientMessage = new ClientMessage<T1>(reqId, message, token, sendTimeoutInSec);
            _client.Send(clientMessage);
            return cancelable.ToTask();
        }

        protected T2 TimedRequestAndResponse(T1 message, Action<E> onEventData, out string requestId, int? timeoutInSec = null)
        {
            using (var cts = new CancellationTokenSource())
            {
                var task = RequestAndResponse(message, onEventData, out requestId, cts, timeoutInSec);

                // A null timeout maps to -1 ms, which WaitAny treats as an infinite wait.
                var timeout = timeoutInSec != null ? TimeSpan.FromSeconds(timeoutInSec.Value) : TimeSpan.FromMilliseconds(-1);
                // WaitAny returns -1 on timeout. Cancelling the source then triggers the token
                // registration from ToTask, which detaches the request's handlers before the
                // exception is thrown.
                if (Task.WaitAny(new Task[] { task }, timeout) < 0)
                {
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                    }
                    throw new MessageFailureException("Message timed out:" + message);
                }

                // Unlike the base version, a cancelled task is also reported here rather than
                // surfacing from task.Result.
                if (task.IsFaulted || task.IsCanceled)
                {
                    throw new MessageFailureException("Request:" + requestId + " type:" + message + " failed.", task.Exception);
                }

                var result = task.Result;
                if (result == null)
                {
                    throw new MessageFailureException("Request:" + requestId + " type:" + message + " failed with unkown error - no message body.");
                }

                return result;
            }
        }

        protected class CancelableAPIRequest : CancelableRequest
        {
            private readonly Action<E> _onEventData;

            public CancelableAPIRequest(TC client, CancellationToken? token, Action<E> onEventData) : base(client, token)
            {
                _onEventData = onEventData;
                client.EventReady += OnEvent;
            }

            private void OnEvent(object sender, MessageEventArgs<E> e)
            {
                // Once the token is cancelled, events for this request are silently dropped.
                if (IsCancelled())
                {
                    return;
                }

                if (_onEventData != null)
                {
                    var message = e.Message;
                    // Events for other requests share the same client event, so only a matching id
                    // is forwarded.
                    if (message.RequestId == _requestId)
                    {
                        _onEventData(message.Body);
                    }
                }
            }

            /// <summary>
            /// The base detach runs first, then the EventReady handler added in the constructor is
            /// removed.
            /// </summary>
            public override void Complete()
            {
                base.Complete();
                _client.EventReady -= OnEvent;
            }
        }
    }
}
