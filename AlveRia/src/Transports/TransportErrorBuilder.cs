using System;

namespace AlveRia.Transports
{
    /// <summary>
    /// Super-class responsible for building Transport error messages
    /// </summary>
    public abstract class TransportErrorBuilder<TMessageType> where TMessageType : struct, IConvertible
    {
        /// <summary>
        /// Build an error response (message + requestId)
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public abstract Response<TMessageType> BuildErrorResponse(Request<TMessageType> request,
            TransportErrorType errorType, string errorMsg);
        
        /// <summary>
        /// Build an error object to be serialized and sent along with requestId envelope
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public abstract object BuildError(TransportErrorType errorType, string errorMsg, out TMessageType messageType);
    }
}
