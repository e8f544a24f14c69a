/*
 * Checks for running processes and starts new ones through IProcess. Each start is logged first.
 * Start failures are rethrown with the path, and the arguments if any, in the message.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;

namespace Gatherer.Facade
{
    public class ProcessService : IProcess
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool Exists(string processName)
        {
            // Process.GetProcessesByName takes the friendly name without path or extension. The
            // method returns true when at least one matching process is running.
            return Process.GetProcessesByName(processName).Length != 0;
        }

        public bool StartProcess(string path)
        {
            log.Info("Starting process:" + path);
            try
            {
                // With UseShellExecute false, the path is launched as an executable instead of
                // being opened through the shell, and CreateNoWindow suppresses a console window.
                Process proc = new Process
                {
                    StartInfo = {FileName = path, CreateNoWindow = true, UseShellExecute = false}
                };
                // Only Process.Start's boolean result leaves this method; the Process object
                // itself is not returned to the caller.
                return proc.Start();
            }
            catch (Exception e)
            {
                // Any start failure, such as a missing executable, is wrapped in a new exception
                // that names the path and keeps the original as its inner exception.
                throw new Exception("Failed to start process at path: " + path, e);
            }
        }

        public bool StartProcess(string path, string arguments)
        {
            log.Info("Starting process:" + path + " with args " + arguments);
            try
            {
                Process proc = new Process()
                {
                    StartInfo = { FileName = path, CreateNoWindow = true, UseShellExecute = false, Arguments = arguments }
                };
                return proc.Start();
            }
            catch (Exception e)
            {
                throw new Exception("Failed to start process at path: " + path + " with args " + arguments, e);
            }
        }
    }
}
