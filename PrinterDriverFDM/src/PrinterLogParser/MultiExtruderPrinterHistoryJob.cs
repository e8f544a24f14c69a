/*
 * Rebuilds one multi-extruder print job from printer log command lines, which are fed in log
 * order, and then converts the collected state into a HistoricPrintJob. JobStartCmd sets identity,
 * estimates and start materials. JobBuildStartCmd and JobBuildDoneCmd add bay readings and
 * end-of-build materials. JobDoneCmd, JobDoneOnPowerDownOrUpCmd or JobDidNotFinish close the job.
 * Each stage is marked by a nonzero timestamp, which the Is... checks read, and every bay reading
 * is also appended to the per-serial Canisters history. ConvertToHistoricPrintJob reads the state
 * of every stage plus the materials data file, so its output depends on which commands were fed
 * before it.
 */
using FDMStatusTypes;
using Newtonsoft.Json;
using NLog;
using PrinterService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrinterDriverFDM.PrinterLogParser
{
    /// <summary>
    /// Holds the parsed state of a single job. Most fields that a command sets are overwritten each
    /// time that command is fed again, rather than merged.
    /// </summary>
    public class MultiExtruderPrinterHistoryJob
    {
        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Spool history keyed by spool serial, filled from bay readings at build start and build
        /// done. Duplicate serials share one entry, and bays with a blank serial never get one.
        /// </summary>
        public readonly Dictionary<string, HistoricPrintJobCanister> Canisters = new Dictionary<string, HistoricPrintJobCanister>();
        /// <summary>
        /// Each of these names is passed along with a pattern as the named group to read, so it
        /// must match the (?&lt;...&gt;) group in that pattern, e.g. "startTime" for
        /// (?&lt;startTime&gt;\d+).
        /// </summary>
        private const string idString = "id";
        private const string nameString = "name";
        private const string ownerString = "owner";
        private const string producerString = "producer";
        private const string numBaysString = "numBays";
        private const string numExtrudersString = "numExtruders";
        private const string packString = "pack";
        private const string bayString = "bay";
        private const string startTimeString = "startTime";
        private const string startBuildTimeString = "startBuildTime";
        private const string buildTimeString = "buildTime";
        private const string endBuildTimeString = "endBuildTime";
        private const string doneTimeString = "doneTime";
        private const string reportNameString = "reportName";
        private const string guidString = "guid";
        private const string statusString = "status";
        private const string envTempString = "envTemp";
        private const string ovenTempOffsetString = "ovenTempOffset";
        private const string timeEstString = "timeEst";
        private const string commentString = "comment";
        private const string partBuildStyleString = "partBuildStyle";
        private const string systemModeString = "systemMode";
        private const string powerDownCmdTimeString = "powerDownCmdTime";
        /// <summary>
        /// These keys are found as plain substrings to slice materials and bays out of a line;
        /// "-material" and "-bay" are also used as regex patterns to count occurrences, which works
        /// because they contain no special characters.
        /// </summary>
        private const string materialKeyString = "-material";
        private const string ovenTempOffsetKeyString = "-ovenTempOffset";
        private const string numBaysKeyString = "-numBays";
        private const string bayKeyString = "-bay";
        /// <summary>
        /// GetAllMaterials compares its commandName argument with jobStartCmd to choose which key
        /// ends each material window.
        /// </summary>
        private const string jobStartCommandString = "jobStartCmd";
        private const string jobBuildStartCommandString = "jobBuildStartCmd";
        private const string jobBuildDoneCommandString = "jobBuildDoneCmd";
        private const string jobDoneCommandString = "jobDoneCmd";
        private static string ErrorCompletionStatus = "Error";

        public string Id { get; private set; }
        /// <summary>
        /// The timestamps in this class stay zero until the matching command is parsed, and the
        /// Is... checks rely on zero meaning "not seen".
        /// </summary>
        public ulong StartTime { get; private set; }
        public string Name { get; private set; }
        public string Owner { get; private set; }
        public double DurationEstimate { get; private set; }
        /// <summary>
        /// Starts as an empty list so ConvertToHistoricPrintJob can iterate it even if JobStartCmd
        /// never ran; the nozzle lists below start empty for the same reason, as they are joined
        /// there.
        /// </summary>
        public List<MultiExtruderMaterial> MaterialsObjAtJobStart { get; private set; } = new List<MultiExtruderMaterial>();
        public List<string> ModelMaterialNozzles { get; private set; } = new List<string>();
        public List<string> SupportMaterialNozzles { get; private set; } = new List<string>();
        public int NumExtruder { get; private set; }
        public string PackList { get; private set; }
        /// <summary>
        /// Stays null when JobStartCmd never ran; ConvertToHistoricPrintJob then sets Parts to null
        /// through the null-conditional Select.
        /// </summary>
        public List<Tuple<string, int>> PackListItems { get; private set; }
        public string PartBuildStyle { get; private set; }
        public string SystemMode { get; private set; }
        public int OvenTempOffsetOnJobStart { get; private set; }
        public string Comment { get; private set; }
        public string Producer { get; set; }
        public List<MultiExtruderBay> BayObjectAtBuildStart { get; private set; }
        public ulong StartBuildTime { get; private set; }
        public int NumBays { get; private set; }
        public double EnvTempOnBuildStart { get; set; }
        public ulong EndBuildTime { get; private set; }
        public string CompletionStatus { get; private set; }
        /// <summary>
        /// Holds the logged -buildTime, or EndTime minus StartTime after JobDidNotFinish.
        /// </summary>
        public ulong DurationActual { get; private set; }
        public List<MultiExtruderMaterial> MaterialsObjAtJobBuildDone { get; private set; }
        public List<MultiExtruderBay> BaysObjAtJobBuildDone { get; private set; }
        public double EnvTempOnBuildDone { get; set; }
        public string ReportName { get; set; }
        public string Guid { get; set; }
        public ulong EndTime { get; private set; }
        public double EnvTempOnJobDone { get; set; }
        public WaterMark WaterMark { get; private set; }

        /// <summary>
        /// True once EndTime is nonzero, which JobDoneCmd, JobDoneOnPowerDownOrUpCmd and
        /// JobDidNotFinish set.
        /// </summary>
        public bool IsDone()
        {
            return EndTime > 0;
        }

        public bool IsBuildFinished()
        {
            return EndBuildTime > 0;
        }

        /// <summary>
        /// A job seen only from its build start line also counts as started, because
        /// JobBuildStartCmd copies StartBuildTime into StartTime.
        /// </summary>
        public bool IsBuildStarted()
        {
            return StartBuildTime > 0;
        }

        public bool IsStarted()
        {
            return StartTime > 0;
        }

        /// <summary>
        /// Fills identity, estimates, pack list and start-of-job materials from the job's first
        /// line. SetModelAndSupportTipsAtJobStart must come after GetAllMaterials, because it reads
        /// the list just parsed.
        /// </summary>
        public void JobStartCmd(string jobStartCmd, PrinterTypes type)
        {
            //jobStartCmd  {1578335460} -id 100020 -name sphere_microstructure-spheres.builder.stl{sphere_microstructure-inner_spheres.builder.stl}.fff -owner admin -timeEst 30.250000 -numExtruders 2 -material {N500 {Detail} SMDGNX150BBK00000 135.691536 255} -material {N500 {Support} SMSCFA500RDBK00000 118.185093 255} -ovenTempOffset 0 -pack {sphere_microstructure-spheres.builder.stl{sphere_microstructure-inner_spheres.builder.stl}.fff:1} -partBuildStyle Production -systemMode Production
            string startTime = @"jobStartCmd\s\{*(?<startTime>\d+)\}*";
            // Unlike the build and done patterns, this one needs exactly one whitespace character
            // between the command name and the timestamp, so "jobStartCmd {1578335460}" yields
            // 1578335460.
            StartTime = ParserUtils.ParseUlongValue(jobStartCmd, startTime, startTimeString);
            Id = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-id\s+(?<id>-?\d+)", idString);
            // The name may be a bare token, a brace group or a double-quoted string. The bare
            // token is tried first, so in the sample line the whole "...stl{...}.fff" token is
            // taken, as \S+ runs over the braces up to the space. [\S\n\s-[\}]] is .NET character
            // class subtraction, so a brace group stops at its first '}'.
            Name = ParserUtils.ParseStringValue(jobStartCmd,
                                                               @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", nameString);
            // The owner may follow either "-owner " or "owner: ".
            Owner = ParserUtils.ParseStringValue(jobStartCmd, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", ownerString);
            // Read as a double and later converted to whole units by ConvertToHistoricPrintJob,
            // e.g. 30.25 becomes 30.
            DurationEstimate = ParserUtils.ParseDoubleValue(jobStartCmd, @"\s*-timeEst\s+(?<timeEst>\S*)", timeEstString);
            NumExtruder = ParserUtils.ParseIntValue(jobStartCmd, @"\s*-numExtruders\s+(?<numExtruders>\S*)", numExtrudersString);
            // Entries keep log order; PopulateHistoricPrintJobMaterialList pairs each index here
            // with the same index in the build-done list.
            MaterialsObjAtJobStart = GetAllMaterials(jobStartCmd, jobStartCommandString);
            // The nozzle roles come from the materials data file. A material id missing from that
            // file gives the nozzle neither role.
            SetModelAndSupportTipsAtJobStart(MaterialsObjAtJobStart, type);
            OvenTempOffsetOnJobStart = ParserUtils.ParseIntValue(jobStartCmd, @"\s*-ovenTempOffset\s+(?<ovenTempOffset>\S*)", ovenTempOffsetString);
            PackList = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-pack\s(?<pack>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", packString);
            // Derived from the raw pack text just parsed, so PackList must be set first.
            PackListItems = JobConverter.SplitAndGroupPackListItems(PackList).ToList();
            Comment = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-comment\s(?<comment>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", commentString);
            Producer = ParserUtils.ParseStringValue(jobStartCmd, producerString);
            PartBuildStyle = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-partBuildStyle\s+(?<partBuildStyle>\S*)", partBuildStyleString);
            SystemMode = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-systemMode\s+(?<systemMode>\S*)", systemModeString);
        }

        /// <summary>
        /// Records the first build start and the bays loaded at that moment. A repeat of this line
        /// leaves StartBuildTime alone but refreshes temperature, bay count and bays, and adds
        /// another reading to each canister.
        /// </summary>
        public void JobBuildStartCmd(string jobBuildStartCmd)
        {
            // Only logs a warning on a name or owner mismatch; the line is still applied.
            VerifyLineIsForCurrentJob(jobBuildStartCmd);
            //{ 1540306042} -id 1209 -name ScaffoldLattice5{Ultem 9085 Support Material}.fff-owner admin - envTemp 85.000000 - numBays 3 - bay { Spool00000001 SMTWTR123456 132}- bay { Spool00000002 SMTWTR123456 115}- bay { Spool00000003 SMTWTRWORD123456 36}
            string startBuildTime = @"jobBuildStartCmd\s*\{*(?<startBuildTime>\d+)\}*";
            ulong buildStartTime = ParserUtils.ParseUlongValue(jobBuildStartCmd, startBuildTime, startBuildTimeString);
            // Only the first build start time is kept.
            if (!IsBuildStarted())
            {
                StartBuildTime = buildStartTime;
                // Without a prior jobStartCmd the job is seeded from this line: the build start
                // time also becomes the job start, and name and owner are read here. Id is not
                // read, so it keeps its default null.
                if (!IsStarted())
                {
                    StartTime = StartBuildTime;
                    Name = ParserUtils.ParseStringValue(jobBuildStartCmd,
                                                        @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", nameString);
                    Owner = ParserUtils.ParseStringValue(jobBuildStartCmd, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", ownerString);
                }
            }

            EnvTempOnBuildStart = ParserUtils.ParseDoubleValue(jobBuildStartCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", envTempString);
            NumBays = ParserUtils.ParseIntValue(jobBuildStartCmd, @"\s*-numBays\s+(?<numBays>\S*)", numBaysString);
            BayObjectAtBuildStart = GetAllBays(jobBuildStartCmd);
            // Logs each bay's volume against its spool serial with this line's timestamp, tagged
            // as a build-start reading.
            UpdateEachCanister(BayObjectAtBuildStart, jobBuildStartCommandString, buildStartTime);
        }

        /// <summary>
        /// Adds one reading to the history of the spool with this serial, creating the canister the
        /// first time the serial is seen. The batch number is replaced only by a non-empty lot, and
        /// the support flag is set only once, so the first caller decides it.
        /// </summary>
        private void UpdateCanister(string serial,
                                            string lot,
                                            ulong timestamp,
                                            double? spoolAmount,
                                            string eventName,
                                            bool isSupport)
        {
            if (string.IsNullOrWhiteSpace(serial))
            {
                // We can only track canisters with serial numbers.
                return;
            }

            HistoricPrintJobCanister canister;
            if (!Canisters.TryGetValue(serial, out canister))
            {
                canister = new HistoricPrintJobCanister() { Serial = serial };
                Canisters.Add(serial, canister);
            }

            if (!string.IsNullOrEmpty(lot))
            {
                canister.BatchNumber = lot;
            }

            if (!canister.IsSupport.HasValue)
            {
                canister.IsSupport = isSupport;
            }

            // Without an amount the canister, batch and support flag are still registered, but no
            // reading is added.
            if (spoolAmount.HasValue)
            {
                JobConverter.AddFDMCanisterValue(canister, timestamp, spoolAmount.Value, eventName);
            }
        }

        /// <summary>
        /// Closes the build: records end time, build time, status, GUID, report name and
        /// end-of-build materials and bays, then logs a build-done reading for each canister.
        /// </summary>
        public void JobBuildDoneCmd(string jobBuildDoneCmd)
        {
            VerifyLineIsForCurrentJob(jobBuildDoneCmd);

            // jobBuildDoneCmd { 1580397348} -id 1209 -name ScaffoldLattice5{Ultem 9085 Support Material}.fff-owner admin - envTemp 85.000000
            // - buildTime 1532 - status Completed - guid 64EBAA91 - 10BD - 4DD8 - AC07 - EA4E8AD73AFA
            // - reportName JobReport_Disabled.sjr - numBays 3 - bay { Spool00000001 SMTWTR123456 134}
            // - bay { Spool00000002 SMTWTR123456 117}- bay { Spool00000003 SMTWTRWORD123456 62}
            // - material { N500 Model 7B725642PDBK00000 11.910411 255}
            // - material { N500 Support SMTWTRWORD123456 21.907879 255}
            string endBuildTime = @"jobBuildDoneCmd\s*\{*(?<endBuildTime>\d+)\}*";
            ulong buildDoneTime = ParserUtils.ParseUlongValue(jobBuildDoneCmd, endBuildTime, endBuildTimeString);
            EndBuildTime = buildDoneTime;
            // Taken as logged; GetActualDuration falls back to the build timestamps only when this
            // value is int.MaxValue or more.
            DurationActual = ParserUtils.ParseUlongValue(jobBuildDoneCmd, @"\s*-buildTime\s+(?<buildTime>\d+)", buildTimeString);
            CompletionStatus = ParserUtils.ParseStringValue(jobBuildDoneCmd,
                                                            @"\s*-status\s(?<status>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", statusString);

            Guid = ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-guid\s+(?<guid>\S*)", guidString);
            // These counts are reassigned from this line's parse result even though the job start
            // line also supplied the extruder count.
            NumExtruder = ParserUtils.ParseIntValue(jobBuildDoneCmd, @"\s*-numExtruders\s+(?<numExtruders>\S*)", numExtrudersString);
            NumBays = ParserUtils.ParseIntValue(jobBuildDoneCmd, @"\s*-numBays\s+(?<numBays>\S*)", numBaysString);
            var parsedReportName = ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-reportName\s(?<reportName>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", reportNameString);
            // Placeholder report names are rejected, so ReportName keeps its earlier value and
            // history export stays off unless a real report name was seen.
            if (parsedReportName != null && isValidReportName(parsedReportName))
            {
                ReportName = parsedReportName;
            }

            // In the sample the materials follow -numBays, so GetAllMaterials finds no terminator
            // after them and each window runs to the end of the line.
            MaterialsObjAtJobBuildDone = GetAllMaterials(jobBuildDoneCmd, jobBuildDoneCommandString);
            BaysObjAtJobBuildDone = GetAllBays(jobBuildDoneCmd);
            UpdateEachCanister(BaysObjAtJobBuildDone, jobBuildDoneCommandString, buildDoneTime);
        }

        /// <summary>
        /// Exact, case-sensitive comparison; any other name or casing counts as valid.
        /// </summary>
        private static bool isValidReportName(string parsedReportName)
        {
            return !parsedReportName.Equals("JobReport_Disabled.sjr") &&
                   !parsedReportName.Equals("JobReport_Confidential.sjr") &&
                   !parsedReportName.Equals("JobReport_NotSupported.sjr");
        }

        /// <summary>
        /// Sets the end of the whole job. EnvTempOnJobDone is later copied into EnvTempOnBuildDone
        /// by JobDidNotFinish.
        /// </summary>
        public void JobDoneCmd(string jobDoneCmd)
        {
            VerifyLineIsForCurrentJob(jobDoneCmd);
            //{ 1540306042} -id 1209 -name ScaffoldLattice5{Ultem 9085 Support Material}.fff-owner admin - envTemp 85.000000 - numBays 3 - bay { Spool00000001 SMTWTR123456 132}- bay { Spool00000002 SMTWTR123456 115}- bay { Spool00000003 SMTWTRWORD123456 36}
            string doneTime = @"jobDoneCmd\s*\{*(?<doneTime>\d+)\}*";
            EndTime = ParserUtils.ParseUlongValue(jobDoneCmd, doneTime, doneTimeString);
            EnvTempOnJobDone = ParserUtils.ParseDoubleValue(jobDoneCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", envTempString);
        }

        /// <summary>
        /// The command text is spliced into the pattern unescaped, so it must be the literal
        /// command word, and the digits read are those that follow it.
        /// </summary>
        public void JobDoneOnPowerDownOrUpCmd(string line, string command)
        {
            //{ 1545855319} powerDownCmd
            string powerDownCmd = command + @"\s*\{*(?<powerDownCmdTime>\d+)\}*\s*";
            EndTime = ParserUtils.ParseUlongValue(line, powerDownCmd, powerDownCmdTimeString);
        }

        /// <summary>
        /// Closes a job whose next job started before any done line. The next job's start time
        /// becomes EndTime only when no end was recorded; the build end is set to that same time
        /// and the status to Error.
        /// </summary>
        public void JobDidNotFinish(string nextJobStartCmd)
        {
            string startTime = @"jobStartCmd\s\{*(?<startTime>\d+)\}*";
            if (EndTime <= 0)
            {
                EndTime = ParserUtils.ParseUlongValue(nextJobStartCmd, startTime, startTimeString);
            }

            // The next job's start-line materials are stored as end-of-build materials, parsed
            // with the jobStartCmd terminator key.
            MaterialsObjAtJobBuildDone = GetAllMaterials(nextJobStartCmd, jobStartCommandString);
            EndBuildTime = EndTime;
            EnvTempOnBuildDone = EnvTempOnJobDone;
            // For example StartTime 1000 and EndTime 1600 give 600. If EndTime is below StartTime,
            // the ulong subtraction wraps in the default unchecked context to a value above
            // int.MaxValue, which GetActualDuration replaces with EndBuildTime minus
            // StartBuildTime.
            DurationActual = EndTime - StartTime;
            CompletionStatus = ErrorCompletionStatus;
        }

        /// <summary>
        /// Strict match: id, name and owner must all equal the stored values, and a null matches
        /// only null.
        /// </summary>
        public bool IsLineForCurrentJob(string line)
        {
            string id = ParserUtils.ParseStringValue(line, @"\s*-id\s+(?<id>-?\d+)", idString);
            string name = ParserUtils.ParseStringValue(line, @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", nameString);
            string owner = ParserUtils.ParseStringValue(line,
                                                        @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", ownerString);

            return id == Id && name == Name && owner == Owner;
        }

        /// <summary>
        /// Only logs; a blank or missing name or owner on the line is not reported, and the stored
        /// values are never changed.
        /// </summary>
        private void VerifyLineIsForCurrentJob(string line)
        {
            string name = ParserUtils.ParseStringValue(line, @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", nameString);
            if (name != Name && !string.IsNullOrWhiteSpace(name))
            {
                logger.Log(LogLevel.Warn, "Name mismatch in parser expectected " + Name + " but got " + name);
            }

            string owner = ParserUtils.ParseStringValue(line, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", ownerString);
            if (owner != Owner && !string.IsNullOrWhiteSpace(owner))
            {
                logger.Log(LogLevel.Warn, "Owner mismatch in parser expectected " + Owner + " but got " + owner);
            }
        }

        /// <summary>
        /// The hash input is the start time followed directly by the name, e.g. 1578335460 and
        /// "a.fff" give "1578335460a.fff", so two jobs with the same name and start time get the
        /// same id.
        /// </summary>
        private string CreateUniqueId(ulong correctedStartTime)
        {
            return ParserUtils.HashString(correctedStartTime + Name);
        }

        /// <summary>
        /// Every reading here passes an empty lot and isSupport false, so a serial first seen
        /// through a bay is fixed as not support.
        /// </summary>
        private void UpdateEachCanister(List<MultiExtruderBay> bays, string cmd, ulong timeStamp)
        {
            foreach (var bay in bays)
            {
                UpdateCanister(bay.SpoolSerial, "", timeStamp, bay.Volume, cmd, false);
            }
        }

        /// <summary>
        /// Extracts each "-material {...}" object of the line in order, one per occurrence of the
        /// key, and returns an empty list for a blank line.
        /// </summary>
        private List<MultiExtruderMaterial> GetAllMaterials(string cmd, string commandName)
        {
            List<MultiExtruderMaterial> materialsList = new List<MultiExtruderMaterial>();
            if (!string.IsNullOrWhiteSpace(cmd))
            {
                // Any command name other than jobStartCmd uses the -numBays terminator.
                bool isJobBuildStartOrJobBuildDoneCommand = commandName != jobStartCommandString ? true : false;
                int materialsCount = Regex.Matches(cmd, materialKeyString).Count;
                for (int i = 0; i < materialsCount; i++)
                {
                    // The n-th occurrence found here lines up with the Regex count, because the
                    // key is literal text.
                    int materialIndex = IndexOfNth(cmd, materialKeyString, i);
                    int bayIndex = 0;
                    if (isJobBuildStartOrJobBuildDoneCommand)
                    {
                        // For JobBuildStart or JobBuildDone Commands
                        bayIndex = cmd.IndexOf(numBaysKeyString, (materialIndex + 2) /* to avoid reading index from the first material. */);
                    }
                    else
                    {
                        // For JobStart Command
                        bayIndex = cmd.IndexOf(ovenTempOffsetKeyString, (materialIndex + 2) /* to avoid reading index from the first material. */);
                    }
                    if (bayIndex == -1)
                    {
                        // The +1 in the length below then makes the window end at the last
                        // character.
                        bayIndex = cmd.Length - 1;
                    }
                    // The window spans from this material to the terminator, so it can contain
                    // later materials as well. Only the first '{' and the last '}' inside it are
                    // used below. Without a terminator key after the materials, the window runs to the end of the line.
                    string materialsCmdStr = cmd.Substring(materialIndex, bayIndex - materialIndex + 1);
                    int materialsObjBegin = materialsCmdStr.IndexOf('{');

                    // Last index of '}' because actual file name contains flags like } and {. We don't want a mis-match.
                    int materialsObjEnd = materialsCmdStr.LastIndexOf('}');

                    // On the sample start line, the first window runs from "{N500 {Detail}"
                    // through the second material's "255}"; ParseMaterialsObject reads only its
                    // first five tokens, so each occurrence still yields its own material.
                    string materialObject = materialsCmdStr.Substring(materialsObjBegin, materialsObjEnd - materialsObjBegin + 1);
                    materialsList.Add(ParseMaterialsObject(materialObject));
                }
            }
            return materialsList;
        }

        /// <summary>
        /// Extracts each "-bay {...}" object in order. A line with no "-bay", or with no '}' after
        /// the last one, gives an empty list.
        /// </summary>
        private List<MultiExtruderBay> GetAllBays(string cmd)
        {
            List<MultiExtruderBay> baysList = new List<MultiExtruderBay>();
            if (!string.IsNullOrWhiteSpace(cmd))
            {
                // For JobBuildStart or JobBuildDone Commands.
                // Config is always sent together. So, We can assume the following logic to fetch all "{-bay { <spoolSerialNuber> <materialIdList> <volume>}}" objects at at once
                // by Applying regular expression on configCmdStr (see below).
                int firstBayIndex = cmd.IndexOf(bayKeyString, StringComparison.Ordinal);
                int lastBayIndex = cmd.LastIndexOf(bayKeyString);
                int lastClosingIndex = -1;
                if (lastBayIndex != -1)
                {
                    lastClosingIndex = cmd.IndexOf('}', lastBayIndex);
                }

                if (firstBayIndex != -1 && lastBayIndex != -1 && lastClosingIndex != -1)
                {
                    // This slice serves only to count "-bay" keys; each object is then located
                    // again in the full line.
                    string configCmdStr = cmd.Substring(firstBayIndex, lastClosingIndex - firstBayIndex).Trim();
                    int baysCount = Regex.Matches(configCmdStr, bayKeyString).Count;
                    for (int i = 0; i < baysCount; i++)
                    {
                        int bayIndex = IndexOfNth(cmd, bayKeyString, i);
                        int bayClosingIndex = cmd.IndexOf('}', bayIndex);
                        if (bayIndex != -1 && bayClosingIndex != -1)
                        {
                            // "{-bay { <spoolSerialNuber> <materialIdList> <volume>}}"
                            string bayConfigStr = cmd.Substring(bayIndex, bayClosingIndex - bayIndex + 1);
                            // "{<config separated by space>}"
                            string bayObjectStr = Regex.Match(bayConfigStr, @"\{(\s*?.*?)*?\}").Value;
                            baysList.Add(ParseBayObject(bayObjectStr));
                        }
                    }
                }
            }
            return baysList;
        }

        /// <summary>
        /// Returns the start of the zero-based nth occurrence, or -1 when there are fewer. For
        /// "a-bay x -bay y" and nth 1, the first match is at 1, the search resumes at 2 and finds
        /// 8, so 8 is returned. Resuming at offset+1 lets overlapping matches count.
        /// </summary>
        private static int IndexOfNth(string str, string value, int nth = 0)
        {
            if (nth < 0)
                throw new ArgumentException(@"Can not find a negative index of substring in string. Must start with 0");
            int offset = str.IndexOf(value);
            for (int i = 0; i < nth; i++)
            {
                if (offset == -1)
                    return -1;
                offset = str.IndexOf(value, offset + 1);
            }
            return offset;
        }

        /// <summary>
        /// A logged build time of 1532 is returned unchanged. Only values of int.MaxValue or more
        /// fall back to EndBuildTime minus StartBuildTime, and that yields 0 when it would go
        /// negative.
        /// </summary>
        private ulong GetActualDuration()
        {
            if (DurationActual < int.MaxValue)
            {
                return DurationActual;
            }

            if (EndBuildTime < StartBuildTime)
            {
                // Unlikely case of failure to parse - End time can't be less than startTime
                return 0;
            }

            return EndBuildTime - StartBuildTime;
        }

        // New format: -material {N500H Model 11311050A4BK00000 25.590916 255}
        private MultiExtruderMaterial ParseMaterialsObject(string materialsObj)
        {
            // Splitting on single spaces leaves the lone brace of "{ N500" style objects as a
            // token, which the filter drops; double spaces would leave empty tokens that shift
            // positions. "{N500 {Detail} ID 135.69 255}" gives extruder N500, name Detail,
            // estimate 135.69 and nozzle temperature 255, while "{ N500 Model ID 11.91 255}" has
            // no braces around the name, so MaterialName is empty.
            string[] materialObjects = materialsObj.Split(' ');
            materialObjects = materialObjects.Where(val => val != "{" && val != "}").ToArray();
            return new MultiExtruderMaterial()
                   {
                       ExtruderName = materialObjects[0].Trim('{', '}'),
                       MaterialName = Regex.Match(materialObjects[1], @"(?<=\{).*?(?=\})").Value,
                       MaterialId = materialObjects[2],
                       MaterialEstForJob = double.Parse(materialObjects[3]),
                       NozzleTempEstForJob = double.Parse(materialObjects[4].TrimEnd('}'))
                   };
        }

        // { Spool00000002 SMTWTR123456 115}
        private MultiExtruderBay ParseBayObject(string bayObj)
        {
            // "{ Spool1 ID 132}" drops the lone "{" and gives serial Spool1, material id ID and a
            // volume of 132.
            string[] bayObjects = bayObj.Split(' ');
            bayObjects = bayObjects.Where(val => val != "{" && val != "}").ToArray();
            return new MultiExtruderBay()
                   {
                       SpoolSerial = bayObjects[0],
                       MaterialId = bayObjects[1],
                       Volume = double.Parse(bayObjects[2].TrimEnd('}'))
                   };
        }

        /// <summary>
        /// Builds one output entry per material that has nonzero usage at build done, and returns
        /// an empty list when the materials data file yields nothing.
        /// </summary>
        private List<HistoricPrintJobMaterial> PopulateHistoricPrintJobMaterialList(PrinterTypes type)
        {
            // Populating the Materials Object for Historic Print Jobs.
            List<HistoricPrintJobMaterial> historicPrintJobMaterialList = new List<HistoricPrintJobMaterial>();

            // This is used to convert file number to Material Display Names.
            var materialData = FDMStatusTypes.StatusParsing.Utility.ParseUtils.FetchMaterialsData("materialsData.json");
            if (materialData == null || !materialData.Any())
            {
                return historicPrintJobMaterialList;
            }

            // Removing all materials which were not used in the job. Thus, cleaning up all data where MaterialEstForJob = 0.
            // This is done because in the jobDoneCmd and jobBuildDoneCmd all the materials are present irrespective of whether they were there or not.
            var modifiedMaterialsObjAtJobBuildDone = MaterialsObjAtJobBuildDone;
            // The variable refers to the same list, so RemoveAll also removes zero-usage entries
            // from MaterialsObjAtJobBuildDone itself.
            modifiedMaterialsObjAtJobBuildDone.RemoveAll(i => i.MaterialEstForJob == 0);

            // The role comes from the materials data for this printer type. An id missing from
            // that data gives a null Use, which is not Support, so the material takes the model
            // branch.
            for (int i = 0; i < modifiedMaterialsObjAtJobBuildDone.Count(); i++)
            {
                // This is used to obtain materialsEstimate and nozzleTempsEstimate during the time the job was started.
                // Please note that for M450X150H model material is a support material.
                if (modifiedMaterialsObjAtJobBuildDone.Count != 0 &&
                    materialData[FDMStatusTypes.PrinterTypesExtensions.ToPrinterTypeString(type)].FirstOrDefault(val => val.Id ==
                                                                                                               modifiedMaterialsObjAtJobBuildDone[i]
                                                                                                                   .MaterialId)?.Use ==
                    FDMStatusTypes.MultiExtruderStatusFile.MaterialRepresentation.Useage.Support)
                {
                    // This is the case when Model material is a Support Material.
                    // Model material is always the first material in the material's collection discovered in the .log file.
                    if (MaterialsObjAtJobStart.Any() && MaterialsObjAtJobStart != null &&
                        modifiedMaterialsObjAtJobBuildDone.Any() && modifiedMaterialsObjAtJobBuildDone != null)
                    {
                        // The support name comes from the log's brace-wrapped material name, or
                        // "UNKNOWN" when that is empty; the estimate is read at the same index i
                        // in the start list.
                        historicPrintJobMaterialList.Add(new HistoricPrintJobMaterial
                                                         {
                                                             Name =
                                                                 DefaultWhenEmpty(modifiedMaterialsObjAtJobBuildDone[i].MaterialName,
                                                                                  "UNKNOWN"),
                                                             Unit = "cm³",
                                                             UsageEstimated = MaterialsObjAtJobStart[i].MaterialEstForJob,
                                                             UsageActual = modifiedMaterialsObjAtJobBuildDone[i].MaterialEstForJob,
                                                             IsSupport = true
                                                         });
                    }
                }
                else if (modifiedMaterialsObjAtJobBuildDone.Count != 0)
                {
                    // This is the case when Model material is a Model Material.
                    // Model material is always the first material in the material's collection discovered in the .log file.
                    var finish = materialData[FDMStatusTypes.PrinterTypesExtensions.ToPrinterTypeString(type)]
                        .FirstOrDefault(val => val.Id == modifiedMaterialsObjAtJobBuildDone[i].MaterialId)?.Color;
                    // The model name is the display name, a space and the color, e.g. display name
                    // "X" with no color gives "X ".
                    var name = materialData[FDMStatusTypes.PrinterTypesExtensions.ToPrinterTypeString(type)]
                        .FirstOrDefault(val => val.Id == modifiedMaterialsObjAtJobBuildDone[i].MaterialId)?.DisplayName;
                    if (MaterialsObjAtJobStart.Any() && MaterialsObjAtJobStart != null &&
                        modifiedMaterialsObjAtJobBuildDone.Any() && modifiedMaterialsObjAtJobBuildDone != null)
                    {
                        historicPrintJobMaterialList.Add(new HistoricPrintJobMaterial
                                                         {
                                                             Name =
                                                                 DefaultWhenEmpty(name, "UNKNOWN") +
                                                                 " " + DefaultWhenEmpty(finish, ""),
                                                             Unit = "cm³",
                                                             UsageEstimated = MaterialsObjAtJobStart[i].MaterialEstForJob,
                                                             UsageActual = modifiedMaterialsObjAtJobBuildDone[i].MaterialEstForJob,
                                                             IsSupport = false
                                                         });
                    }
                }
            }
            return historicPrintJobMaterialList;
        }

        /// <summary>
        /// Rebuilds both nozzle lists from scratch, so only the latest JobStartCmd counts. A nozzle
        /// is added once per matching material; duplicates are removed only when
        /// ConvertToHistoricPrintJob joins them.
        /// </summary>
        private void SetModelAndSupportTipsAtJobStart(List<MultiExtruderMaterial> materialsObjAtJobStart, PrinterTypes type)
        {
            var materialData = FDMStatusTypes.StatusParsing.Utility.ParseUtils.FetchMaterialsData("materialsData.json");
            ModelMaterialNozzles = new List<string>();
            SupportMaterialNozzles = new List<string>();
            for (int i = 0; i < materialsObjAtJobStart.Count(); i++)
            {
                if (materialData[FDMStatusTypes.PrinterTypesExtensions.ToPrinterTypeString(type)].FirstOrDefault(val => val.Id == materialsObjAtJobStart[i].MaterialId)?.Use ==
                    FDMStatusTypes.MultiExtruderStatusFile.MaterialRepresentation.Useage.Model)
                {
                    ModelMaterialNozzles.Add(materialsObjAtJobStart[i].ExtruderName);
                }
                else if (materialData[FDMStatusTypes.PrinterTypesExtensions.ToPrinterTypeString(type)].FirstOrDefault(val => val.Id == materialsObjAtJobStart[i].MaterialId)?.Use ==
                    FDMStatusTypes.MultiExtruderStatusFile.MaterialRepresentation.Useage.Support)
                {
                    SupportMaterialNozzles.Add(materialsObjAtJobStart[i].ExtruderName);
                }
            }
        }

        /// <summary>
        /// Assembles the output record from every stage parsed so far; the id comes from
        /// CreateUniqueId, while the queue id is the log's -id value.
        /// </summary>
        public HistoricPrintJob ConvertToHistoricPrintJob(PrinterTypes type)
        {
            string id = CreateUniqueId(StartTime);
            string mivovexId = null;
            string name = Name;
            if (Name != null)
            {
                // Name is split only when an id is extracted from it; otherwise the full Name is
                // kept and MivovexId stays null.
                JobConverter.ExtractNameAndId(Name, out string extractedName, out string extractedId);
                if (extractedId != null)
                {
                    name = extractedName;
                    mivovexId = extractedId;
                }
            }
            // The build end time is preferred; the job end time is used only when no build end was
            // recorded.
            ulong endTime = EndBuildTime > 0 ? EndBuildTime : EndTime;

            // We append mm at the end because it's needed for DDS.
            List<string> sliceHeightsMm = new List<string>();
            // Each listed extruder name adds its slice height and other names add nothing; e.g.
            // two N500 materials add ".0250 mm" twice, which Distinct reduces to one.
            foreach (var item in MaterialsObjAtJobStart)
            {
                if (item.ExtruderName == "N350" || item.ExtruderName == "N350H")
                {
                    sliceHeightsMm.Add(".0188 mm");
                }
                if (item.ExtruderName == "N500" || item.ExtruderName == "N500H")
                {
                    sliceHeightsMm.Add(".0250 mm");
                }
                if (item.ExtruderName == "N750" || item.ExtruderName == "N750H")
                {
                    sliceHeightsMm.Add(".0500 mm");
                }
            }

            var materialsList = PopulateHistoricPrintJobMaterialList(type);

            // Negative estimates are clamped to 0 before conversion; the tips and slice heights
            // are joined by commas after removing duplicates, and export is enabled only when
            // ReportName is not blank.
            return new HistoricPrintJob
                   {
                       Name = name,
                       Id = id,
                       QueueId = Id,
                       MivovexId = mivovexId,
                       Owner = Owner,
                       CompletionStatus = CompletionStatus,
                       StartTime = StartTime,
                       EndTime = endTime,
                       DurationActual = GetActualDuration(),
                       DurationEstimated = Convert.ToUInt64(Math.Max(DurationEstimate, 0)),
                       JobDetailedHistoryId = ReportName,
                       Parts =
                           PackListItems?.Select(tuple => new HistoricPrintJobPart()
                                                          { Name = tuple.Item1, Quantity = (uint)tuple.Item2 })
                                        .ToList(),
                       Materials = materialsList,
                       Properties = new Dictionary<string, string>
                                    {
                                        { "pack_list_count", JobConverter.CountPackListItems(PackList).ToString() },
                                        { producerString, Producer },
                                        { "model_tips", string.Join(",", ModelMaterialNozzles.ToArray().Distinct().ToArray()) },
                                        { "support_tip", string.Join(",", SupportMaterialNozzles.ToArray().Distinct().ToArray()) },
                                        { "slice_heights_mm",  string.Join(",", sliceHeightsMm.ToArray().Distinct().ToArray()) }
                                    },
                       JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(new Dictionary<JobCapability, bool>
                                                                                     { { JobCapability.CanExportJobHistory, !String.IsNullOrWhiteSpace(ReportName) } })
                   };
        }

        /// <summary>
        /// Only null or the empty string are replaced; whitespace passes through unchanged.
        /// </summary>
        private string DefaultWhenEmpty(string value, string defaultValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Replaces any earlier watermark with one built from this line and its number.
        /// </summary>
        internal void UpdateWaterMark(string line, uint lineNumber)
        {
            this.WaterMark = WaterMark.Create(line, lineNumber);
        }
    }
}
