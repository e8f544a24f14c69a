/*
 * Serves printer API requests inside the same process. Each request is checked by the validator
 * and passed to the API binding, and the response is checked again before it is returned as an
 * already completed task. Start and Stop only flip a volatile flag: HandleRequest requires it to
 * be set, and IsConnected reports it. Event subscriptions go straight to the event binding, so
 * subscribers hear whatever that binding raises.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using AlveRia.Protobuf;
using AlveRia.Transports;

using PrinterService.Protobuf;

using NLog;
using PrinterService;
using PrinterService.Transports;

namespace PrinterServiceServer
{
    public class LocalProcessTransport : ITransport
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly PrinterServiceApiBinding _apiBinding;
        private readonly PrinterServiceEventBinding _eventBinding;
        private readonly PrinterServiceMessageValidator _validator;
        private readonly PrinterServiceTransportErrorBuilder _errorBuilder;

        /// <summary>
        /// Volatile so that a change made by Start or Stop on one thread is seen by HandleRequest
        /// on another. It stays false until Start is called.
        /// </summary>
        private volatile bool _started = false;

        /// <summary>
        /// Generated once per instance, so every log line from this transport carries the same
        /// identifier.
        /// </summary>
        private readonly string _clientId = Guid.NewGuid().ToString();

        public LocalProcessTransport(PrinterServiceApiBinding apiBinding,
            PrinterServiceEventBinding eventBinding,
            PrinterServiceMessageValidator validator,
            PrinterServiceTransportErrorBuilder errorBuilder)
        {
            _apiBinding = apiBinding;
            _eventBinding = eventBinding;
            _validator = validator;
            _errorBuilder = errorBuilder;
            
        }

        public string ClientId
        {
            get { return _clientId; }
        }

        /// <summary>
        /// Adding or removing a handler here changes the event binding's own subscriber list; this
        /// class keeps no handlers of its own.
        /// </summary>
        public event EventHandler<ServiceEvent<MessageType, EventType>> APIEvent
        {
            add { _eventBinding.APIEvent += value; }
            remove { _eventBinding.APIEvent -= value; }
        }


        public Task<Response<MessageType>> HandleRequest(Request<MessageType> request)
        {
            // Requests made before Start or after Stop fail with an exception rather than with an
            // error response.
            if (!_started)
            {
                throw new ArgumentException("Not started");
            }

            string requestId = request.GetRequestId();
            MessageType requestMessageType = request.GetMessageType();
            // The arguments are ordered type, request id, client, so {1} is the request id, {2}
            // the client and {0} the message type.
            Logger.Info("RECV MSG_ID {1} <== {2}: {0}", requestMessageType, requestId, ClientId);

            // We can't do much if the request is invalid as we cannot interpret it
            if (!_validator.ValidateMessage(requestMessageType, request.GetMessage()))
            {
                string errorMessage = $"An invalid request message of ID {requestId} and type {requestMessageType} was received from client {ClientId}";
                Logger.Error(errorMessage);
                // An invalid request never reaches the API binding; the caller gets an
                // InvalidRequest error response inside a completed task.
                return Task.FromResult(_errorBuilder.BuildErrorResponse(request, TransportErrorType.InvalidRequest, errorMessage));
            }

            // Reading Result blocks the calling thread until the binding finishes, so the whole
            // method runs synchronously despite returning a Task.
            Response<MessageType> rawResponse = _apiBinding.HandleRequest(request).Result;

            if (!_validator.ValidateMessage(rawResponse.MessageType, rawResponse.Message))
            {
                string errorMessage = $"An invalid response message of ID {requestId} and type {rawResponse.MessageType} was constructed for client {ClientId}";
                Logger.Error(errorMessage);

                // The error is built from the request that the raw response carries.
                Response<MessageType> errorResponse = _errorBuilder.BuildErrorResponse(rawResponse.GetRequest(), TransportErrorType.InvalidResponse, errorMessage);

                // Only the type and payload are overwritten, so the caller still receives the
                // original response object with its other properties kept.
                rawResponse.MessageType = errorResponse.MessageType;
                rawResponse.Message = errorResponse.Message;
            }

            Logger.Info("SEND MSG_ID {1} ==> {2}: {0}", rawResponse.MessageType, requestId, ClientId);

            return Task.FromResult(rawResponse);
        }

        public bool IsConnected {
            get { return _started; }
        }

        /// <summary>
        /// Only sets the flag and opens nothing, so Start and Stop can be called repeatedly.
        /// </summary>
        public override void Start()
        {
            _started = true;
        }

        public override void Stop()
        {
            _started = false;
        }
    }
}
