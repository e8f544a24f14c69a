using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PrinterService;

namespace PrinterDriverPJ.PrinterFileSanitizer
{
    /// <summary>
    /// Sanitizes log files from the listed Brisavia models. Job and tray names are replaced with a
    /// fixed marker, and only entries newer than the timestamp are kept.
    /// </summary>
    public static class J55FileSanitizer
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private const string PJ_SANITIZED_LOG_EXTENSION = "PJ.PrinterLog";
        private const string SENSITIVE_DATA = "<CLASSIFIED>";
        private static readonly Regex RxCycloneLogJobName = new Regex(@"(_dbJobName:)(.*?)(, JobId:.*?, last name:)(.*)");
        private static readonly Regex RxTavorGuiLogJobName = new Regex(@"({ JobName: )(.*)( })");
        private static readonly Regex RxTavorGuiLogTrayName = new Regex(@"(MIVOVEX Job TrayName:[\s]*)(.*)");
        private static readonly Regex RxUnifiedLogJobName = new Regex(@"(Job name: )(.*?)( +Total slices)");

        public static SanitizedPrinterFile SanitizeLogFile(string sourceFilePath, string sanitizedDestinationFilePath, DateTime timestamp)
        {
            Logger.Info($"Sanitizing J55 log file: '{sourceFilePath}'; timestamp: '{timestamp:yyyy-MM-dd HH:mm:ss.fff}'");

            // With the default, a file of unknown type is copied unchanged. Timestamp detection
            // still runs on every line.
            Func<string, string> sanitizingDelegate = NoSanitizing;

            // Match the timestamp of each line (could be in different format depending on the file, and may not be at the beginning of the line)
            Func<string, DateTime?> getLineTimestamp = (x) => { return null; };
            getLineTimestamp = (l) => GetLineTimestamp(l);

            // Assign the correct sanitizing delegate depending on the log file type
            // Although J5's log files are pretty messy and different from one type to the other (e.g. firmware log needs special timestamp extraction), we don't need to parse and reorder them since they are ordered
            // Based on our observations, all log entries within a log file are ordered by date, although the name of the file can sometime be misleading (e.g. ".0.txt" is not the oldest log file)

            if (sourceFilePath.Contains("CycloneLog")) // eg. "CycloneLog.0.txt"
            {
                sanitizingDelegate = SanitizeCycloneLogLine;
            }
            else if (sourceFilePath.Contains("FirmwareLog"))
            {
                sanitizingDelegate = NoSanitizing;  // "Z:\FirmwareLogs\FirmwareLog.0.txt"
            }
            else if (sourceFilePath.Contains("TavorGUI_log"))  // eg. "TavorGUI_log.blob.txt"
            {
                sanitizingDelegate = SanitizeTavorGuiLogLine;
            }
            else if (sourceFilePath.Contains("UnifiedLog"))  // eg. "UnifiedLog.1.txt"
            {
                sanitizingDelegate = SanitizeUnifiedLogLine;
            }
            else
            {
                Logger.Warn("Unable to determine the J55 log file type. File will neither be sanitized nor filtered by timestamp.");
            }

            // Holds the timestamp of the entry being buffered. It stays MinValue until the first
            // timestamped line is seen.
            var lineTimestamp = DateTime.MinValue;
            try
            {
                var directory = Path.GetDirectoryName(sanitizedDestinationFilePath);
                if (directory == null)
                {
                    throw new InvalidOperationException("'sanitizedDestinationFileDirectoryPath' is null.");
                }

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                using (var reader = new StreamReader(sourceFilePath))
                {
                    using (var writer = new StreamWriter(sanitizedDestinationFilePath))
                    {
                        string currentLine;
                        var stringBuilder = new StringBuilder();

                        // Lines are grouped into entries. A timestamped line starts a new entry,
                        // and the lines after it without a timestamp belong to it, for example
                        // stack traces.
                        while ((currentLine = reader.ReadLine()) != null)
                        {
                            var sanitizedLine = sanitizingDelegate(currentLine);

                            // The timestamp is read from the original line, not the sanitized one,
                            // so replacing names cannot hide it.
                            var result = getLineTimestamp(currentLine);

                            if (result.HasValue)  // If timestamp is found on the current line
                            {
                                // The buffered previous entry is written only if it is strictly
                                // newer than the cutoff. Lines before the first timestamp are
                                // buffered under MinValue and are therefore always dropped.
                                if (lineTimestamp > timestamp)
                                {
                                    writer.Write(stringBuilder.ToString());
                                }
                                stringBuilder.Clear();
                                lineTimestamp = result.Value;
                            }

                            stringBuilder.AppendLine(sanitizedLine);
                        }

                        // Flushes the last entry, which the loop never writes.
                        if (lineTimestamp > timestamp)
                        {
                            writer.Write(stringBuilder.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to sanitize log file '" + sourceFilePath + "'");
                throw;
            }

            // RangeEnd is the timestamp of the last entry read, whether or not it was written. If
            // no timestamp was found it is MinValue.
            return new SanitizedPrinterFile
            {
                Type = PJ_SANITIZED_LOG_EXTENSION,
                Path = sanitizedDestinationFilePath,
                RangeStart = DateTimeUtil.DateTimeToUnixTimestamp(timestamp),
                RangeEnd = DateTimeUtil.DateTimeToUnixTimestamp(lineTimestamp)
            };
        }

        /// <summary>
        /// Patterns are tried in this order and the first match wins. A matching line whose text
        /// fails ParseExact throws, and the catch above aborts the whole file.
        /// </summary>
        private static DateTime? GetLineTimestamp(string line)
        {
            foreach (var item in new[] { RxCycloneLogTimestamp, RxUnifiedLogTimestamp, RxTavorGuiLogTimestamp, RxUnifiedLogTimestampSlash, RxFirmwareLogTimestamp })
            {
                var match = item.Key.Match(line);
                if (match.Success)
                {
                    // Parsing uses the invariant culture, like PrinterFilesSanitizer.
                    return DateTime.ParseExact(match.Groups[1].Value, item.Value, CultureInfo.InvariantCulture);
                }
            }

            return null;
        }

        private static readonly KeyValuePair<Regex, string> RxCycloneLogTimestamp = new KeyValuePair<Regex, string>(new Regex(@"^\[ (\d{4}\/\d{2}\/\d{2} \d{2}:\d{2}:\d{2} \d{3})\] "), "yyyy/MM/dd HH:mm:ss fff");

        private static readonly KeyValuePair<Regex, string> RxFirmwareLogTimestamp = new KeyValuePair<Regex, string>(new Regex(@"^\[ (\d{4}\-\d{2}\-\d{2} \d{2}:\d{2}:\d{2} \d{3})\] "), "yyyy-MM-dd HH:mm:ss fff");

        private static readonly KeyValuePair<Regex, string> RxTavorGuiLogTimestamp = new KeyValuePair<Regex, string>(new Regex(@"^(\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2},\d{3}) "), "yyyy-MM-dd HH:mm:ss,fff");

        private static readonly KeyValuePair<Regex, string> RxUnifiedLogTimestamp = new KeyValuePair<Regex, string>(new Regex(@"^<\d+> (\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2} \d{3}) "), "yyyy-MM-dd HH:mm:ss fff");

        private static readonly KeyValuePair<Regex, string> RxUnifiedLogTimestampSlash = new KeyValuePair<Regex, string>(new Regex(@"^<\d+> (\d{4}\/\d{2}\/\d{2} \d{2}:\d{2}:\d{2} \d{3}) "), "yyyy/MM/dd HH:mm:ss fff");

        private static string SanitizeCycloneLogLine(string line)
        {
            // Masks both the job name and the trailing last name, and keeps the JobId text between
            // them.
            return RxCycloneLogJobName.Replace(line, "$1<CLASSIFIED>$3<CLASSIFIED>");
        }

        private static string NoSanitizing(string line)
        {
            return line;
        }

        private static string SanitizeTavorGuiLogLine(string line)
        {
            // The tray name is masked before the job name. Each pattern masks everything to the
            // end of its match, so on one line the tray mask can swallow the job-name text.
            var result = RxTavorGuiLogTrayName.Replace(line, "$1<CLASSIFIED>");
            result = RxTavorGuiLogJobName.Replace(result, "$1<CLASSIFIED>$3");
            return result;
        }

        private static string SanitizeUnifiedLogLine(string line)
        {
            return RxUnifiedLogJobName.Replace(line, "$1<CLASSIFIED>$3");
        }
    }
}
