using NetMQ;
using NetMQ.Core;
using NetMQ.Core.Utils;
using NetMQ.Sockets;
using Newtonsoft.Json;
using System.Collections.Concurrent;

namespace AlveRia.Transports
{
    /// <summary>
    /// The type of errors that can be reported by a transport
    /// </summary>
    public enum TransportErrorType
    {
        /// <summary>
        /// Errors a transport can report back to a client through the error builder.
        /// </summary>
        InvalidRequest,
        InvalidResponse,
        FailedRequest,
        InterruptedSession,
        CancelledRequest
    }
}
