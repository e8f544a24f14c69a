using System;

namespace AlveRia.Transports
{
    /// <summary>
    /// Event arguments carrying the request that raised the event
    /// </summary>
    public class ServiceEventArgs<TMessageType> : EventArgs
    {
        /// <summary>
        /// Request that raised the event
        /// </summary>
        public Request<TMessageType> Request { get; protected set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceEventArgs(Request<TMessageType> request)
        {
            // The request is stored as given, and null is accepted.
            Request = request;
        }
    }
}
