/*
 * Answers process questions by name through Process.GetProcessesByName, which takes the name
 * without its .exe extension.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace BootstrapperApp.Util
{
    /// <summary>
    /// Process checks by name; a copy in another Windows session counts as another user's.
    /// </summary>
    public class ProcessManager : IProcessManager
    {
        public bool IsRunning(string procName)
        {
            return Process.GetProcessesByName(procName).Any();
        }

        public bool IsRunningForAnotherUser(string procName)
        {
            int ourSession = Process.GetCurrentProcess().SessionId;
            return Process.GetProcessesByName(procName).Any(p => p.SessionId != ourSession);
        }

        public bool WaitForExit(string procName, int timeoutMs)
        {
            // One deadline is shared by all matches. With 5000 ms, if the first process exits
            // after 3000 the second gets about 2000. Once the deadline passes, each wait gets 0
            // and only checks whether the process has exited.
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            foreach (var process in Process.GetProcessesByName(procName))
            {
                var left = Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds);
                if (!process.WaitForExit(left))
                {
                    return false;
                }
            }
            // Finding no matching process also counts as all exited.
            return true;
        }

        public void KillProcess(string procName, int timeoutMs)
        {
            foreach (var process in Process.GetProcessesByName(procName))
            {
                process.Kill();
                // Each kill gets its own full timeout, so n processes can take up to n times
                // timeoutMs.
                process.WaitForExit(timeoutMs);
            }
        }
    }
}
