using AlveRia.Transports;
using AlveRia.Util;

namespace AlveRia.Transports
{
    /// <summary>
    /// A Service event is an exposed event from the AlveRia following API specification
    /// </summary>
    public class ServiceEvent<TMessageType, TEventType>
    {
        /// <summary>
        /// EagleClient Meta data - most important is the EagleClient ID
        /// </summary>
        public Request<TMessageType> Request { get; protected set; }

        /// <summary>
        /// Event message type
        /// </summary>
        public TEventType EventType { get; protected set; }

        /// <summary>
        /// Generic Event message
        /// </summary>
        public object Message { get; protected set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceEvent(Request<TMessageType> request, TEventType eventType, object message)
        {
            // No arguments are validated, so Request and Message may be null.
            Request = request;
            EventType = eventType;
            Message = message;
        }
    }
}
