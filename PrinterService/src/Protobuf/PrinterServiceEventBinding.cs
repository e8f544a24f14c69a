/*
 * Closes the base EventBinding over MessageType and EventType, handing the event API straight to
 * it.
 */
using AlveRia;

namespace PrinterService.Protobuf
{
    public class PrinterServiceEventBinding : AlveRia.Protobuf.EventBinding<MessageType, EventType>
    {
        public PrinterServiceEventBinding(IPrinterServiceEventApi api) : base(api)
        {

        }
    }
}
