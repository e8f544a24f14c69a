/*
 * Appends timestamped lines to a log file and echoes each one to the console. AutoFlush writes
 * every line through at once, so nothing stays buffered in the writer.
 */
using System;
using System.IO;

namespace WindowsInstallHelper
{
    class Logger
    {
        StreamWriter log;

        public Logger(string logFile)
        {
            log = new StreamWriter(logFile, true);
            log.AutoFlush = true;
        }

        public void Log(string message)
        {
            string logMessage = $"{DateTime.Now.ToUniversalTime().ToString("yyyy-M-d HH:mm:ss.ffff")}: {message}";

            Console.WriteLine(logMessage);
            log.WriteLine(logMessage);
        }
    }
}
