/*
 * Lets Server build any transport type from one config and the shared bindings. Out variance lets
 * a factory of a derived transport be used where a base transport is expected.
 */
using AlveRia.Config;
using AlveRia.Transports;
using PrinterService;
using PrinterService.Protobuf;
using PrinterService.Transports;

namespace PrinterServiceServer
{
  public interface TransportFactory<out TTransportType> where TTransportType : ITransport
  {
    TTransportType CreateTransport(IServiceConfig config, 
        PrinterServiceApiBinding apiBinding,
        PrinterServiceEventBinding eventBinding,
        PrinterServiceMessageValidator validator,
        PrinterServiceTransportErrorBuilder errorBuilder);
  }
}
