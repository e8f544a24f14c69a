/*
 * Holds the progress of an operation together with the request it belongs to; the base event args
 * receive the request, and only subclasses can reset the progress.
 */
using AlveRia.Transports;
using Telnedex.Model;

namespace PeldenorBuildService
{
    public class FdmBuildServiceEventArgs: ServiceEventArgs<MessageType>
    {
        public OperationProgress Progress { get; protected set; }

        public FdmBuildServiceEventArgs(
            OperationProgress progress
            , Request<MessageType> request
        ):base(request)
        {
            this.Progress = progress;
        }
    }
}
