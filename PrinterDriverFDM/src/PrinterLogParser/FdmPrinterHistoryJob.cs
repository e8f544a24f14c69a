/*
 * Builds one print job's history record from printer log lines. JobStartCmd, JobBuildStartCmd,
 * JobBuildDoneCmd and JobDoneCmd each match the raw line against regular expressions and store
 * what they find in properties. When a job has no proper end, JobDoneOnPowerDownOrUpCmd or
 * JobDidNotFinish supply the end instead. A timestamp of zero means that stage has not been seen,
 * and the Is* predicates depend on this. The Canisters map is filled from both the build-start and
 * build-done lines. ConvertToHistoricPrintJob is called last and turns the collected state into a
 * HistoricPrintJob.
 */
using NLog;
using PrinterService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace PrinterDriverFDM.PrinterLogParser
{
    /// <summary>
    /// One instance is filled in place as a job's lines arrive. The parse methods return nothing,
    /// so a field the line lacks is left as whatever ParserUtils returns for it.
    /// </summary>
    public class FdmPrinterHistoryJob
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// JobDidNotFinish uses this as the completion status for a job whose build-done line never
        /// came.
        /// </summary>
        private static string ErrorCompletionStatus = "Error";

        /// <summary>
        /// Keyed by canister serial. A canister that supplies both model and support material has a
        /// single entry, and it gathers spool readings from every build-start and build-done line.
        /// </summary>
        public readonly Dictionary<string, HistoricPrintJobCanister> Canisters = new Dictionary<string, HistoricPrintJobCanister>();

        /// <summary>
        /// Each build-done line that contains partMatlStatus1 appends two entries here and two to
        /// SupportMaterialStatus, so more than one such line makes the lists grow.
        /// </summary>
        public List<string> PartMaterialStatus = new List<string>();
        public List<string> SupportMaterialStatus = new List<string>();

        /// <summary>
        /// The queue id from -id, which may be negative. It is only copied to QueueId on output;
        /// the output Id is a hash made by CreateUniqueId.
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// Zero means no start line has been seen. JobBuildStartCmd fills it in when JobStartCmd
        /// never ran.
        /// </summary>
        public ulong StartTime { get; private set; }
        public string Name { get; private set; }
        public string Owner { get; private set; }
        public double DurationEstimate { get; private set; }
        public string SliceHeight { get; private set; }
        public string ModelTip { get; private set; }
        public string SupportTip { get; private set; }
        public string ModelMaterialName { get; private set; }
        public string SupportMaterialName { get; private set; }
        public double ModelMaterialEstimate { get; private set; }
        public double SupportMaterialEstimate { get; private set; }
        /// <summary>
        /// The raw -pack text. PackListItems holds the same text grouped into (name, count) pairs,
        /// and CountPackListItems counts it again on output.
        /// </summary>
        public string PackList { get; private set; }
        public List<Tuple<string, int>> PackListItems
        {
            get;
            private set;
        }
        public string VersionBuild { get; private set; }
        public double EnvTempOnJobStart { get; private set; }
        public double SupportHeadTempOnJobStart { get; private set; }
        public double ModelHeadTempOnJobStart { get; private set; }
        public string Comment { get; private set; }
        /// <summary>
        /// Read with the two-argument ParseStringValue overload and reported under the "producer"
        /// property. VersionBuild reads the same flag through a regex.
        /// </summary>
        public string Producer { get; set; }


        /// <summary>
        /// Set once, by the first build-start line for the job.
        /// </summary>
        public ulong StartBuildTime { get; private set; }
        public double ModelMaterialAmountAtStart { get; private set; }
        public double SupportMaterialAmountAtStart { get; private set; }
        public double EnvTempOnBuildStart { get; set; }
        public double SupportHeadTempOnBuildStart { get; set; }
        public double ModelHeadTempOnBuildStart { get; set; }


        /// <summary>
        /// Set from the build-done line, or copied from EndTime by JobDidNotFinish.
        /// </summary>
        public ulong EndBuildTime { get; private set; }
        public string CompletionStatus { get; private set; }
        public ulong DurationActual { get; private set; }
        public double ModelMaterialActualUsage { get; private set; }
        public double SupportMaterialActualUsage { get; private set; }
        public double ModelMaterialAtFinish { get; private set; }
        public double SupportMaterialAtFinish { get; private set; }
        public double EnvTempOnBuildDone { get; set; }
        public double SupportHeadTempOnBuildDone { get; set; }
        public double ModelHeadTempOnBuildDone { get; set; }
        public string ReportName { get; set; }


        /// <summary>
        /// Non-zero once the job has ended by any route: a done line, a power down or up, or the
        /// next job's start line.
        /// </summary>
        public ulong EndTime { get; private set; }
        public double EnvTempOnJobDone { get; set; }
        public double SupportHeadTempOnJobDone { get; set; }
        public double ModelHeadTempOnJobDone { get; set; }


        public WaterMark WaterMark { get; private set; }

        /// <summary>
        /// All four predicates treat zero as "not seen", so a log timestamp of exactly 0 would read
        /// as missing.
        /// </summary>
        public bool IsDone()
        {
            return EndTime != 0;
        }

        public bool IsBuildFinished()
        {
            return EndBuildTime != 0;
        }

        public bool IsBuildStarted()
        {
            return StartBuildTime != 0;
        }

        public bool IsStarted()
        {
            return StartTime != 0;
        }

        /// <summary>
        /// Each field is parsed on its own, so a flag missing from the line affects only that
        /// field. For name, owner, pack, producer and comment, the value can be a run of word
        /// characters, a {brace group} or "quoted text", and the captured group keeps the braces or
        /// quotes.
        /// </summary>
        public void JobStartCmd(string jobStartCmd)
        {
            string startTimeRegex = @"jobStartCmd\s\{*(?<startTime>\d+)\}*";
            // Unlike the other event patterns, this one needs exactly one whitespace character
            // after the command word. The digits may be wrapped in braces, so "jobStartCmd {1700}"
            // yields 1700.
            StartTime = ParserUtils.ParseUlongValue(jobStartCmd, startTimeRegex, "startTime");
            Id = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-id\s+(?<id>-?\d+)", "id");
            Name = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "name");
            Owner = ParserUtils.ParseStringValue(jobStartCmd, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "owner");
            DurationEstimate = ParserUtils.ParseDoubleValue(jobStartCmd, @"\s*-timeEst\s+(?<timeEst>\S*)", "timeEst");
            // Tip values must begin with a capital T, or they do not match.
            ModelTip = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-partTip\s+(?<modelTip>T\S*)", "modelTip");
            SupportTip = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-supportTip\s+(?<supportTip>T\S*)", "supportTip");
            // Only a token of the form slice followed by digits is captured, and
            // JobConverter.ParseSliceHeight converts it for the slice_height_mm property.
            SliceHeight = JobConverter.ParseSliceHeight(ParserUtils.ParseStringValue(jobStartCmd, @"\s*-sliceHeight\s*\{*(?<sliceHeight>slice\d+)\}*", "sliceHeight"));
            // The value may not start with '-' or whitespace. This stops the next flag from being
            // taken as the name when the value is missing. The value also needs at least two
            // characters.
            ModelMaterialName = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-partMatlName\s+(?<modelMaterial>[^-\s]\S+)", "modelMaterial");
            SupportMaterialName = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-supportMatlName\s+(?<supportMaterial>[^-\s]\S+)", "supportMaterial");
            // The two-argument overload returns a nullable number; ?? 0 turns a missing estimate
            // into zero.
            ModelMaterialEstimate = ParserUtils.ParseDoubleValue(jobStartCmd, @"partMatlAmt") ?? 0;
            SupportMaterialEstimate = ParserUtils.ParseDoubleValue(jobStartCmd, @"supportMatlAmt") ?? 0;

            PackList = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-pack\s(?<pack>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "pack");
            // Runs on every start line, so it replaces any earlier grouping.
            PackListItems = JobConverter.SplitAndGroupPackListItems(PackList).ToList();
            VersionBuild = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-producer\s(?<versionBuild>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "versionBuild");
            Comment = ParserUtils.ParseStringValue(jobStartCmd, @"\s*-comment\s(?<comment>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "comment");

            ModelHeadTempOnJobStart = ParserUtils.ParseDoubleValue(jobStartCmd,@"\s*-partHeadTemp\s+(?<partHeadTemp>\S*)", "partHeadTemp");
            SupportHeadTempOnJobStart = ParserUtils.ParseDoubleValue(jobStartCmd, @"\s*-supportHeadTemp\s+(?<supportHeadTemp>\S*)", "supportHeadTemp");
            EnvTempOnJobStart = ParserUtils.ParseDoubleValue(jobStartCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", "envTemp");

            Producer = ParserUtils.ParseStringValue(jobStartCmd, "producer");
        }

        /// <summary>
        /// A name or owner mismatch only logs a warning; the line is still applied. Later
        /// build-start lines leave StartBuildTime alone but overwrite the temperatures and spool
        /// amounts and add canister readings.
        /// </summary>
        public void JobBuildStartCmd(string jobBuildStartCmd)
        {
            VerifyLineIsForCurrentJob(jobBuildStartCmd);

            string startBuildTimeRegex = @"jobBuildStartCmd\s*\{*(?<startBuildTime>\d+)\}*";
            // Kept in a local because the canister readings are stamped with this line's time even
            // when StartBuildTime was already set.
            ulong startTime = ParserUtils.ParseUlongValue(jobBuildStartCmd, startBuildTimeRegex, "startBuildTime");
            if (!IsBuildStarted())
            {
                StartBuildTime = startTime;

                if (!IsStarted())
                {
                    // Copying the build start into StartTime makes IsStarted true. It also gives
                    // CreateUniqueId and JobDidNotFinish a start time to work from.
                    StartTime = StartBuildTime;

                    // I think these two are just to make sure the name and owner are there if the JobStartCmd line was not found.
                    Name = ParserUtils.ParseStringValue(jobBuildStartCmd, @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "name");
                    Owner = ParserUtils.ParseStringValue(jobBuildStartCmd, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "owner");
                }
            }

            ModelHeadTempOnBuildStart = ParserUtils.ParseDoubleValue(jobBuildStartCmd, @"\s*-partHeadTemp\s+(?<partHeadTemp>\S*)", "partHeadTemp");
            SupportHeadTempOnBuildStart = ParserUtils.ParseDoubleValue(jobBuildStartCmd, @"\s*-supportHeadTemp\s+(?<supportHeadTemp>\S*)", "supportHeadTemp");
            EnvTempOnBuildStart = ParserUtils.ParseDoubleValue(jobBuildStartCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", "envTemp");

            // prior to Apoc 7.2.0 there was a bug in the applier that printed -1 to the log when the remainder was over 747 cc
            ModelMaterialAmountAtStart = Math.Max(0, ParserUtils.ParseDoubleValue(jobBuildStartCmd, @"\s*-partSpoolAmt\s+(?<modelMaterialAmountAtStart>\S*)", "modelMaterialAmountAtStart"));
            SupportMaterialAmountAtStart = Math.Max(0, ParserUtils.ParseDoubleValue(jobBuildStartCmd, @"\s*-supportSpoolAmt\s+(?<supportMaterialAmountAtStart>\S*)", "supportMaterialAmountAtStart"));

            // collect the FDM equivalent of material UID from the Material Canister
            string modelCanisterSerial = ParserUtils.ParseStringValue(jobBuildStartCmd, "partSerial");
            string modelCanisterLot = ParserUtils.ParseStringValue(jobBuildStartCmd, "partCanisterLot");
            double? modelCanisterSpoolAmount = ParserUtils.ParseDoubleValue(jobBuildStartCmd, "partSpoolAmt");
            // The model call runs before the support call. When both share one serial, the
            // canister is created here and its IsSupport stays false. The spool amount passed to
            // the canister is read unclamped by the two-argument overload.
            UpdateCanister(modelCanisterSerial, modelCanisterLot, startTime, modelCanisterSpoolAmount, "jobBuildStartCmd", false);

            // collect the FDM equivalent of material UID from the Support Material Canister which is most oftenly the same Canister
            string supportCanisterSerial = ParserUtils.ParseStringValue(jobBuildStartCmd, "supportSerial");
            string supportCanisterLot = ParserUtils.ParseStringValue(jobBuildStartCmd, "supportCanisterLot");
            double? supportCanisterSpoolAmount = ParserUtils.ParseDoubleValue(jobBuildStartCmd, "supportSpoolAmt");
            UpdateCanister(supportCanisterSerial, supportCanisterLot, startTime, supportCanisterSpoolAmount, "jobBuildStartCmd", true);
        }

        /// <summary>
        /// Does nothing for a blank serial. Otherwise it finds or creates the canister. A non-empty
        /// lot replaces the batch number, and IsSupport is set only by the first call to see that
        /// canister. When a spool amount exists, it is recorded with its timestamp and event name.
        /// </summary>
        private void UpdateCanister(string serial, string lot, ulong timestamp, double? spoolAmount, string eventName, bool isSupport)
        {
            if (string.IsNullOrWhiteSpace(serial))
            {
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

            if (canister.IsSupport == null)
            {
                canister.IsSupport = isSupport;
            }

            if (spoolAmount != null)
            {
                JobConverter.AddFDMCanisterValue(canister, timestamp, spoolAmount.Value, eventName);
            }
        }

        /// <summary>
        /// Unlike build start, every build-done line overwrites EndBuildTime and the other finish
        /// values. The last such line therefore wins.
        /// </summary>
        public void JobBuildDoneCmd(string jobBuildDoneCmd)
        {
            VerifyLineIsForCurrentJob(jobBuildDoneCmd);

            string endBuildTimeRegex = @"jobBuildDoneCmd\s*\{*(?<endBuildTime>\d+)\}*";
            ulong endBuildTime = ParserUtils.ParseUlongValue(jobBuildDoneCmd, endBuildTimeRegex, "endBuildTime");

            EndBuildTime = endBuildTime;
            CompletionStatus = ParserUtils.ParseStringValue(jobBuildDoneCmd,@"\s*-status\s(?<status>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")","status");
            // The logged build time is kept as given. GetActualDuration decides later whether to
            // trust it.
            DurationActual = ParserUtils.ParseUlongValue(jobBuildDoneCmd, @"\s*-buildTime\s+(?<buildTime>\d+)", "buildTime");
            // Negative usage readings are clamped to 0 in the same way as the spool amounts.
            ModelMaterialActualUsage = Math.Max(0, ParserUtils.ParseDoubleValue(jobBuildDoneCmd, @"\s*-partMatlAmt\s+(?<modelMaterialAmountActual>\S*)", "modelMaterialAmountActual"));
            SupportMaterialActualUsage = Math.Max(0, ParserUtils.ParseDoubleValue(jobBuildDoneCmd, @"\s*-supportMatlAmt\s+(?<supportMaterialAmountActual>\S*)", "supportMaterialAmountActual"));
            // prior to Apoc 7.2.0 there was a bug in the applier that printed -1 to the log when the remainder was over 747 cc
            ModelMaterialAtFinish = Math.Max(0, ParserUtils.ParseDoubleValue(jobBuildDoneCmd, @"\s*-partSpoolAmt\s+(?<modelMaterialAmountAtFinish>\S*)", "modelMaterialAmountAtFinish"));
            SupportMaterialAtFinish = Math.Max(0, ParserUtils.ParseDoubleValue(jobBuildDoneCmd, @"\s*-supportSpoolAmt\s+(?<supportMaterialAmountAtFinish>\S*)", "supportMaterialAmountAtFinish"));

            ModelHeadTempOnBuildDone = ParserUtils.ParseDoubleValue(jobBuildDoneCmd,@"\s*-partHeadTemp\s+(?<partHeadTemp>\S*)", "partHeadTemp");
            SupportHeadTempOnBuildDone = ParserUtils.ParseDoubleValue(jobBuildDoneCmd, @"\s*-supportHeadTemp\s+(?<supportHeadTemp>\S*)", "supportHeadTemp");
            EnvTempOnBuildDone = ParserUtils.ParseDoubleValue(jobBuildDoneCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", "envTemp");

            string parsedReportName = ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-reportName\s(?<reportName>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "reportName");
            // The placeholder report names are dropped, so ReportName stays unset.
            // CanExportJobHistory is then false on output.
            if (parsedReportName != null && isValidReportName(parsedReportName))
            {
                ReportName = parsedReportName;
            }
            // Only partMatlStatus1 is checked. The other three flags are parsed and added whether
            // or not they are present, so each list always grows by two together.
            if (jobBuildDoneCmd.Contains("partMatlStatus1"))
            {
                PartMaterialStatus.Add(ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-partMatlStatus1\s+(?<partMatlStatus1>\d+)", "partMatlStatus1"));
                PartMaterialStatus.Add(ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-partMatlStatus2\s+(?<partMatlStatus2>\d+)", "partMatlStatus2"));
                SupportMaterialStatus.Add(ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-supportMatlStatus1\s+(?<supportMatlStatus1>\d+)", "supportMatlStatus1"));
                SupportMaterialStatus.Add(ParserUtils.ParseStringValue(jobBuildDoneCmd, @"\s*-supportMatlStatus2\s+(?<supportMatlStatus2>\d+)", "supportMatlStatus2"));

            }

            // collect the FDM equivalent of material UID from the Material Canister
            string modelCanisterSerial = ParserUtils.ParseStringValue(jobBuildDoneCmd, "partSerial");
            string modelCanisterLot = ParserUtils.ParseStringValue(jobBuildDoneCmd, "partCanisterLot");
            double? modelCanisterSpoolAmount = ParserUtils.ParseDoubleValue(jobBuildDoneCmd, "partSpoolAmt");
            // Readings from this line are stamped with the build end time, so each canister gets a
            // start and an end point in time.
            UpdateCanister(modelCanisterSerial, modelCanisterLot, endBuildTime, modelCanisterSpoolAmount, "jobBuildDoneCmd", false);

            // collect the FDM equivalent of material UID from the Support Material Canister which is most oftenly the same Canister
            string supportCanisterSerial = ParserUtils.ParseStringValue(jobBuildDoneCmd, "supportSerial");
            string supportCanisterLot = ParserUtils.ParseStringValue(jobBuildDoneCmd, "supportCanisterLot");
            double? supportCanisterSpoolAmount = ParserUtils.ParseDoubleValue(jobBuildDoneCmd, "supportSpoolAmt");
            UpdateCanister(supportCanisterSerial, supportCanisterLot, endBuildTime, supportCanisterSpoolAmount, "jobBuildDoneCmd", true);
        }

        /// <summary>
        /// Exact, case-sensitive matches against the three placeholder report names.
        /// </summary>
        private static bool isValidReportName(string parsedReportName)
        {
            return !parsedReportName.Equals("JobReport_Disabled.sjr")
                    && !parsedReportName.Equals("JobReport_Confidential.sjr")
                    && !parsedReportName.Equals("JobReport_NotSupported.sjr");
        }

        /// <summary>
        /// Setting EndTime makes IsDone true. The temperatures recorded here are the job-done
        /// values, separate from the build-done ones.
        /// </summary>
        public void JobDoneCmd(string jobDoneCmd)
        {
            VerifyLineIsForCurrentJob(jobDoneCmd);

            string endTimeRegex = @"jobDoneCmd\s*\{*(?<doneTime>\d+)\}*";
            EndTime = ParserUtils.ParseUlongValue(jobDoneCmd, endTimeRegex, "doneTime");
            ModelHeadTempOnJobDone = ParserUtils.ParseDoubleValue(jobDoneCmd,@"\s*-partHeadTemp\s+(?<partHeadTemp>\S*)", "partHeadTemp");
            SupportHeadTempOnJobDone = ParserUtils.ParseDoubleValue(jobDoneCmd, @"\s*-supportHeadTemp\s+(?<supportHeadTemp>\S*)", "supportHeadTemp");
            EnvTempOnJobDone = ParserUtils.ParseDoubleValue(jobDoneCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", "envTemp");
        }

        /// <summary>
        /// The command text is put into the pattern unescaped, so any regex metacharacters in it
        /// act as pattern syntax. Only EndTime changes; build end, status and usage stay as they
        /// were.
        /// </summary>
        public void JobDoneOnPowerDownOrUpCmd(string line, string command)
        {
            string endTimeRegex = command + @"\s*\{*(?<powerDownCmdTime>\d+)\}*\s*";
            EndTime = ParserUtils.ParseUlongValue(line, endTimeRegex, "powerDownCmdTime");
        }

        /// <summary>
        /// Closes a job whose done line never came, using the next job's start line. That line's
        /// temperatures and spool amounts become this job's finish values.
        /// </summary>
        public void JobDidNotFinish(string nextJobStartCmd)
        {
            string startTimeRegex = @"jobStartCmd\s\{*(?<startTime>\d+)\}*";
            // note that some jobs don't end on power down
            if (EndTime <= 0)
            {
                EndTime = ParserUtils.ParseUlongValue(nextJobStartCmd, startTimeRegex, "startTime");
            }
            ModelHeadTempOnJobDone = ParserUtils.ParseDoubleValue(nextJobStartCmd, @"\s*-partHeadTemp\s+(?<partHeadTemp>\S*)", "partHeadTemp");
            SupportHeadTempOnJobDone = ParserUtils.ParseDoubleValue(nextJobStartCmd, @"\s*-supportHeadTemp\s+(?<supportHeadTemp>\S*)", "supportHeadTemp");
            EnvTempOnJobDone = ParserUtils.ParseDoubleValue(nextJobStartCmd, @"\s*-envTemp\s+(?<envTemp>\S*)", "envTemp");
            
            // prior to Apoc 7.2.0 there was a bug in the applier that printed -1 to the log when the remainder was over 747 cc
            ModelMaterialAtFinish = Math.Max(0, ParserUtils.ParseDoubleValue(nextJobStartCmd, @"\s*-partSpoolAmt\s+(?<modelMaterialAmountAtFinish>\S*)", "modelMaterialAmountAtFinish"));
            SupportMaterialAtFinish = Math.Max(0, ParserUtils.ParseDoubleValue(nextJobStartCmd, @"\s*-supportSpoolAmt\s+(?<supportMaterialAmountAtFinish>\S*)", "supportMaterialAmountAtFinish"));
            // No build-done figures exist, so actual usage is reported as zero rather than kept
            // from earlier parsing.
            ModelMaterialActualUsage = 0;
            SupportMaterialActualUsage = 0;

            // The build end mirrors the job end so that ConvertToHistoricPrintJob and
            // GetActualDuration have values to use.
            EndBuildTime = EndTime;
            ModelHeadTempOnBuildDone = ModelHeadTempOnJobDone;
            SupportHeadTempOnBuildDone = SupportHeadTempOnJobDone;
            EnvTempOnBuildDone = EnvTempOnJobDone;
            // For example, StartTime 1000 and EndTime 4600 give 3600. If EndTime were below
            // StartTime, the unsigned subtraction would wrap to a value above int.MaxValue, and
            // GetActualDuration would then use its fallback.
            DurationActual = EndTime - StartTime;
            CompletionStatus = ErrorCompletionStatus;
        }

        /// <summary>
        /// All three values must be equal, and this includes null matching null. A line with none
        /// of the flags therefore matches a job whose Id, Name and Owner are all null.
        /// </summary>
        public bool IsLineForCurrentJob(string line)
        {
            string id = ParserUtils.ParseStringValue(line, @"\s*-id\s+(?<id>-?\d+)", "id");
            string name = ParserUtils.ParseStringValue(line, @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "name");
            string owner = ParserUtils.ParseStringValue(line, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "owner");
            return id == Id && name == Name && owner == Owner;
        }

        /// <summary>
        /// A blank or missing name or owner in the line is not counted as a mismatch. A real
        /// mismatch is only logged, and the caller goes on.
        /// </summary>
        private void VerifyLineIsForCurrentJob(string line)
        {
            string name = ParserUtils.ParseStringValue(line, @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "name");
            if (name != Name && !string.IsNullOrWhiteSpace(name))
            {
                logger.Warn("Name mismatch in parser expectected " + Name + " but got " + name);
            }
            string owner = ParserUtils.ParseStringValue(line, @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")", "owner");
            if (owner != Owner && !string.IsNullOrWhiteSpace(owner))
            {
                logger.Warn("Owner mismatch in parser expectected " + Owner + " but got " + owner);
            }
        }

        /// <summary>
        /// The start time is joined directly to the name before hashing, so 1700 and "Part" hash
        /// "1700Part". The same start time and name always give the same id.
        /// </summary>
        private string CreateUniqueId(ulong correctedStartTime)
        {
            return ParserUtils.HashString($"{correctedStartTime}{Name}");
        }

        /// <summary>
        /// The logged build time is used while it is below int.MaxValue, including when it is 0. A
        /// larger value falls back to build end minus build start. That fallback gives 0 when the
        /// end is before the start, for example start 5000 and end 4000.
        /// </summary>
        private ulong GetActualDuration()
        {
            if (DurationActual < int.MaxValue)
            {
                return DurationActual;
            }

            if (EndBuildTime < StartBuildTime)
            {
                return 0;
            }

            return EndBuildTime - StartBuildTime;
        }

        public HistoricPrintJob ConvertToHistoricPrintJob()
        {
            // The hash is built from StartTime, which JobBuildStartCmd may have filled from the
            // build start.
            string id = CreateUniqueId(StartTime);
            string mivovexId = null;
            string name = Name;
            if (Name != null)
            {
                string parsedId;
                string parsedName;
                // When an id can be pulled out of the name, it becomes MivovexId and the remaining
                // name is shown. If not, the full name is kept and MivovexId stays null.
                JobConverter.ExtractNameAndId(Name, out parsedName, out parsedId);
                if (parsedId != null)
                {
                    mivovexId = parsedId;
                    name = parsedName;
                }
            }
            // The build end is preferred when present. For example, EndBuildTime 0 and EndTime
            // 4600 give 4600.
            var endTime = EndBuildTime > 0 ? EndBuildTime : EndTime;
            // DurationEstimated clamps a negative estimate to 0 before the unsigned conversion.
            // Parts stays null when PackListItems was never set. Export is offered only when a
            // valid ReportName was kept.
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
                Parts = PackListItems?.Select(tuple => new HistoricPrintJobPart { Name = tuple.Item1, Quantity = (uint)tuple.Item2}).ToList(),
                Materials = new List<HistoricPrintJobMaterial>
                {
                    new HistoricPrintJobMaterial
                    {
                        // Both materials fall back to "UNKNOWN" for a null or empty name. Amounts
                        // are converted from FDM volume units by JobConverter before being
                        // reported in cm³.
                        Name = DefaultWhenEmpty(ModelMaterialName, "UNKNOWN"),
                        Unit = "cm³",
                        UsageEstimated = JobConverter.ConvertFDMVolumeUnitsToSI(ModelMaterialEstimate),
                        UsageActual = JobConverter.ConvertFDMVolumeUnitsToSI(ModelMaterialActualUsage)
                    },
                    new HistoricPrintJobMaterial
                    {
                        Name = DefaultWhenEmpty(SupportMaterialName, "UNKNOWN"),
                        Unit = "cm³",
                        UsageEstimated = JobConverter.ConvertFDMVolumeUnitsToSI(SupportMaterialEstimate),
                        UsageActual = JobConverter.ConvertFDMVolumeUnitsToSI(SupportMaterialActualUsage),
                        IsSupport = true
                    }
                },
                Properties = new Dictionary<string, string>()
                {
                    { "slice_height_mm",SliceHeight },
                    { "model_tip", ModelTip },
                    { "support_tip", SupportTip },
                    { "pack_list_count", JobConverter.CountPackListItems(PackList).ToString() },
                    { "producer", Producer }
                },
                JobCapabilities = new ReadOnlyDictionary<JobCapability, bool>(new Dictionary<JobCapability, bool>
                {
                    { JobCapability.CanExportJobHistory, !String.IsNullOrWhiteSpace(ReportName) }
                })
            };
        }

        /// <summary>
        /// Only null and empty count as empty, so a whitespace-only name is kept as it is.
        /// </summary>
        private string DefaultWhenEmpty(string value, string defaultValue)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// Replaces any earlier mark with one built from the given line and its number.
        /// </summary>
        internal void UpdateWaterMark(string line, uint lineNumber)
        {
            WaterMark = WaterMark.Create(line, lineNumber);
        }
    }
}
