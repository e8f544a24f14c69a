/*
 * Event-argument and exception types shared by the client layers. They carry an error, a request
 * or response message, or a request failure.
 */
using System;
using System.Collections.Concurrent;
using AlveRia.Transports;
using AlveRiaClient.Config;
using NetMQ;
using NetMQ.Sockets;

namespace AlveRiaClient
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public class MessageEventArgs<T> : EventArgs where T : IFormattable
    {
        /// <summary>
        /// The setter is protected so only subclasses can replace the carried message.
        /// </summary>
        public Message<T> Message { get; protected set; }

        public MessageEventArgs(Message<T> message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Thrown by the timed request helpers for timeouts, faults and empty results, with the cause
    /// as the inner exception when there is one.
    /// </summary>
    public class MessageFailureException : Exception
    {
        public MessageFailureException(string message) : base(message)
        {

        }

        public MessageFailureException(string message, Exception inner) : base(message, inner)
        {

        }
    }
}
