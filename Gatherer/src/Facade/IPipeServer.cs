/*
 * Declares a listen call and a setter for the configuration and error tracker.
 */
using GathererRefactor.Configuration;

namespace Gatherer.Facade {
    public interface IPipeServer {
        void Listen();
        void SetConfiguration(IConfig configuration, IErrorTracker errorTracker);
    }
}
