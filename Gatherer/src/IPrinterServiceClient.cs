/*
 * Declares a single Connect call returning a disposable printer service connection.
 */
namespace Gatherer {
    public interface IPrinterServiceClient {
        IPrinterServiceConnection Connect();
    }
}
