// Stand-in for Fleck (WebSocket server library, not served by a registry): its log hook.
using System;

namespace Fleck
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }

    public static class FleckLog
    {
        public static Action<LogLevel, string, Exception> LogAction = (level, message, ex) => { };

        internal static void Log(LogLevel level, string message, Exception ex = null)
        {
            LogAction(level, message, ex);
        }
    }
}
