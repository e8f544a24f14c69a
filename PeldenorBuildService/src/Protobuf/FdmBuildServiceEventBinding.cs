/*
 * Binds build manager events to the protobuf event channel: progress and message events are passed
 * to the base OnAPIEvent with their request, an event type and their payload.
 */
using AlveRia.Protobuf;
using Telnedex.Model;

namespace PeldenorBuildService.Protobuf
{
    public class FdmBuildServiceEventBinding : EventBinding<MessageType, EventType>
    {
        public FdmBuildServiceEventBinding(FdmBuildManager api) : base(api)
        {
            api.OperationProgress += delegate(object s, FdmBuildServiceEventArgs e)
            { OnAPIEvent(e.Request, EventType.ProgressEvent, e.Progress); };

            api.OperationMessage += delegate(object s, FdmBuildServiceMessageArgs e)
            { OnAPIEvent(e.Request, EventType.MessageEvent, e.Message); };
        }
    }
}
