/*
 * Provides a small Echo service that the transport, broker, client and metrics tests share. It
 * includes the message and event enums, a protobuf Text body, the serializer type map, a
 * validator, an error builder, API and event bindings, a counting metric and a free-port helper.
 * EchoSerializer.Initialize must run before anything is serialized, because it fills the static
 * type map, so each test calls it first. Errors travel as Text bodies of type ERROR whose text
 * begins with the error type name, and tests match them by that prefix.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AlveRia;
using AlveRia.Config;
using AlveRia.Protobuf;
using AlveRia.Serializers;
using AlveRia.ServiceMetrics;
using AlveRia.Transports;
using ProtoBuf;

namespace AlveRia.Tests
{
    // A minimal service on the AlveRia bindings: ECHO replies with its text and raises one PROGRESS
    // event for the request first.
    public enum EchoMessageType { ECHO_REQ = 1, ECHO_RESP = 2, ERROR = 9 }

    public enum EchoEventType { PROGRESS = 1 }

    [ProtoContract]
    public class Text
    {
        /// <summary>
        /// Field tag 1. A Text built without text sends no field, so it deserializes with text
        /// null, which is what EchoValidator rejects.
        /// </summary>
        [ProtoMember(1)] public string text { get; set; }
    }

    public class EchoSerializer : ProtobufSerializer<EchoMessageType, EchoEventType>
    {
        public static void Initialize()
        {
            // Assigns a static map used by every caller of the base serializer, including direct
            // ProtobufSerializer calls. Each call installs an equal map, so repeated calls from
            // several tests leave the same result.
            MessageTypeMapper = new Dictionary<EchoMessageType, Type>
            {
                { EchoMessageType.ECHO_REQ, typeof(Text) },
                { EchoMessageType.ECHO_RESP, typeof(Text) },
                { EchoMessageType.ERROR, typeof(Text) }
            };
        }
    }

    public class EchoValidator : MessageValidator<EchoMessageType>
    {
        public EchoValidator()
        {
            // Only ECHO_REQ is checked, and it fails when text is null; responses and errors
            // always pass.
            MessageValidationMapper = new Dictionary<EchoMessageType, Func<dynamic, bool>>
            {
                { EchoMessageType.ECHO_REQ, m => m.text != null },
                { EchoMessageType.ECHO_RESP, m => true },
                { EchoMessageType.ERROR, m => true }
            };
        }
    }

    public class EchoErrorBuilder : TransportErrorBuilder<EchoMessageType>
    {
        public override Response<EchoMessageType> BuildErrorResponse(Request<EchoMessageType> request, TransportErrorType errorType, string errorMsg)
        {
            var error = BuildError(errorType, errorMsg, out var type);
            return new Response<EchoMessageType>(request, type, error);
        }

        /// <summary>
        /// The body is the error type name, a colon and the message: InvalidRequest with message
        /// "x" gives "InvalidRequest:x", which tests match by prefix.
        /// </summary>
        public override object BuildError(TransportErrorType errorType, string errorMsg, out EchoMessageType messageType)
        {
            messageType = EchoMessageType.ERROR;
            return new Text { text = errorType + ":" + errorMsg };
        }
    }

    // No sessions: every request goes to the next free worker.
    public class EchoSessionBinding : SessionApiBinding<EchoMessageType>
    {
    }

    /// <summary>
    /// Has no members of its own: GetMetrics, which the metrics test calls, comes from
    /// ServiceManager.
    /// </summary>
    public class EchoService : ServiceManager, IEventApi
    {
    }

    public class EchoEventBinding : EventBinding<EchoMessageType, EchoEventType>
    {
        public EchoEventBinding(EchoService api) : base(api)
        {
        }

        /// <summary>
        /// Raises a PROGRESS event tied to the request, which is how subscribers receive the client
        /// identity and request id with it.
        /// </summary>
        public void Progress(Request<EchoMessageType> request, string text) => OnAPIEvent(request, EchoEventType.PROGRESS, new Text { text = text });
    }

    public class EchoApiBinding : ApiBinding<EchoMessageType, EchoService>
    {
        private readonly EchoEventBinding _events;

        /// <summary>
        /// The name becomes the metrics context, as the metrics test shows by passing
        /// "MetricsTest".
        /// </summary>
        public EchoApiBinding(EchoService api, EchoEventBinding events, string name = "EchoService") : base(api, name)
        {
            _events = events;
        }

        /// <summary>
        /// Every message type gets the same counting metric.
        /// </summary>
        public override IRequestMetric CreateMetric(Metrics.MetricsContext context, EchoMessageType messageType) => new CountingMetric(context);

        /// <summary>
        /// ECHO_REQ is the only handled message type.
        /// </summary>
        protected override IDictionary<EchoMessageType, Func<Request<EchoMessageType>, Task<Response<EchoMessageType>>>> ApiMap()
        {
            return new Dictionary<EchoMessageType, Func<Request<EchoMessageType>, Task<Response<EchoMessageType>>>>
            {
                { EchoMessageType.ECHO_REQ, Echo }
            };
        }

        /// <summary>
        /// The event is raised before any delay or reply, so it always precedes the answer. For
        /// "sleep 800", Substring(6) yields "800", Echo waits 800 ms, then returns the whole text.
        /// </summary>
        private async Task<Response<EchoMessageType>> Echo(Request<EchoMessageType> request)
        {
            var text = ((Text)request.GetMessage()).text;
            _events.Progress(request, "working on " + text);
            if (text.StartsWith("sleep "))
            {
                await Task.Delay(int.Parse(text.Substring(6)));
            }
            return new Response<EchoMessageType>(request, EchoMessageType.ECHO_RESP, new Text { text = text });
        }
    }

    // Counts the requests handled, in the metrics context of their message type.
    public class CountingMetric : IRequestMetric
    {
        private readonly Metrics.Meter _requests;

        public CountingMetric(Metrics.MetricsContext context)
        {
            _requests = context.Meter("Requests", Metrics.Unit.Requests);
        }

        /// <summary>
        /// No timing scope: the metric counts requests only.
        /// </summary>
        public IDisposable Start() => null;

        /// <summary>
        /// Marks the meter once for each request the binding reports as finished.
        /// </summary>
        public void End() => _requests.Mark();

        public void Exception(Exception e)
        {
        }
    }

    public static class Ports
    {
        /// <summary>
        /// Port 0 makes the OS choose each port. Index 0 is the client port, 1 the event port and 2
        /// the worker port, and the listeners are stopped so the transports can bind them.
        /// </summary>
        public static ZmqTransportConfig Localhost()
        {
            // All three listeners are held open together, so the three ports differ.
            var listeners = new[] { new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0) };
            var ports = new int[3];
            for (var i = 0; i < 3; i++)
            {
                listeners[i].Start();
                ports[i] = ((IPEndPoint)listeners[i].LocalEndpoint).Port;
            }
            foreach (var listener in listeners)
            {
                listener.Stop();
            }
            return new ZmqTransportConfig { TransportProtocol = "tcp", Host = "127.0.0.1", Port = ports[0], EventPort = ports[1], WorkerPort = ports[2] };
        }
    }
}
