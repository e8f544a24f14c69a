/*
 * Tracks a session: refreshes it and returns its current identifier.
 */
namespace GathererRefactor.Util
{
    public interface ISessionService
    {
        void UpdateSession();
        string GetSessionId();
    }
}
