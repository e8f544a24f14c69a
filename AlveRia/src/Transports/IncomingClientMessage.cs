namespace AlveRia.Transports
{
    /// <summary>
    /// A little wrapper class to represent incoming messages because my mind hurts
    /// otherwise.
    /// </summary>
    public class IncomingClientMessage
    {
        /// <summary>
        /// A message sent from the worker to the client
        /// </summary>
        public byte[] MessageType;

        /// <summary>
        /// The message itself
        /// </summary>
        public byte[] Message;

        /// <summary>
        /// An id representing the <see cref="System.IObservable{T}"/> request
        /// </summary>
        public byte[] RequestId;

        /// <summary>
        /// An id representing the client they're from
        /// </summary>
        public byte[] ClientId;
    }
}
