/*
 * Serves as the base for mapping session and cancel-operation handling onto a protocol's
 * message-type enum. Properties name the message type used for each session or cancel request and
 * response. The virtual builders and parsers return null unless a subclass overrides them. The
 * protected constructor means only subclasses can be created.
 */
using System;
using System.Collections.Generic;

namespace AlveRia.Protobuf
{
    public class SessionApiBinding<TMessageType> where TMessageType : struct, IConvertible
    {
        protected SessionApiBinding()
        {
        }

        public TMessageType StartSessionRequestMsgType { get; set; }
        public TMessageType StartSessionResponseMsgType { get; set; }
        public TMessageType EndSessionRequestMsgType { get; set; }
        public TMessageType BrokerCancelOperationRequestMsgType { get; set; }
        public TMessageType WorkerCancelOperationRequestMsgType { get; set; }
        public TMessageType CancelOperationResponseMsgType { get; set; }

        public virtual object BuildStartSessionResponse(string workerId)
        {
            return null;
        }

        public virtual string SessionIdOfMessage(TMessageType msgType, object message)
        {
            return null;
        }

        public virtual IEnumerable<string> ParseCancelOperationRequest(TMessageType msgType, object message)
        {
            return null;
        }

        public virtual object BuildWorkerCancelOperationRequest()
        {
            return null;
        }

        public virtual object BuildCancelOperationResponse(IEnumerable<string> cancelledIDs,
            IEnumerable<string> notFoundIDs)
        {
            return null;
        }
    }
}
