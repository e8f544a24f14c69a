/*
 * Parses a printer job log file line by line into a history object, picking a multi-extruder or
 * FDM history from the printer type. ParseJobHistoryFromJobLogFile parses the watermark string,
 * then TryParsePrinterHistoryFile streams the file into the history's ParseLogLine and stops once
 * maxJobCount jobs are collected. A line that throws makes the parser drop the current job and
 * skip lines until one contains "jobStartCmd". On a WaterMarkMismatchException, including a file
 * shorter than the watermark's line number, the public method parses the whole file again with no
 * watermark.
 */
using System;
using System.IO;
using System.Linq;
using NLog;
using PrinterDriverFDM.Facade;
using PrinterDriverFDM.PrinterLogParser;
using FDMStatusTypes;
using FDMStatusTypes.StatusParsing.Utility;
using Newtonsoft.Json;

namespace PrinterDriverFDM
{
    public class LogParser : ILogParser
    {
        public object ParseJobHistoryFromJobLogFile(string filePath, int maxJobCount, string watermarkString, PrinterTypes type)
        {
            WaterMark watermark;
            // A watermark string that does not parse ends the call with an exception before the
            // file is opened.
            if (!WaterMark.TryParse(watermarkString, out watermark))
            {
                throw new Exception($"Failed to parse watermark: {watermark}");
            }

            try
            {
                // This instance only picks which cast to apply; TryParsePrinterHistoryFile builds
                // its own history of the same type.
                dynamic historyOptionType = SetHistoryType(filePath, type, null);
                if (historyOptionType.GetType() == typeof(FdmPrinterHistory))
                {
                    return (FdmPrinterHistory)TryParsePrinterHistoryFile(filePath, type, maxJobCount, watermark);
                }

                return (MultiExtruderPrinterHistory)TryParsePrinterHistoryFile(filePath, type, maxJobCount, watermark);
            }
            catch (WaterMarkMismatchException)
            {
                // in case of watermark mismatch, switch to reparsing file
                return TryParsePrinterHistoryFile(filePath, type, maxJobCount, null);
            }
        }

        private dynamic TryParsePrinterHistoryFile(string filePath, PrinterTypes type, int maxJobCount = int.MaxValue, WaterMark watermark = null)
        {
            NLog.Logger logger = LogManager.GetCurrentClassLogger();

            // The watermark goes into the history object, so the history can use it while it
            // parses.
            dynamic historyOptionType = SetHistoryType(filePath, type, watermark);

            var skipLine = false;

            using (StreamReader reader = new StreamReader(filePath))
            {
                string line;
                // Line numbers are 1-based. When the loop reads to the end of the file, lineNumber
                // is one past the last line, so a 10-line file ends with 11. A break at the job
                // limit leaves it on the line that reached the limit.
                uint lineNumber = 1;

                while ((line = reader.ReadLine()) != null)
                {
                    try
                    {
                        // after an unhandled exception rewind to the next state based transition action 
                        if (skipLine && !line.Contains("jobStartCmd"))
                        {
                            lineNumber++;
                            continue;
                        }

                        skipLine = false;
                        historyOptionType.ParseLogLine(line, lineNumber);

                        if (historyOptionType.GetJobs().Count >= maxJobCount)
                        {
                            break;
                        }

                        lineNumber++;
                    }
                    catch (WaterMarkMismatchException)
                    {
                        // Rethrown so it reaches the public method's reparse instead of being
                        // handled as a bad line.
                        throw;
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, $"Failed to parse line {lineNumber} of file {filePath}: \"{line}\"");

                        //Tell the parser the current job should be discarded so as not to publish a failed job
                        skipLine = true;
                        historyOptionType.ResetCurrentJob();
                        
                        // skip the remaining log lines until the next state transition
                        lineNumber++;
                        // The limit is checked here as well, because the throw skipped the check
                        // in the try block.
                        if (historyOptionType.GetJobs().Count >= maxJobCount)
                        {
                            break;
                        }
                    }
                }

                if (watermark != null && watermark.LineNumber > lineNumber)
                {
                    throw new WaterMarkMismatchException("File contained less lines than specified by watermark");
                }
            }

            return historyOptionType;
        }

        public object SetHistoryType(string filePath, PrinterTypes type, WaterMark watermark = null)
        {
            // Types whose string form IsModelerTarponClass accepts get a
            // MultiExtruderPrinterHistory, which also takes the type; all other types get an
            // FdmPrinterHistory.
            if (SpdqUtils.IsModelerTarponClass(type.ToPrinterTypeString()))
            {
                return new MultiExtruderPrinterHistory(type, watermark);
            }

            return new FdmPrinterHistory(watermark);
        }
    }
}
