namespace AlveRia.Transports
{
    /// <summary>
    /// A Request/Response is a meta data class over the raw NetMQ Message protocol
    /// </summary>
    public class Response<TMessageType>
    {
        // The original request
        private readonly Request<TMessageType> _request;

        /// <summary>
        /// The message type of the response (as designated by API)
        /// </summary>
        public TMessageType MessageType { get; set; }

        /// <summary>
        /// Response body
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>
        /// The message may be of type not in Message Meta file
        /// </remarks>
        public Response(Request<TMessageType> request, TMessageType messageType, object message)
        {
            _request = request;
            MessageType = messageType;
            Message = message;
        }

        /// <summary>
        /// Returns message type/requestId
        /// </summary>
        public override string ToString()
        {
            // This throws if the response was built with a null request.
            return MessageType + "/" + _request.GetRequestId();
        }

        /// <summary>
        /// Getter for inner Request object
        /// </summary>
        public Request<TMessageType> GetRequest()
        {
            return _request;
        }
    }
}
