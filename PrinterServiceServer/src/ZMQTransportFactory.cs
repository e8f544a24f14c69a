/*
 * Builds a ZeroMQ transport typed on the printer message, event and API types. It passes the
 * bindings, validator and error builder through unchanged.
 */
using AlveRia.Config;
using AlveRia.Transports;
using PrinterService;
using PrinterService.Protobuf;
using PrinterService.Transports;

namespace PrinterServiceServer
{
  public class ZMQTransportFactory : TransportFactory<ZeromqTransport<MessageType, EventType, IPrinterServiceApi>>
  {
    public ZeromqTransport<MessageType, EventType, IPrinterServiceApi> CreateTransport(IServiceConfig config, 
        PrinterServiceApiBinding apiBinding,
        PrinterServiceEventBinding eventBinding,
        PrinterServiceMessageValidator validator,
        PrinterServiceTransportErrorBuilder errorBuilder)
    {
      // Unlike the local-process factory, this one reads the config; its ZmqTransport section is
      // handed to the transport constructor as it is.
      return new ZeromqTransport<MessageType, EventType, IPrinterServiceApi>(config.ZmqTransport, 
          apiBinding, 
          eventBinding, 
          validator, 
          errorBuilder);
    }
  }
}
