/*
 * Builds a print history from a printer log, fed one line at a time in log order. ParseLogLine
 * sends filament load and unload lines to canister tracking, and sends job and power lines that
 * pass the watermark check to a state machine over the current FdmPrinterHistoryJob. Closing out a
 * job merges its canisters into the exported set, converts the job and appends it to the parsed
 * jobs. It also moves the output watermark to that job when the watermark reports the job's line
 * as fresh. GetJobs, GetCanisters and GetWatermark read the results, and ResetCurrentJob drops an
 * unfinished job without recording it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using PrinterService;

namespace PrinterDriverFDM.PrinterLogParser
{
    public class FdmPrinterHistory : IPrinterHistory
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Input watermark; filament and job lines are judged fresh or not against it, and it is
        /// never reassigned after construction.
        /// </summary>
        private readonly WaterMark _watermark;
        /// <summary>
        /// Job being assembled from consecutive job lines; it is replaced by a new empty instance
        /// each time a job is closed out or reset.
        /// </summary>
        private FdmPrinterHistoryJob _currentJob = new FdmPrinterHistoryJob();
        private readonly List<HistoricPrintJob> _parsedJobs = new List<HistoricPrintJob>();
        /// <summary>
        /// Every canister named by a filament line, keyed by serial, whether or not its line is
        /// fresh, so names learned from older lines are still available later.
        /// </summary>
        private readonly Dictionary<string, HistoricPrintJobCanister> _allCanisters = new Dictionary<string, HistoricPrintJobCanister>();
        
        // Keep tracks of only the canisters we are exporting. Other canisters should not be in this collection.
        private readonly Dictionary<string, HistoricPrintJobCanister> _newCanisters = new Dictionary<string, HistoricPrintJobCanister>();
        /// <summary>
        /// Watermark reported to callers; it starts equal to the input watermark and moves only
        /// when a closed-out job's line counts as fresh against it.
        /// </summary>
        private WaterMark _newWatermark;

        /// <summary>
        /// A null watermark falls back to WaterMark.Zero, so the fields are never null.
        /// </summary>
        public FdmPrinterHistory(WaterMark watermark = null)
        {
            _watermark = watermark ?? WaterMark.Zero;
            _newWatermark = _watermark;
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so a caller holding it sees jobs added by
        /// later parsing.
        /// </summary>
        public List<HistoricPrintJob> GetJobs()
        {
            return _parsedJobs;
        }

        /// <summary>
        /// Builds a new list sorted by serial on each call, so output order does not depend on
        /// insertion order.
        /// </summary>
        public List<HistoricPrintJobCanister> GetCanisters()
        {
            return _newCanisters.Values.OrderBy(c => c.Serial).ToList();
        }

        public Dictionary<string,string> GetPrinterHistoryMetadata()
        {
            //Implementation of this method is optional. PrinterService will handle an empty dictionary case fine.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Because only MarkCurrentJobAsParsed advances it, a job still in progress when parsing
        /// stops does not move this value.
        /// </summary>
        public string GetWatermark()
        {
            return _newWatermark.ToString();
        }

        private HistoricPrintJob ConvertJob(FdmPrinterHistoryJob fdmPrinterHistoryJob)
        {
            return fdmPrinterHistoryJob.ConvertToHistoricPrintJob();
        }

        /// <summary>
        /// Lines that are blank or lack the leading "$" are ignored; filament lines skip VerifyLine
        /// and the freshness gate here, because UpdateCanister applies its own freshness check
        /// after recording names.
        /// </summary>
        public void ParseLogLine(string line, uint lineNumber = 0)
        {
            if (string.IsNullOrWhiteSpace(line) || !line.StartsWith("$"))
            {
                return;
            }

            if (line.StartsWith("$" + "filament"))
            {
                ParseFilamentLine(lineNumber, line);
            }
            else
            {
                _watermark.VerifyLine(line, lineNumber);

                // Stale lines stop here, before FixUpJobLogLine and the job state machine, so they
                // never alter the current job.
                if (!_watermark.IsFreshLine(lineNumber))
                {
                    return;
                }

                // Fresh "$" lines other than job and power commands are verified against the
                // watermark but otherwise dropped.
                if (!line.StartsWith("$" + "job") && !line.StartsWith("$" + "power"))
                {
                    return;
                }
                
                var fixedUpLine = ParserUtils.FixUpJobLogLine(line);

                ParseJobLine(fixedUpLine, lineNumber);
            }
        }

        private void ParseFilamentLine(uint lineNumber, string line)
        {
            if (line.StartsWith("$filamentLoadCmd"))
            {
                var time = ParserUtils.ParseTime(line);
                // The serial is read from "spoolSerialNumber" first; "serial" is tried only when
                // that result is null or empty.
                var serial = ParserUtils.ParseStringValue(line, "spoolSerialNumber");
                // Some codes use this serial field.
                if (string.IsNullOrEmpty(serial)) {
                    serial = ParserUtils.ParseStringValue(line, "serial");
                }

                if (string.IsNullOrWhiteSpace(serial)) 
                {
                    // Abort early if no serial was included in the message.
                    return;
                }

                // The pattern captures into group "name" the value after "-name ": a run of
                // non-blank words, a block in braces, or a double-quoted string.
                var name = ParserUtils.ParseStringValue(line, "\\s*-name\\s(?<name>(\\b\\S+\\b)+?|\\{[.\\S\\n\\s-[\\}]]*?\\}|\"[^\\n]*?\")", "name");
                var amount = ParserUtils.ParseDoubleValue(line, "amount");
                var action = ParserUtils.ParseStringValue(line, "action");
                // The event name passed here becomes the prefix of the action label recorded on
                // the canister.
                UpdateCanister(lineNumber, serial, name, time, amount, "filamentLoadCmd", action);
            }
            else if (line.StartsWith("$filamentUnloadCmd"))
            {
                // The unload branch reads the same fields as the load branch and differs only in
                // the event name passed on.
                var time = ParserUtils.ParseTime(line);
                var serial = ParserUtils.ParseStringValue(line, "spoolSerialNumber");
                // Some codes use this serial field.
                if (string.IsNullOrEmpty(serial)) {
                    serial = ParserUtils.ParseStringValue(line, "serial");
                }

                if (string.IsNullOrWhiteSpace(serial)) 
                {
                    // Abort early if no serial was included in the message.
                    return;
                }

                var name = ParserUtils.ParseStringValue(line, "\\s*-name\\s(?<name>(\\b\\S+\\b)+?|\\{[.\\S\\n\\s-[\\}]]*?\\}|\"[^\\n]*?\")", "name");
                var amount = ParserUtils.ParseDoubleValue(line, "amount");
                var action = ParserUtils.ParseStringValue(line, "action");
                UpdateCanister(lineNumber, serial, name, time, amount, "filamentUnloadCmd", action);
            }
        }

        /// <summary>
        /// Canister bookkeeping runs in two stages: the name is updated for any line, but the
        /// canister joins the export set and gets a value only when the line is fresh.
        /// </summary>
        private void UpdateCanister(uint lineNumber, string serial, string name, ulong timestamp, double? spoolAmount, string eventName, string action)
        {
            // Find the canister, should exist in the dictionary already from the driverlog.
            // If the dictionary does not contain an entry, then we are observing the canister on the job, 
            // but we do not have information about the canister. 
            HistoricPrintJobCanister canister;
            // A first sighting creates the canister with whatever name this line carries, which
            // may be null.
            if (!_allCanisters.TryGetValue(serial, out canister))
            {
                canister = new HistoricPrintJobCanister() { Serial = serial, Name = name };
                _allCanisters.Add(serial, canister);
            }

            // A later non-blank name overwrites the stored one, so the most recent name seen wins.
            if (!string.IsNullOrWhiteSpace(name))
            {
                canister.Name = name;
            }

            if (!_watermark.IsFreshLine(lineNumber))
            {
                return;
            }

            // A canister enters the export set once, on its first fresh line; later fresh lines
            // reuse the same entry.
            if (!_newCanisters.ContainsKey(serial))
            {
                _newCanisters.Add(serial, canister);
            }

            if (spoolAmount != null)
            {
                // The label joins the event and the action with an underscore, e.g.
                // "filamentLoadCmd" with action "abc" gives "filamentLoadCmd_abc"; with no action
                // it stays "filamentLoadCmd".
                string actionStr = eventName;
                if (!string.IsNullOrWhiteSpace(action))
                {
                    actionStr += "_" + action;
                }
                JobConverter.AddFDMCanisterValue(canister, timestamp, spoolAmount.Value, actionStr);
            }
        }

        /// <summary>
        /// Advances the current job by one command; any branch may close out the job first, and the
        /// check at the end closes it out once all four stages are set.
        /// </summary>
        private void ParseJobLine(string line, uint lineNumber)
        {
            if (line.StartsWith("$jobStartCmd"))
            {
                // A new start while the previous job had begun but had no finished build marks
                // that job as not finished before it is closed out.
                if (_currentJob.IsStarted() && !_currentJob.IsBuildFinished())
                {
                    _currentJob.JobDidNotFinish(line);
                }
                // Any progress at all on the current job closes it out, so the start below always
                // lands on a new empty job unless the current one was untouched.
                if (_currentJob.IsDone() || _currentJob.IsBuildFinished() || _currentJob.IsBuildStarted() || _currentJob.IsStarted())
                {
                    MarkCurrentJobAsParsed();
                }
                
                _currentJob.JobStartCmd(line);
                _currentJob.UpdateWaterMark(line, lineNumber);
            }
            else if (line.StartsWith("$jobBuildStartCmd"))
            {
                // A second build start for a different job closes out the current job; a repeated
                // build start for the same job just updates it.
                if (_currentJob.IsBuildStarted() && !_currentJob.IsLineForCurrentJob(line))
                {
                    MarkCurrentJobAsParsed();
                }
                _currentJob.JobBuildStartCmd(line);
                _currentJob.UpdateWaterMark(line, lineNumber);
            }
            else if (line.StartsWith("$jobBuildDoneCmd"))
            {
                // A build-done line for a job whose build already finished closes that job out;
                // the line is not applied to the new empty job.
                if (_currentJob.IsBuildFinished())
                {
                    //Possibly having a case of resumed job
                    MarkCurrentJobAsParsed();
                }
                //Data was encrypted with an unencrtypted job system and there is no start data
                else if (_currentJob.IsStarted() || _currentJob.IsBuildStarted())
                {
                    _currentJob.JobBuildDoneCmd(line);
                    _currentJob.UpdateWaterMark(line, lineNumber);
                }
            }
            else if (line.StartsWith("$jobDoneCmd"))
            {
                // A job-done line without a prior job start is ignored.
                if (_currentJob.IsStarted())
                {
                    _currentJob.JobDoneCmd(line);
                    _currentJob.UpdateWaterMark(line, lineNumber);
                }
            }
            else if (line.StartsWith("$powerUpCmd") || line.StartsWith("$powerDownCmd"))
            {
                // The level is the command word without "$", e.g. "$powerDownCmd -time 5" gives
                // "powerDownCmd".
                string powerLevel = line.Substring(1).Split(' ')[0];
                // A power change ends a job that has started but is not yet done; otherwise it is
                // ignored.
                if (_currentJob.IsStarted() && !_currentJob.IsDone())
                {
                    _currentJob.JobDoneOnPowerDownOrUpCmd(line, powerLevel);
                    _currentJob.UpdateWaterMark(line, lineNumber);
                }
            }

            // Closes out a job as soon as it has start, build start, build done and job done,
            // without waiting for the next job's start.
            if (_currentJob.IsStarted() && _currentJob.IsBuildStarted() && _currentJob.IsBuildFinished() && _currentJob.IsDone())
            {
                MarkCurrentJobAsParsed();
            }
        }

        /// <summary>
        /// Canister data is merged before conversion, and the job field is replaced last, so the
        /// watermark check below still reads the job that was just added.
        /// </summary>
        private void MarkCurrentJobAsParsed()
        {
            var finishedJob = _currentJob;
            AddFinishedJobCanisterData(finishedJob);
            _parsedJobs.Add(ConvertJob(finishedJob));
            
            // The output watermark moves only forward, as judged by IsFreshLine, so a closed-out
            // job whose line is not fresh leaves it unchanged.
            if (_newWatermark.IsFreshLine(_currentJob.WaterMark.LineNumber))
            {
                _newWatermark = _currentJob.WaterMark;
            }

            _currentJob = new FdmPrinterHistoryJob();
        }

        /// <summary>
        /// Discards the partial job without adding it to the parsed jobs or moving the watermark.
        /// </summary>
        public void ResetCurrentJob()
        {
            _currentJob = new FdmPrinterHistoryJob();
        }

        /// <summary>
        /// Each job canister is matched first in the export set, then among all known canisters; a
        /// serial found in neither is logged and the job's own canister object is exported.
        /// </summary>
        private void AddFinishedJobCanisterData(FdmPrinterHistoryJob finishedJob)
        {
            foreach (var jobCanister in finishedJob.Canisters.Values)
            {
                HistoricPrintJobCanister canister;
                if (!_newCanisters.TryGetValue(jobCanister.Serial, out canister))
                {
                    if (!_allCanisters.TryGetValue(jobCanister.Serial, out canister))
                    {
                        logger.Error("Unknown canister serial in print job: {0}", jobCanister.Serial);
                        canister = jobCanister;
                    }
                    
                    // Always insert into our new canister collection. We are confident that it should be exported.
                    _newCanisters.Add(canister.Serial, canister);
                }

                // Merging runs for every job canister, including ones already in the export set,
                // so repeated jobs accumulate onto one canister entry.
                canister.MergeWithCanister(jobCanister);
            }
        }
    }
}
