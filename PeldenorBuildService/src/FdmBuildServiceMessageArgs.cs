/*
 * Pairs an operation message with its originating request; the base event args receive the
 * request, and only subclasses can replace the message after construction.
 */
using AlveRia.Transports;
using Telnedex.Model;

namespace PeldenorBuildService
{
    public class FdmBuildServiceMessageArgs : ServiceEventArgs<MessageType>
    {
        public OperationMessage Message { get; protected set; }

        public FdmBuildServiceMessageArgs(
            OperationMessage message
            , Request<MessageType> request
        ) : base(request)
        {
            this.Message = message;
        }
    }
}
