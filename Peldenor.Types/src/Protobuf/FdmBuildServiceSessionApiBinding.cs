/*
 * Binds the build service's protobuf message types to the generic session layer. The constructor
 * tells the base which MessageType values start, end and cancel sessions. The overrides build
 * start and cancel replies and pull session IDs and request IDs out of incoming messages.
 */
using AlveRia.Protobuf;
using NLog;
using Telnedex.Model;
using System.Collections.Generic;

namespace Peldenor.Types.Protobuf
{
    public class FdmBuildServiceSessionApiBinding : SessionApiBinding<MessageType>
    {
        readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public FdmBuildServiceSessionApiBinding()
            : base()
        {
            this.StartSessionRequestMsgType = MessageType.START_SESSION_REQ;
            this.StartSessionResponseMsgType = MessageType.START_SESSION_RESP;
            this.EndSessionRequestMsgType = MessageType.END_SESSION_REQ;
            // Broker and worker cancels share one request type, so a single CancelOperationRequest
            // shape serves both.
            this.BrokerCancelOperationRequestMsgType = MessageType.CANCEL_OPERATION_REQ;
            this.WorkerCancelOperationRequestMsgType = MessageType.CANCEL_OPERATION_REQ;
            this.CancelOperationResponseMsgType = MessageType.CANCEL_OPERATION_RESP;
        }
        /// <summary>
        /// The worker ID given here is sent back as the session ID.
        /// </summary>
        public override object BuildStartSessionResponse(string workerID)
        {
            _logger.Debug($"BuildStartSessionResponse() --- assigned worker ID = {workerID}");
            return new StartSessionResponse { sessionID = workerID };
        }

        /// <summary>
        /// Pulls sessionID out of the six request types listed; any other MessageType yields null.
        /// A message whose runtime type doesn't match its msgType throws InvalidCastException at
        /// the cast.
        /// </summary>
        public override string SessionIdOfMessage(MessageType msgType, object message)
        {
            string sessionID = null;

            switch (msgType)
            {
                case MessageType.START_SESSION_REQ:
                    sessionID = ((StartSessionRequest)(message)).sessionID;
                    break;

                case MessageType.END_SESSION_REQ:
                    sessionID = ((EndSessionRequest)(message)).sessionID;
                    break;

                case MessageType.GENERATE_CMB_REQ_NEW:
                    sessionID = ((GenerateCmbRequestNew)message).sessionID;
                    break;

                case MessageType.HEALTHCHECK_REQ:
                    sessionID = ((HealthCheckRequest)message).sessionID;
                    break;

                case MessageType.MERGE_CMBS_REQ:
                    sessionID = ((MergeCmbsRequest)message).sessionID;
                    break;
                case MessageType.AUTO_ORIENT_STL_REQ:
                    sessionID = ((AutoOrientStlRequest)message).sessionID;
                    break;
            }

            _logger.Debug($"SessionIdOfMessage() --- session ID = {sessionID}");

            return sessionID;
        }

        /// <summary>
        /// msgType is ignored; the message must be a CancelOperationRequest, or the cast throws.
        /// </summary>
        public override IEnumerable<string> ParseCancelOperationRequest(MessageType msgType, object message)
        {
            return ((CancelOperationRequest)(message)).requestIDs;
        }

        /// <summary>
        /// Builds a cancel request with no fields set.
        /// </summary>
        public override object BuildWorkerCancelOperationRequest()
        {
            return new CancelOperationRequest { };
        }

        /// <summary>
        /// Copies both ID sequences into the new response's lists; an empty sequence adds nothing.
        /// </summary>
        public override object BuildCancelOperationResponse(IEnumerable<string> cancelledIDs, IEnumerable<string> notFoundIDs)
        {
            var response = new CancelOperationResponse();
            response.cancelledIDs.AddRange(cancelledIDs);
            response.notFoundIDs.AddRange(notFoundIDs);
            return response;
        }
    }
}
