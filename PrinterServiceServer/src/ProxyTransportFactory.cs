/*
 * Builds a LocalProcessTransport from the bindings, validator and error builder it is given; the
 * config argument is required by the factory interface but is not read.
 */
using AlveRia.Config;
using PrinterService;
using PrinterService.Protobuf;
using PrinterService.Transports;

namespace PrinterServiceServer
{
  public class ProxyTransportFactory : TransportFactory<LocalProcessTransport>
  {
    public LocalProcessTransport CreateTransport(IServiceConfig config, 
        PrinterServiceApiBinding apiBinding,
        PrinterServiceEventBinding eventBinding,
        PrinterServiceMessageValidator validator,
        PrinterServiceTransportErrorBuilder errorBuilder)
    {
      return new LocalProcessTransport(apiBinding, eventBinding, validator, errorBuilder);
    }
  }
}
