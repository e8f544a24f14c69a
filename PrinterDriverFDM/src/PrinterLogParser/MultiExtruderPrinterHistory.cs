/*
 * Builds a print history from a multi-extruder printer log, fed one line at a time in log order,
 * for the printer type given at construction. Filament load and unload lines update canister
 * tracking, and job and power lines that pass the watermark check drive a state machine over the
 * current MultiExtruderPrinterHistoryJob. The printer type is passed both when a job starts and
 * when a finished job is converted. Closing out a job merges its canisters into the exported set,
 * appends the converted job, and may advance the output watermark that GetWatermark reports.
 */
using FDMStatusTypes;
using NLog;
using PrinterService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinterDriverFDM.PrinterLogParser
{
    public class MultiExtruderPrinterHistory : IPrinterHistory
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Input watermark used for every freshness check on incoming lines; it is never reassigned
        /// after construction.
        /// </summary>
        private readonly WaterMark _watermark;
        /// <summary>
        /// Printer type given to each job at start and again at conversion, so job parsing and
        /// output can vary by type.
        /// </summary>
        private readonly PrinterTypes _type;
        /// <summary>
        /// Job under construction; replaced by a new empty instance when it is closed out or reset.
        /// </summary>
        private MultiExtruderPrinterHistoryJob _currentJob = new MultiExtruderPrinterHistoryJob();
        private readonly List<HistoricPrintJob> _parsedJobs = new List<HistoricPrintJob>();
        /// <summary>
        /// Every canister seen on a filament line, keyed by serial, kept even when the line is
        /// stale so its name can be reused later.
        /// </summary>
        private readonly Dictionary<string, PrinterService.HistoricPrintJobCanister> _allCanisters = new Dictionary<string, PrinterService.HistoricPrintJobCanister>();
        
        // Keep tracks of only the canisters we are exporting. Other canisters should not be in this collection.
        private readonly Dictionary<string, PrinterService.HistoricPrintJobCanister> _newCanisters = new Dictionary<string, PrinterService.HistoricPrintJobCanister>();
        /// <summary>
        /// Reported watermark; it starts at the input watermark and moves only when a closed-out
        /// job's line counts as fresh against it.
        /// </summary>
        private WaterMark _newWatermark;

        //This is a pseudo-JSON value so occaisionaly it cannot really be parsed with pure regex. For example, this:
        // -part "ID: 117605, Name: Debug.stl, Copies: 1, 110.70mm³ of 115.61mm³, Estimated Build Time: 1h 29m 11s "
        //will cause the line this is a part of the run to be ended early on the " Character in the part string
        private const string nameString = "name";
        private const string serialString = "serial";
        private const string amountString = "amount";
        private const string actionString = "action";
        private const string filamentString = "filament";
        private const string powerString = "power";
        private const string jobString = "job";
        private const string filamentLoadCmdString = "filamentLoadCmd";
        private const string filamentUnloadCmdString = "filamentUnloadCmd";
        private const string jobStartCommandString = "jobStartCmd";
        private const string jobBuildStartCommandString = "jobBuildStartCmd";
        private const string jobBuildDoneCommandString = "jobBuildDoneCmd";
        private const string jobDoneCommandString = "jobDoneCmd";
        /// <summary>
        /// Only the prefix is matched, so any line starting "$powerUp" or "$powerDown" is treated
        /// as a power change.
        /// </summary>
        private const string powerUpCommandString = "powerUp";
        private const string powerDownCommandString = "powerDown";


        /// <summary>
        /// A null watermark falls back to WaterMark.Zero; the output watermark starts at the same
        /// value.
        /// </summary>
        public MultiExtruderPrinterHistory(PrinterTypes type, WaterMark watermark = null)
        {
            _watermark = watermark ?? WaterMark.Zero;
            _newWatermark = _watermark;
            _type = type;
        }

        /// <summary>
        /// Returns the live internal list, so jobs parsed after the call also appear in it.
        /// </summary>
        public List<HistoricPrintJob> GetJobs()
        {
            return _parsedJobs;
        }

        /// <summary>
        /// A new list sorted by serial is built on every call.
        /// </summary>
        public List<PrinterService.HistoricPrintJobCanister> GetCanisters()
        {
            return _newCanisters.Values.OrderBy(c => c.Serial).ToList();
        }

        public Dictionary<string, string> GetPrinterHistoryMetadata()
        {
            //Implementation of this method is optional. PrinterService will handle an empty dictionary case fine.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// A job left in progress when parsing stops has not advanced this value.
        /// </summary>
        public string GetWatermark()
        {
            return _newWatermark.ToString();
        }

        private HistoricPrintJob ConvertJob(MultiExtruderPrinterHistoryJob fdmPrinterHistoryJob)
        {
            return fdmPrinterHistoryJob.ConvertToHistoricPrintJob(_type);
        }

        /// <summary>
        /// Filament lines are handled before VerifyLine, because UpdateCanister records names even
        /// from stale lines; other lines must be fresh and start with "$job" or "$power" to reach
        /// the state machine.
        /// </summary>
        public void ParseLogLine(string line, uint lineNumber = 0)
        {
            if (string.IsNullOrWhiteSpace(line) || !line.StartsWith("$"))
            {
                return;
            }

            if (line.StartsWith("$" + filamentString))
            {
                ParseFilamentLine(lineNumber, line);
            }
            else
            {
                _watermark.VerifyLine(line, lineNumber);

                // Stale job and power lines stop here and never change the current job.
                if (!_watermark.IsFreshLine(lineNumber))
                {
                    return;
                }

                if (!line.StartsWith($"${jobString}") && !line.StartsWith($"${powerString}"))
                {
                    return;
                }
                
                var fixedUpLine = ParserUtils.FixUpJobLogLine(line);

                ParseJobLine(fixedUpLine, lineNumber);
            }
        }

        /// <summary>
        /// Load and unload lines are parsed the same way and differ only in the event name that
        /// prefixes the recorded action.
        /// </summary>
        private void ParseFilamentLine(uint lineNumber, string line)
        {
            if (line.StartsWith($"${filamentLoadCmdString}"))
            {
                var time = ParserUtils.ParseTime(line);
                // The pattern captures into group "name" the text after "-name ": non-blank words,
                // a braced block, or a double-quoted string.
                var name = ParserUtils.ParseStringValue(line, "\\s*-name\\s(?<name>(\\b\\S+\\b)+?|\\{[.\\S\\n\\s-[\\}]]*?\\}|\"[^\\n]*?\")", nameString);
                // The serial is taken only from the "serial" field here.
                var serial = ParserUtils.ParseStringValue(line, serialString);
                var amount = ParserUtils.ParseDoubleValue(line, amountString);
                var action = ParserUtils.ParseStringValue(line, actionString);
                UpdateCanister(lineNumber, serial, name, time, amount, filamentLoadCmdString, action);
            }
            else if (line.StartsWith($"${filamentUnloadCmdString}"))
            {
                var time = ParserUtils.ParseTime(line);
                var name = ParserUtils.ParseStringValue(line, "\\s*-name\\s(?<name>(\\b\\S+\\b)+?|\\{[.\\S\\n\\s-[\\}]]*?\\}|\"[^\\n]*?\")", nameString);
                var serial = ParserUtils.ParseStringValue(line, serialString);
                var amount = ParserUtils.ParseDoubleValue(line, amountString);
                var action = ParserUtils.ParseStringValue(line, actionString);
                UpdateCanister(lineNumber, serial, name, time, amount, filamentUnloadCmdString, action);
            }
        }

        /// <summary>
        /// The name is updated for every line, stale or fresh; the canister joins the export set
        /// and gets a value only for fresh lines.
        /// </summary>
        private void UpdateCanister(uint lineNumber, string serial, string name, ulong timestamp, double? spoolAmount, string eventName, string action)
        {
            // Find the canister, should exist in the dictionary already from the driverlog.
            // If the dictionary does not contain an entry, then we are observing the canister on the job, 
            // but we do not have information about the canister. 
            PrinterService.HistoricPrintJobCanister canister;
            // A first sighting creates the canister with this line's name, which may be null until
            // a later line supplies one.
            if (!_allCanisters.TryGetValue(serial, out canister))
            {
                canister = new PrinterService.HistoricPrintJobCanister() { Serial = serial, Name = name };
                _allCanisters.Add(serial, canister);
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                canister.Name = name;
            }

            // Stale lines stop after the name update, so they neither export the canister nor add
            // values to it.
            if (!_watermark.IsFreshLine(lineNumber))
            {
                return;
            }

            if (!_newCanisters.ContainsKey(serial))
            {
                _newCanisters.Add(serial, canister);
            }

            if (spoolAmount != null)
            {
                // The label is the event name plus "_" and the action when the action is present,
                // e.g. "filamentUnloadCmd" with "abc" gives "filamentUnloadCmd_abc".
                string actionStr = eventName;
                if (!string.IsNullOrWhiteSpace(action))
                {
                    actionStr += "_" + action;
                }
                JobConverter.AddFDMCanisterValue(canister, timestamp, spoolAmount.Value, actionStr);
            }
        }

        /// <summary>
        /// Each branch advances or closes out the current job; the final check closes it out once
        /// start, build start, build done and job done are all set.
        /// </summary>
        private void ParseJobLine(string line, uint lineNumber)
        {
            if (line.StartsWith($"${jobStartCommandString}"))
            {
                // A restart while the previous job had begun but had no finished build flags that
                // job as not finished before it is closed out.
                if (_currentJob.IsStarted() && !_currentJob.IsBuildFinished())
                {
                    _currentJob.JobDidNotFinish(line);
                }
                // Any stage reached on the current job closes it out, so the new start is applied
                // to an empty job.
                if (_currentJob.IsDone() || _currentJob.IsBuildFinished() || _currentJob.IsBuildStarted() || _currentJob.IsStarted())
                {
                    MarkCurrentJobAsParsed();
                }
                
                _currentJob.JobStartCmd(line, _type);
                _currentJob.UpdateWaterMark(line, lineNumber);
            }
            else if (line.StartsWith($"${jobBuildStartCommandString}"))
            {
                // A build start for a different job closes out the current one; for the same job
                // it only updates it.
                if (_currentJob.IsBuildStarted() && !_currentJob.IsLineForCurrentJob(line))
                {
                    MarkCurrentJobAsParsed();
                }
                _currentJob.JobBuildStartCmd(line);
                _currentJob.UpdateWaterMark(line, lineNumber);
            }
            else if (line.StartsWith($"${jobBuildDoneCommandString}"))
            {
                // A second build-done for a job whose build already finished closes that job out
                // without applying this line.
                if (_currentJob.IsBuildFinished())
                {
                    MarkCurrentJobAsParsed();
                }
                else if (_currentJob.IsStarted() || _currentJob.IsBuildStarted())
                {
                    _currentJob.JobBuildDoneCmd(line);
                    _currentJob.UpdateWaterMark(line, lineNumber);
                }
            }
            else if (line.StartsWith($"${jobDoneCommandString}"))
            {
                if (_currentJob.IsStarted())
                {
                    _currentJob.JobDoneCmd(line);
                    _currentJob.UpdateWaterMark(line, lineNumber);
                }
            }
            else if (line.StartsWith($"${powerUpCommandString}") || line.StartsWith($"${powerDownCommandString}"))
            {
                // The level is the first word after "$", e.g. "$powerUpCmd -time 5" gives
                // "powerUpCmd".
                string powerLevel = line.Substring(1).Split(' ')[0];
                // Only a started job that is not yet done is ended by a power change.
                if (_currentJob.IsStarted() && !_currentJob.IsDone())
                {
                    _currentJob.JobDoneOnPowerDownOrUpCmd(line, powerLevel);
                    _currentJob.UpdateWaterMark(line, lineNumber);
                }
            }

            if (_currentJob.IsStarted() && _currentJob.IsBuildStarted() && _currentJob.IsBuildFinished() && _currentJob.IsDone())
            {
                MarkCurrentJobAsParsed();
            }
        }

        /// <summary>
        /// Canisters are merged before the job is converted, and the job field is replaced last, so
        /// the watermark check reads the job just appended.
        /// </summary>
        private void MarkCurrentJobAsParsed()
        {
            var finishedJob = _currentJob;
            AddFinishedJobCanisterData(finishedJob);
            _parsedJobs.Add(ConvertJob(finishedJob));
            
            // The output watermark advances only when the finished job's line is fresh against it,
            // so it never moves backward.
            if (_newWatermark.IsFreshLine(_currentJob.WaterMark.LineNumber))
            {
                _newWatermark = _currentJob.WaterMark;
            }

            _currentJob = new MultiExtruderPrinterHistoryJob();
        }

        /// <summary>
        /// Drops the partial job without recording it or touching the watermark.
        /// </summary>
        public void ResetCurrentJob()
        {
            _currentJob = new MultiExtruderPrinterHistoryJob();
        }

        /// <summary>
        /// Each job canister is looked up in the export set, then in all known canisters; an
        /// unknown serial is logged and the job's own object is exported in its place.
        /// </summary>
        private void AddFinishedJobCanisterData(MultiExtruderPrinterHistoryJob finishedJob)
        {
            foreach (var jobCanister in finishedJob.Canisters.Values)
            {
                PrinterService.HistoricPrintJobCanister canister;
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

                // The merge runs for every job canister, so data from successive jobs builds up on
                // the same exported entry.
                canister.MergeWithCanister(jobCanister);
            }
        }
    }
}
