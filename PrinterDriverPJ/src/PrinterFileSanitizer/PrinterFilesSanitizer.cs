/*
 * Produces sanitized copies of printer files and describes each one as a SanitizedPrinterFile. Its
 * Type tag marks the copy as a log, config or generic file, and its range gives the span it covers
 * in Unix seconds. Log files from the three listed models go to J55FileSanitizer. Other log files
 * are filtered here line by line: dated lines at or after the requested timestamp are kept, and
 * job names are replaced with an MD5 hex digest. Config and generic files are copied unchanged,
 * with both ends of the range set to the source's last write time.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Org.BouncyCastle.Crypto.Digests;
using PrinterService;

namespace PrinterDriverPJ.PrinterFileSanitizer
{
    public class PrinterFilesSanitizer : IPrinterFilesSanitizer
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private const string pjSanitizedLogExtension = "PJ.PrinterLog";
        private const string pjSanitizedCfgExtension = "PJ.PrinterConfig";
        private const string pjSanitizedGenericFileExtension = "PJ.PrinterFile";
        private const string jobNameStringPattern = "New print job name: ";
        private const string jobIdStringPattern = ", job id: ";

        private const string logFileDateFormatEM = "dd/MM/yy HH:mm:ss";

        /// <summary>
        /// Read-only access to the Type tags this class writes into its results.
        /// </summary>
        public static string PjSanitizedLogExtension
        {
            get { return pjSanitizedLogExtension; }
        }

        public static string PjSanitizedCfgExtension
        {
            get { return pjSanitizedCfgExtension; }
        }

        public static string PjSanitizedGenericFileExtension
        {
            get { return pjSanitizedGenericFileExtension; }
        }

        public SanitizedPrinterFile SanitizeLogFile(string printerLogFileName, ulong unixTimestamp, string resultFile, string printerModel = null)
        {
            // This conversion is used only on the J55 path; the generic path compares raw Unix
            // seconds.
            var timestamp = DateTimeUtil.UnixTimeStampToDateTime(unixTimestamp);

            if (printerModel != null)
            {
                // This is a substring match on the model text, so any model string containing one
                // of these names takes the J55 path, which logs and then rethrows its errors,
                // unlike the generic path below.
                if (printerModel.Contains("Brisavia J5") || printerModel.Contains("Brisavia J3") || printerModel.Contains("Brisavia Arbel"))
                {
                    return J55FileSanitizer.SanitizeLogFile(printerLogFileName, resultFile, timestamp);
                }
            }

            // A null or unmatched model uses the generic filter.
            return SanitizeGenericPrinterLogFile(printerLogFileName, unixTimestamp, resultFile);
        }

        private static SanitizedPrinterFile SanitizeGenericPrinterLogFile(string printerLogFileName, ulong unixTimestamp, string resultFile)
        {
            // Both values stay 0 until a line is kept, so a 0 to 0 range means nothing at or after
            // the timestamp was written.
            ulong rangeStart = 0;
            ulong rangeEnd = 0;
            // The pattern accepts any digit counts; the exact layout is enforced later by
            // ParseExact.
            var rgxDate = new Regex(@"[0-9]+/[0-9]+/[0-9]+ [0-9]+:[0-9]+:[0-9]+");
            try
            {
                var fileDirectory = Path.GetDirectoryName(resultFile);
                if (fileDirectory == null)
                {
                    throw new InvalidOperationException("'fileDirectory' is null.");
                }

                if (!Directory.Exists(fileDirectory))
                {
                    Directory.CreateDirectory(fileDirectory);
                }

                using (StreamReader reader = new StreamReader(printerLogFileName))
                {
                    using (StreamWriter writer = new StreamWriter(resultFile))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // The job name is the text between jobNameStringPattern and
                            // jobIdStringPattern.
                            var jobStartIndex = line.IndexOf(jobNameStringPattern);
                            if (jobStartIndex > 0)
                            {
                                jobStartIndex += jobNameStringPattern.Length;
                                var jobEndIndex = line.IndexOf(jobIdStringPattern);
                                var originalJobName = line.Substring(jobStartIndex, jobEndIndex - jobStartIndex);
                                string hashedJobName = EncryptSecretString(originalJobName);
                                // String.Replace swaps every occurrence of the name in the line,
                                // so "New print job name: Part1, job id: 7" becomes the same line
                                // with Part1 replaced by 32 hex characters.
                                line = line.Replace(originalJobName, hashedJobName);
                            }

                            // The date is searched for only in the first 30 characters, so a line
                            // without a date there is never written, even if it has one later.
                            var length = Math.Min(30, line.Length);
                            var match = rgxDate.Match(line, 0, length);
                            if (match.Success)
                            {
                                // The date is parsed as dd/MM/yy HH:mm:ss with the invariant
                                // culture, and a date the regex accepts but this format rejects
                                // throws FormatException, which ends the loop in the catch below.
                                var matchDate = DateTime.ParseExact(match.Groups[0].Value, logFileDateFormatEM, System.Globalization.CultureInfo.InvariantCulture);
                                // This counts seconds since 1970-01-01 with no time zone
                                // conversion; for example, 02/01/70 00:00:10 gives 86410.
                                var lineUnixTimestamp = (ulong)(matchDate.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                                // Lines at or after the threshold are kept, and older dated lines
                                // are dropped.
                                if (lineUnixTimestamp >= unixTimestamp)
                                {
                                    // rangeStart tracks the smallest kept timestamp and rangeEnd
                                    // the largest, so out-of-order lines still give the full span:
                                    // kept times of 100, 120 and 110 give 100 to 120.
                                    if (rangeStart == 0 || rangeStart >= lineUnixTimestamp)
                                    {
                                        rangeStart = lineUnixTimestamp;
                                    }

                                    if (rangeEnd == 0 || rangeEnd <= lineUnixTimestamp)
                                    {
                                        rangeEnd = lineUnixTimestamp;
                                    }

                                    writer.WriteLine(line);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; the result still names resultFile and carries whatever
                // range was gathered before the failure.
                Logger.Error(e, "Failed to sanitize log file");
            }

            return new SanitizedPrinterFile
            {
                Type = PjSanitizedLogExtension,
                Path = resultFile,
                RangeStart = rangeStart,
                RangeEnd = rangeEnd
            };
        }

        public SanitizedPrinterFile SanitizeConfigFile(string printerConfigFileName, string resultFile)
        {
            ulong rangeStart = 0;
            ulong rangeEnd = 0;

            FileInfo fileInfo = new FileInfo(printerConfigFileName);
            // Both ends of the range are the source's local last write time, counted in seconds
            // from 1970-01-01.
            rangeStart = rangeEnd = (ulong)fileInfo.LastWriteTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

            try
            {
                string fileDirectory = Path.GetDirectoryName(resultFile);
                if (!Directory.Exists(fileDirectory))
                {
                    Directory.CreateDirectory(fileDirectory);
                }

                File.Copy(printerConfigFileName, resultFile, true);  // overwrite file in case an old version of the sanitized config files still exists.
            }
            catch (Exception e)
            {
                // A failed copy is only logged, so the returned path may not exist.
                Logger.Error(e, "Failed to sanitize config file");
            }

            return new SanitizedPrinterFile
            {
                Type = pjSanitizedCfgExtension,
                Path = resultFile,
                RangeStart = rangeStart,
                RangeEnd = rangeEnd
            };
        }

        public SanitizedPrinterFile SanitizeGenericFile(string printerFileName, string resultFile)
        {
            // This check runs before the source is read, so a null destination throws instead of
            // being logged.
            if (resultFile == null)
            {
                throw new ArgumentNullException("resultFile");
            }

            DateTime lastWriteTime = new FileInfo(printerFileName).LastWriteTime;
            // These are the same local-time Unix seconds as on the config path, and the value
            // fills both ends of the range.
            ulong timestamp = (ulong)lastWriteTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

            try
            {
                string fileDirectory = Path.GetDirectoryName(resultFile);
                if (fileDirectory == null)
                {
                    throw new InvalidOperationException("'fileDirectory' is null");
                }

                if (!Directory.Exists(fileDirectory))
                {
                    Directory.CreateDirectory(fileDirectory);
                }

                File.Copy(printerFileName, resultFile, true);  // overwrite file in case an old version of the sanitized config files still exists.
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to sanitize file");
            }

            return new SanitizedPrinterFile
            {
                Type = pjSanitizedGenericFileExtension,
                Path = resultFile,
                RangeStart = timestamp,
                RangeEnd = timestamp
            };
        }

        /// <summary>
        /// Returns the MD5 digest of the ASCII bytes as 32 lowercase hex characters, so a given
        /// name always yields the same digest. Characters outside ASCII are encoded as '?' before
        /// hashing.
        /// </summary>
        public static string EncryptSecretString(string secretString)
        {
            MD5Digest digest = new MD5Digest();
            // ASCII gives one byte per character, so the string length equals the byte count.
            digest.BlockUpdate(System.Text.Encoding.ASCII.GetBytes(secretString), 0, secretString.Length);
            byte[] output = new byte[digest.GetDigestSize()];
            digest.DoFinal(output, 0);

            StringBuilder hex = new StringBuilder();
            for (int i = 0; i < output.Length; ++i)
                hex.Append(output[i].ToString("x2"));
            return hex.ToString();
        }
    }
}
