/*
 * A request or response message keyed by request id. It carries a body plus optional cancellation
 * token, timeout and failure. The creation time is fixed in UTC ticks so IsExpired can compare it
 * against the timeout. The exception can be set after construction by Fail, Expire or Cancelled.
 * Each of these is a locked write that turns IsError on and HasData off.
 */
using System;
using System.Threading;

namespace AlveRiaClient
{
    public class ClientMessage<T> : Message<T> where T : IFormattable
    {
        private readonly long _created;
        private readonly CancellationToken? _token;
        private readonly int? _timeoutInSec;

        private readonly string _requestId;
        private readonly T _body;
        private Exception _exception;
        private readonly object _errorLock = new object();

        /// <summary>
        /// Delegates with a null exception, so messages built this way start as non-error.
        /// </summary>
        public ClientMessage(string requestId, T body, CancellationToken? token, int? timeoutInSec = null) : this(requestId, body, null, token, timeoutInSec)
        {
            
        }

        public ClientMessage(string requestId, T body, Exception exception, CancellationToken? token = null, int? timeoutInSec = null)
        {
            _created = DateTime.UtcNow.Ticks;
            _requestId = requestId;
            _body = body;
            Exception = exception;
            _token = token;
            _timeoutInSec = timeoutInSec;
        }

        public long Created { get { return _created; } }
        public int? TimeoutInSec { get { return _timeoutInSec; } }

        public bool IsExpired
        {
            get
            {
                if (_timeoutInSec == null)
                {
                    return false;
                }
                // Expired once more than the timeout has elapsed since creation. With 30 seconds,
                // a message created at tick T is expired when now minus 30 seconds is greater than
                // T.
                return DateTime.UtcNow.Ticks - TimeSpan.FromSeconds(_timeoutInSec.Value).Ticks > _created;
            }
        }

        public bool IsCancellationRequested
        {
            get
            {
                if (_token != null)
                {
                    return _token.Value.IsCancellationRequested;
                }
                return false;
            }
        }

        public string RequestId { get { return _requestId; } }

        public bool IsError { get { return Exception != null; } }

        public T Body { get { return _body; } }

        /// <summary>
        /// A null body or any recorded failure means no data, even if the other is present.
        /// </summary>
        public bool HasData { get { return _body != null && Exception == null; } }

        public Exception Exception
        {
            get
            {
                // The lock lets one thread fail or expire a message while another reads IsError or
                // HasData.
                lock (_errorLock)
                {
                    return _exception;
                }
            }
            private set
            {
                lock (_errorLock)
                {
                    _exception = value;
                }
            }
        }

        public void Fail(Exception exception)
        {
            Exception = exception;
        }

        public void Expire()
        {
            Exception = new OperationCanceledException("Expired");
        }

        public void Cancelled()
        {
            // With a token, the exception carries that token. Without one, it only carries a plain
            // message.
            Exception = _token != null ? new OperationCanceledException(_token.Value) : new OperationCanceledException("Cancelled");
        }
    }
}
