/*
 * Checks and waits on processes by name and can kill one; waiting and killing both take a timeout
 * in milliseconds.
 */
namespace BootstrapperApp
{
    public interface IProcessManager
    {
        bool IsRunning(string procName);
        bool IsRunningForAnotherUser(string procName);
        bool WaitForExit(string procName, int timeoutMs);
        void KillProcess(string procName, int timeoutMs);
    }
}
