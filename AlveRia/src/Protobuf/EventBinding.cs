/*
 * Raises APIEvent with a ServiceEvent built from a request, an event type and a message whenever a
 * derived class calls OnAPIEvent.
 */
using System;

using AlveRia.Transports;

namespace AlveRia.Protobuf
{
    public class EventBinding<TMessageType, TEventType>
        where TEventType : struct, IConvertible
    {
        #region Data
        protected readonly IEventApi _api;

        /// <summary>
        /// The empty starting handler keeps the delegate non-null, so OnAPIEvent can invoke it
        /// without a null check.
        /// </summary>
        public event EventHandler<ServiceEvent<TMessageType, TEventType>> APIEvent = (sender, e) => { };
        #endregion Data

        #region Class Lifecycle
        public EventBinding(IEventApi api)
        {
            _api = api;
        }
        #endregion Class Lifecycle

        #region Event Handling
        protected virtual void OnAPIEvent(Request<TMessageType> request, TEventType type, dynamic message)
        {
            APIEvent(this, new ServiceEvent<TMessageType, TEventType>(request, type, message));
        }
        #endregion Event Handling
    }
}
