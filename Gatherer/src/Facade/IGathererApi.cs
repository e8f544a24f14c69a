/*
 * Declares an on-demand run, with an optional printer serial, and an interval start.
 */
namespace Gatherer.Facade
{
    public interface IGathererApi
    {
        void RunGathererOnDemand(string printerSerial = null);
        void StartGathererProcessInAnInterval();
    }
}
