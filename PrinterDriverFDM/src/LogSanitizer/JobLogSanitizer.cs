using PrinterDriverFDM.PrinterLogParser;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PrinterDriverFDM.LogSanitizer
{
    public class JobLogSanitizer : ILogSanitizer
    {
        private const string JobLogType = "FDM.JobLog";

        /// <summary>
        /// 
        /// sanitize the given job log.The log resides in joblogFilename.
        /// if there is something to sanitize, write it to the given resultFile.
        /// 
        /// </summary>
        /// <param Name="joblogFilename">filename we need to sanitize.</param>
        /// <param Name="resultFile"> where to write the sanitized file.</param>
        public SanitizedJobLogFile Sanitize(string joblogFilename, string inWatermarkStr, string resultFile)
        {
            try
            {
                return TryParseAndSanitizeJobLogFile(joblogFilename, resultFile, inWatermarkStr);
            }
            catch (WaterMarkMismatchException)
            {
                return TryParseAndSanitizeJobLogFile(joblogFilename, resultFile);
            }
        }

        private SanitizedJobLogFile TryParseAndSanitizeJobLogFile(string joblogFilename, string resultFile, string inWatermarkStr = null)
        {
            ulong rangeStart = 0, rangeEnd = 0;
            var sanitizedjoblogfile = new SanitizedJobLogFile();

            var jobNumberRegex = new Regex(@"^\$[a-zA-Z]+ {?([0-9]+)}? ?.*");

            // validate and update watermark. default the watermark to zero if its broken.
            if (!WaterMark.TryParse(inWatermarkStr, out var inWatermark))
                inWatermark = WaterMark.Zero;

            // calculate resulting new watermark
            var outWatermark = inWatermark;
            // process file, line by line
            using (var sr = new StreamReader(joblogFilename))
            using (var sw = new StreamWriter(resultFile))
            {
                string line;
                uint lineNumber = 1;
                while ((line = sr.ReadLine()) != null)
                {
                    if (!inWatermark.IsFreshLine(lineNumber))
                    {
                        lineNumber++;
                        continue;
                    }

                    line = FDMSanitizerUtils.SanitizeJobLogLine(line);

                    inWatermark.VerifyLine(line, lineNumber);

                    sw.WriteLine(line);

                    // update outWatermark for current line using its content
                    outWatermark = WaterMark.Create(line, lineNumber);

                    lineNumber++;

                    var match = jobNumberRegex.Match(line);
                    if (match.Success)
                    {
                        var curr = ulong.Parse(match.Groups[1].Value);
                        if (rangeStart == 0 || rangeStart > curr)
                        {
                            rangeStart = curr;
                        }

                        if (rangeEnd == 0 || rangeEnd < curr)
                        {
                            rangeEnd = curr;
                        }
                    }
                }
            }

            // depending on whether or not something was sanitized, we return null or a description object
            if (!inWatermark.Equals(outWatermark))
            {
                sanitizedjoblogfile.Type = JobLogType;
                sanitizedjoblogfile.Path = resultFile;
                sanitizedjoblogfile.RangeStart = rangeStart;
                sanitizedjoblogfile.RangeEnd = rangeEnd;
                sanitizedjoblogfile.WaterMark = outWatermark;
                return sanitizedjoblogfile;
            }
            return null;
        }

    }
}
