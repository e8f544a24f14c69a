using System.Threading;

namespace AlveRia.Transports
{
    /// <summary>
    /// A Request/Response is a meta data class over the raw NetMQ Message protocol
    /// </summary>
    public class Request<TMessageType>
    {
        private readonly string _clientId;
        private readonly string _requestId;
        private readonly TMessageType _messageType;
        private readonly object _message;
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Constructor
        /// </summary>
        public Request(string clientId, string requestId, TMessageType messageType, object message)
        {
            _clientId = clientId;
            _requestId = requestId;
            _messageType = messageType;
            _message = message;
            // Every request owns its own cancellation source, and CancelRequest triggers it.
            _cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Returns message type/requestId
        /// </summary>
        public override string ToString()
        {
            // The format is messageType/requestId, for example "Login/42".
            return _messageType + "/" + _requestId;
        }

        /// <summary>
        /// Cancel Request
        /// </summary>
        public void CancelRequest()
        {
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Get request token
        /// </summary>
        public CancellationToken GetToken()
        {
            return _cancellationTokenSource.Token;
        }

        /// <summary>
        /// Get client ID
        /// </summary>
        public string GetClientId()
        {
            return _clientId;
        }

        /// <summary>
        /// Get request ID
        /// </summary>
        public string GetRequestId()
        {
            return _requestId;
        }

        /// <summary>
        /// Get request API (ENDPOINT - 'requestType')
        /// </summary>
        public TMessageType GetMessageType()
        {
            return _messageType;
        }

        /// <summary>
        /// Get request message
        /// </summary>
        public object GetMessage()
        {
            return _message;
        }
    }
}
