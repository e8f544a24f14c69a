using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BootstrapperApp
{
    /// <summary>
    /// Writes to the Burn engine's log once Init has handed over the engine's log call; messages
    /// before that are dropped.
    /// </summary>
    public static class Log
    {
        private static Action<LogLevel, string> _log;

        public static void Init(Action<LogLevel, string> log)
        {
            _log = log;
        }

        public static void Standard(string message)
        {
            _log?.Invoke(LogLevel.Standard, message);
        }

        public static void Verbose(string message)
        {
            _log?.Invoke(LogLevel.Verbose, message);
        }

        public static void Error(string message)
        {
            _log?.Invoke(LogLevel.Error, message);
        }

        public static void Error(string message, Exception exception)
        {
            Error(message + exception);
        }
    }
}
