/*
 * Builds an NLog file target under the suite's logger name and installs it in NLog's current
 * configuration, or a new one when none exists. The file size and archive count come from app
 * settings with defaults, and a positive argument overrides the count. Archives roll over by
 * number once the file passes the size limit.
 */
using System;
using System.Configuration;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Common.LoggerWrapper
{
    /// <summary>
    /// Points the suite's logger at a log file, rolled over by the LoggerLogSizeInBytes and
    /// LoggerNumberOfLogFiles app settings.
    /// </summary>
    public static class LoggerConfigure
    {
        internal const string LoggerName = "Common.LoggerWrapper";

        /// <summary>
        /// 10 MiB, i.e. 10,485,760 bytes.
        /// </summary>
        private const long DefaultLogSizeInBytes = 10 * 1024 * 1024;
        private const int DefaultNumberOfLogFiles = 10;

        /// <summary>
        /// Writes the log to <paramref name="path"/> (environment variables expanded).
        /// <paramref name="numberOfLogFiles"/> overrides the LoggerNumberOfLogFiles setting when above 0.
        /// </summary>
        public static void InitLoggerPath(string path, int numberOfLogFiles = 0)
        {
            // Variables are expanded before the path is made absolute, so a relative result
            // resolves against the current directory.
            string logFile = Path.GetFullPath(Environment.ExpandEnvironmentVariables(path));
            if (!long.TryParse(ConfigurationManager.AppSettings["LoggerLogSizeInBytes"], out long sizeInBytes))
            {
                sizeInBytes = DefaultLogSizeInBytes;
            }
            // A positive argument short-circuits the setting; otherwise a missing or non-numeric
            // setting gives 10, while a parsed 0 or negative value is kept.
            if (numberOfLogFiles <= 0 && !int.TryParse(ConfigurationManager.AppSettings["LoggerNumberOfLogFiles"], out numberOfLogFiles))
            {
                numberOfLogFiles = DefaultNumberOfLogFiles;
            }

            var target = new FileTarget(LoggerName)
            {
                FileName = logFile,
                ArchiveAboveSize = sizeInBytes,
                MaxArchiveFiles = numberOfLogFiles,
                ArchiveNumbering = ArchiveNumberingMode.Rolling,
                Layout = "${longdate} [${threadid}] ${level:uppercase=true} ${message}${onexception:${newline}${exception:format=tostring}}"
            };

            LoggingConfiguration config = LogManager.Configuration ?? new LoggingConfiguration();
            // Drops a target of the same name left by an earlier call before the new one is added.
            config.RemoveTarget(LoggerName);
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, target, LoggerName);
            // Assigning the configuration makes NLog apply it to existing loggers.
            LogManager.Configuration = config;
        }
    }
}
