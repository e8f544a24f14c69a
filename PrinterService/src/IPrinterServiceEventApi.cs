using AlveRia;

namespace PrinterService
{
    /// <summary>
    /// The event side of the printer service, handed to <see cref="Protobuf.PrinterServiceEventBinding"/>.
    /// </summary>
    public interface IPrinterServiceEventApi : IEventApi
    {
    }
}
