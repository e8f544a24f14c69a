using System;
using System.Runtime.CompilerServices;

namespace Common.LoggerWrapper
{
    /// <summary>
    /// The logger as handed to classes that take it as a dependency; Logger.Instance implements it.
    /// </summary>
    public interface ICommonLoggerWrapper
    {
        void Debug(string message);
        void Debug(string format, params object[] args);
        void Debug(string message, Exception exception);
        void Debug(string format, Exception exception, params object[] args);

        void Info(string message);
        void Info(string format, params object[] args);
        void Info(string message, Exception exception);
        void Info(string format, Exception exception, params object[] args);

        void Warn(string message);
        void Warn(string format, params object[] args);
        void Warn(string message, Exception exception);
        void Warn(string format, Exception exception, params object[] args);

        void Error(Exception exception);
        void Error(string message);
        void Error(string format, params object[] args);
        void Error(string message, Exception exception);
        void Error(string format, Exception exception, params object[] args);

        void Fatal(string message);
        void Fatal(string format, params object[] args);
        void Fatal(string message, Exception exception);
        void Fatal(string format, Exception exception, params object[] args);

        /// <summary>Traces the entry of the calling method (written when Logger.Verbal is set).</summary>
        void StampStart([CallerMemberName] string memberName = "");

        /// <summary>Traces the exit of the calling method (written when Logger.Verbal is set).</summary>
        void StampEnd([CallerMemberName] string memberName = "");

        /// <summary>Takes the oldest error entry not yet reported to Raygun; null when there is none.</summary>
        Logger.LoggedErrorInfo GetNextRaygunError();
    }
}
