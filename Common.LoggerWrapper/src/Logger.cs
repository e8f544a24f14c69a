/*
 * Sends every leveled log call through one Write method, which drops debug entries unless Verbal
 * is set, formats any arguments with the invariant culture and passes the text to the NLog logger
 * named LoggerConfigure.LoggerName. Error and fatal entries are also queued, up to a cap read from
 * app settings, and GetNextRaygunError drains that queue one entry at a time. The single instance
 * is built lazily on first use of Instance, which is when the cap is read. MeasureMethod pairs
 * with MethodMeasure: disposing the returned object writes the elapsed time at info level.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common.LoggerWrapper.Attributes;
using NLog;

namespace Common.LoggerWrapper
{
    /// <summary>
    /// The suite's logger: writes through NLog to the file set by LoggerConfigure.InitLoggerPath and
    /// keeps error entries queued for the Raygun error reporter.
    /// </summary>
    public class Logger : ICommonLoggerWrapper
    {
        private const int DefaultMaxNumOfRaygunErrors = 100;

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so concurrent first calls to Instance
        /// still build one Logger.
        /// </summary>
        private static readonly Lazy<Logger> instance = new Lazy<Logger>(() => new Logger());

        /// <summary>
        /// Uses the same name that the rule added by InitLoggerPath matches, which is how these
        /// entries reach that file.
        /// </summary>
        private readonly NLog.Logger nlog = LogManager.GetLogger(LoggerConfigure.LoggerName);
        private readonly ConcurrentQueue<LoggedErrorInfo> raygunErrors = new ConcurrentQueue<LoggedErrorInfo>();
        private readonly int maxNumOfRaygunErrors;

        /// <summary>An error entry as queued for the Raygun error reporter.</summary>
        public class LoggedErrorInfo
        {
            public string ErrorMsg { get; set; }
            public Exception LoggedException { get; set; }
        }

        public static Logger Instance => instance.Value;

        /// <summary>When set, debug entries and method entry/exit traces are written too.</summary>
        public static bool Verbal { get; set; }

        private Logger()
        {
            // A missing or non-integer setting fails TryParse, which leaves 0 in the out value, so
            // it is replaced by 100; a parsed value of 0 or less means no error is ever queued.
            if (!int.TryParse(ConfigurationManager.AppSettings["LoggerMaxNumOfRaygunErrors"], out maxNumOfRaygunErrors))
            {
                maxNumOfRaygunErrors = DefaultMaxNumOfRaygunErrors;
            }
        }

        public void Debug(string message) => Write(LogLevel.Debug, message, null, null);
        public void Debug(string format, params object[] args) => Write(LogLevel.Debug, format, null, args);
        public void Debug(string message, Exception exception) => Write(LogLevel.Debug, message, exception, null);
        public void Debug(string format, Exception exception, params object[] args) => Write(LogLevel.Debug, format, exception, args);

        public void Info(string message) => Write(LogLevel.Info, message, null, null);
        public void Info(string format, params object[] args) => Write(LogLevel.Info, format, null, args);
        public void Info(string message, Exception exception) => Write(LogLevel.Info, message, exception, null);
        public void Info(string format, Exception exception, params object[] args) => Write(LogLevel.Info, format, exception, args);

        public void Warn(string message) => Write(LogLevel.Warn, message, null, null);
        public void Warn(string format, params object[] args) => Write(LogLevel.Warn, format, null, args);
        public void Warn(string message, Exception exception) => Write(LogLevel.Warn, message, exception, null);
        public void Warn(string format, Exception exception, params object[] args) => Write(LogLevel.Warn, format, exception, args);

        /// <summary>
        /// A null exception gives a null message text.
        /// </summary>
        public void Error(Exception exception) => Write(LogLevel.Error, exception?.Message, exception, null);
        public void Error(string message) => Write(LogLevel.Error, message, null, null);
        public void Error(string format, params object[] args) => Write(LogLevel.Error, format, null, args);
        public void Error(string message, Exception exception) => Write(LogLevel.Error, message, exception, null);
        public void Error(string format, Exception exception, params object[] args) => Write(LogLevel.Error, format, exception, args);

        public void Fatal(string message) => Write(LogLevel.Fatal, message, null, null);
        public void Fatal(string format, params object[] args) => Write(LogLevel.Fatal, format, null, args);
        public void Fatal(string message, Exception exception) => Write(LogLevel.Fatal, message, exception, null);
        public void Fatal(string format, Exception exception, params object[] args) => Write(LogLevel.Fatal, format, exception, args);

        /// <summary>
        /// Entry and exit traces use debug level, so they are dropped unless Verbal is set.
        /// </summary>
        public void StampStart([CallerMemberName] string memberName = "") => Write(LogLevel.Debug, memberName + " started", null, null);

        public void StampEnd([CallerMemberName] string memberName = "") => Write(LogLevel.Debug, memberName + " ended", null, null);

        /// <summary>Times the calling method until the returned object is disposed, then writes the elapsed time.</summary>
        public IDisposable MeasureMethod([CallerMemberName] string memberName = "")
        {
            // The member name is fixed when MeasureMethod is called, and the milliseconds are
            // formatted invariantly, e.g. "Load took 12.5 ms".
            return new MethodMeasure(elapsed => Info("{0} took {1} ms", memberName, elapsed.TotalMilliseconds.ToString(CultureInfo.InvariantCulture)));
        }

        public LoggedErrorInfo GetNextRaygunError()
        {
            // Does not block; entries come out in the order they were logged, and null means the
            // queue is empty.
            return raygunErrors.TryDequeue(out LoggedErrorInfo errorInfo) ? errorInfo : null;
        }

        private void Write(LogLevel level, string format, Exception exception, object[] args)
        {
            // This check comes first, so suppressed debug entries are never formatted or queued.
            if (level == LogLevel.Debug && !Verbal)
            {
                return;
            }

            string message = format;
            // Without arguments the text is logged verbatim, braces and all; with arguments a
            // failed format keeps the raw text and appends them, e.g. "{a} {0}" with 5 logs "{a}
            // {0} 5".
            if (args != null && args.Length > 0)
            {
                // Callers also pass text that holds braces (queries, JSON) with trailing args.
                try { message = string.Format(CultureInfo.InvariantCulture, format, args); }
                catch (FormatException) { message = format + " " + string.Join(" ", args); }
            }
            // The text is already formatted, so no parameters are passed for NLog to format again;
            // the exception rides along for the layout to print.
            nlog.Log(new LogEventInfo(level, nlog.Name, CultureInfo.InvariantCulture, message, null, exception));

            // Warn and lower levels are never queued; once the queue holds the cap, further errors
            // are still logged but not queued until entries are taken, e.g. the 101st pending
            // error with the default cap.
            if (level >= LogLevel.Error && raygunErrors.Count < maxNumOfRaygunErrors)
            {
                raygunErrors.Enqueue(new LoggedErrorInfo { ErrorMsg = message, LoggedException = exception });
            }
        }
    }
}
