using System;
using System.Globalization;
using FDMStatusTypes.StatusParsing.Transformations;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing
{
    /// <summary>
    /// Combines the general, cassette, previous job, current job, queue and machine blocks into one
    /// flat row of derived keys. It has no body of its own, so it is built with a null context and
    /// parser.
    /// </summary>
    public class StatusFileExtracted: StatusFileObject
    {
        /// <summary>
        /// This initializer runs after the const below is compiled in, so its order in the class
        /// does not matter. Invariant culture keeps the decimal point as "." on every locale.
        /// </summary>
        private readonly string QuantumInitialMaterialVolumeString = QuantumInitialMaterialVolume.ToString(
            CultureInfo.InvariantCulture);

        private const double QuantumInitialMaterialVolume = 267.0;

        private readonly StatusFileObject _general;
        private readonly StatusFileCassette _cassette;
        private readonly StatusFileObject _previousjob;
        private readonly StatusFileObject _currentjob;
        private readonly StatusFileQueue _queue;
        private readonly StatusFileObject _machine;
        public StatusFileExtracted(StatusFileObject genObj, StatusFileCassette casObj, StatusFileObject prevjobObj, StatusFileObject curjobObj,
            StatusFileQueue queueObj, StatusFileObject machineObj) : base(ContextType.Extracted, null, null)
        {
            _general = genObj;
            _cassette = casObj;
            _previousjob = prevjobObj;
            _currentjob = curjobObj;
            _queue = queueObj;
            _machine = machineObj;
        }

        /// <summary>
        /// Fills in this object's keys from the blocks held here. Any exception is caught and
        /// returned through parsingError with ParsingError, so a caller has to check the result and
        /// not expect a throw. Keys added before the failure stay in place.
        /// </summary>
        public StsFileStatus PopulateKeys(string currentModeler, string currentModelerIP, ref Exception parsingError)
        {
            var retval = StsFileStatus.Success;
            try {
                var queueLength = _queue.Length;
                var printJob = _currentjob;

                string modelerType = _general.ValueByName("modelerType");
                string modelerStatus = _general.ValueByName("modelerStatus");
                // A missing or empty status is taken to mean the printer is not reachable, so the
                // steps below always have a non-null string to compare against.
                if (String.IsNullOrEmpty(modelerStatus)) {
                    modelerStatus = "Disconnected";
                }

                Add("modelerState", modelerStatus);
                Add("currentModeler", currentModeler);
                Add("currentModelerIP", currentModelerIP);

                string pname = printJob.ValueByName("jobName");
                var havejob = "0";
                // ValueByName returns "" for a missing key, never null, so Equals on pname is
                // always safe here.
                if (!pname.Equals("")) {
                    havejob = "1";
                }

                // Figure out what to call the build based on the current status
                if (modelerStatus.Equals("Idle")) {
                    // We believe we're idle or cooling down
                    // At the moment, our CSR system just looks at Current Job block
                    // to decide if we are actually idle.  That is, if Current Job is
                    // blank, the STS_CSR_Update program will call it idle no matter what
                    // modelerState says.

                    if (!pname.Equals("") || queueLength > 0) // we have a job in the printer or one pending
                    {
                        // Set on the local only. The key written above is overwritten further down
                        // by Set, once the final status is known.
                        modelerStatus = "Pending Start";
                        if (pname.Equals("")) {
                            // we're idle and we have a job pending
                            // use the first job in the pending queue
                            printJob = _queue.FirstObject();
                        }
                    }
                    else if (_machine != null) {
                        // might be waiting for user to put build into printer
                        var internalState = _machine.ValueByName("internalState");
                        // Both values come from ValueByName and so are never null. The null checks
                        // only matter if _machine is a different kind of row.
                        var homeState = _machine.ValueByName("homeState");
                        if (internalState != null && homeState != null &&
                            (internalState.Equals("sttBuildReady") || (internalState.Equals("sttDoorOpen") && homeState.Equals("sttBuildReady")))) {
                            modelerStatus = "Waiting for Part";
                        }
                    }
                }
                else if (modelerStatus.Equals("Part Done") || modelerStatus.Equals("CoolDown")) {
                    // modelerType is "" when the key is absent, so this comparison fails for any
                    // printer that does not report its type.
                    if (modelerType.Equals("quantum")) {
                        // for Quantum printers we have to fool the
                        // CSR_Update program into displaying time remaining/jobProgress from
                        // the previous build because Quantums have that info in the
                        // prevJob block rather than currentJob.  So we copy pieces of
                        // of that info over to currentJob and substitute the modelState

                        printJob = _previousjob;
                    }
                }

                // override the job name in case we changed the printJob to a different block 
                pname = printJob.ValueByName("jobName");
                // Added only after printJob may have been switched, so the name matches the block
                // the time and layer values are read from.
                Add("partName", pname);
                // Set replaces the value added at the top, so only one modelerState value is left
                // in the collection.
                Set("modelerState", modelerStatus);

                // customer message
                var modelerExplanation = _general.ValueByName("modelerExplanation");

                // On STS files from older c/cmbs, the strings may begin w/ "ERROR: " or "WARNING: ".
                // On newer files, they are separate keys:
                //      modelerExplanation: Cmb_printQuantum2: Execute start no tray
                //      modelerExplanationType: ERROR
                // This routine will just remove starting ERROR or WARNING and the following ':'
                var explanationType = "INFO:";
                if (!modelerExplanation.Equals("")) {
                    var colonIndex = modelerExplanation.IndexOf(':');
                    // A colon at index 0 to 3 cannot follow "ERROR" or "WARNING". The whole
                    // message is then kept and shown as text. For example, "ERROR: no tray"
                    // becomes type "ERROR:" and message "no tray". Any other prefix of four or
                    // more characters is also stripped, but the type stays INFO.
                    if (colonIndex >= 4) {
                        var eType = modelerExplanation.Substring(0, colonIndex);
                        if (eType.Equals("WARNING") || eType.Equals("ERROR")) {
                            explanationType = $"{eType}:";
                        }
                        if (colonIndex + 1 < modelerExplanation.Length) {
                            modelerExplanation = modelerExplanation.Substring(colonIndex + 1).Trim();
                        }
                        else {
                            modelerExplanation = "";
                        }
                    }
                    else {
                        modelerExplanation = modelerExplanation.Trim();
                    }
                }
                Add("explanationType", explanationType); // INFO:/WARNING:/ERROR: (for some reason this uses : and not _)

                if (modelerStatus.Equals("Building") && explanationType.Equals("INFO:") &&
                    !SpdqUtils.IsModelerPClass(modelerType)) {
                    // we usually only get a proper modelerExplanation for the P class
                    // use a generic message string to avoid a harmless STS_CSR_Update garble
                    Add("statusExplanation", modelerStatus);
                }
                else {
                    // With an empty explanation this gives a trailing ": ", for example "Idle: ".
                    Add("statusExplanation", $"{modelerStatus}: {modelerExplanation}");
                }

                // query start time
                var startTime = _general.IntValueByName("startTime");
                // Zero means the key is absent or did not parse, since IntValueByName gives 0 in
                // both cases.
                if (startTime == 0) {
                    // older versions of sts don't have startTime, but they do have serverTime
                    startTime = _general.IntValueByName("serverTime");
                }

                Add("startTimeRaw", startTime.ToString(CultureInfo.InvariantCulture));

                // query part elapsed time
                var timeElapsed = -1;
                var timeRemaining = 0;
                var buildProg = 0;

                // deal with oddities of hurried hardware and software development
                if (StatusFileUtility.isBuildingState(modelerStatus) && !pname.Equals("")) {
                    var estBuildTime = printJob.IntValueByName("estimatedBuildTime");
                    timeElapsed = printJob.IntValueByName("buildTime");
                    // For example, an estimate of 3600 with 900 elapsed leaves 2700 remaining,
                    // which gives 100*(3600-2700)/3600 = 25%.
                    timeRemaining = estBuildTime - timeElapsed;
                    if (timeRemaining < 0) {
                        timeRemaining = 0;
                    }

                    if (estBuildTime > 0) {
                        // Integer arithmetic, so the result is truncated toward zero. A zero
                        // estimate leaves progress at 0 rather than dividing by zero.
                        buildProg = 100 * (estBuildTime - timeRemaining) / estBuildTime;
                    }

                    // want to avoid 99% completed bug
                    if (buildProg < 0)
                        buildProg = 0;
                    else if (buildProg > 100)
                        buildProg = 100;

                    // Forces the remaining time to 0 at 100% so the two values never disagree.
                    if (buildProg == 100) {
                        timeRemaining = 0;
                    }

                    // This branch runs before the Pending Start override, so a queued job always
                    // ends up with the full estimate and 0%.
                    if (modelerStatus.Equals("Part Done") || modelerStatus.Equals("CoolDown")) {
                        // progress and time remaining are not reset for build failures
                        // (we want to show how much of a partially completed build may be
                        // salvageable -> progress and time remaining of build failure is the true state)
                        if (!explanationType.Equals("ERROR:")) {
                            timeRemaining = 0;
                            buildProg = 100;
                        }
                    }

                    if (modelerStatus.Equals("Pending Start")) {
                        // force timeRemaining and buildProg --
                        // Some modelers report non-zero remaining/prog for queued jobs.
                        // Probably Quantum.  The C# side can't deal with unusual status
                        // at this time.
                        timeRemaining = estBuildTime;
                        buildProg = 0;
                    }
                }

                if (timeElapsed > 0) {
                    Add("jobElapsedTime", $"{StatusFileUtility.ComputeHourMinString(timeElapsed)} ({buildProg}%)");
                }
                else {
                    Add("jobElapsedTime", "");
                }

                Add("timeRemaining", timeRemaining.ToString(CultureInfo.InvariantCulture));
                Add("jobProgress", buildProg.ToString(CultureInfo.InvariantCulture));

                // layer stats
                var totalLayers = printJob.IntValueByName("totalLayers");
                var currentLayer = printJob.IntValueByName("currentLayer");
                var layerString = "";

                // deal with oddities of hurried hardware and software development
                if (StatusFileUtility.isBuildingState(modelerStatus)) {
                    // A zero total layer count would divide by zero, so the percentage stays at 0
                    // in that case. For example, layer 50 of 200 gives 25%.
                    var layerProg = 0;
                    if (totalLayers != 0) {
                        layerProg = currentLayer * 100 / totalLayers;
                    }

                    layerString = $"{currentLayer} of {totalLayers}   ({layerProg}%)";
                }

                Add("layer", layerString);

                // 7.9: machine total material consumption estimate - PART
                var modelMatlTotalPart = printJob.DoubleValueByName("partTotalMatl");
                // Negative totals or consumption are clamped to zero, so the remaining amount
                // below can never be larger than the total or below zero.
                if (modelMatlTotalPart < 0) {
                    modelMatlTotalPart = 0.0;
                }

                var supportMatlTotalPart = printJob.DoubleValueByName("supportTotalMatl");
                if (supportMatlTotalPart < 0) {
                    supportMatlTotalPart = 0.0;
                }

                // 7.9: machine consumption
                var partConsumed = 0.0;
                var supportConsumed = 0.0;
                if (StatusFileUtility.isBuildingState(modelerStatus)) {
                    // Consumption is only read while building. Otherwise the remaining amount
                    // equals the full part estimate.
                    partConsumed = printJob.DoubleValueByName("partConsumed");
                    if (partConsumed < 0.0) {
                        partConsumed = 0.0;
                    }

                    supportConsumed = printJob.DoubleValueByName("supportConsumed");
                    if (supportConsumed < 0.0) {
                        supportConsumed = 0.0;
                    }
                }

                // 7.9: calculate machine remaining
                var modelMatlRemainingPart = modelMatlTotalPart - partConsumed;
                if (modelMatlRemainingPart < 0.0) {
                    modelMatlRemainingPart = 0.0;
                }

                var supportMatlRemainingPart = supportMatlTotalPart - supportConsumed;
                if (supportMatlRemainingPart < 0.0)
                {
                    supportMatlRemainingPart = 0.0;
                }

                // also need to save total original part estimates for burn-down progress
                Add("modelMatlTotalPart", modelMatlTotalPart.ToString(CultureInfo.InvariantCulture));
                Add("supportMatlTotalPart", supportMatlTotalPart.ToString(CultureInfo.InvariantCulture));

                Add("modelMatlRemainingPart", modelMatlRemainingPart.ToString(CultureInfo.InvariantCulture));
                Add("supportMatlRemainingPart", supportMatlRemainingPart.ToString(CultureInfo.InvariantCulture));

                Add("buildModeCur", "none");

                // query spool material total
                _cassette.TallyActiveMaterials(out var modelMaterialName, out var modelMatlRemainingSpool,
                    out var supportMaterialName, out var supportMatlRemainingSpool);

                Add("modelMatlRemainingSpool", modelMatlRemainingSpool.ToString(CultureInfo.InvariantCulture));
                Add("modelMaterialName", modelMaterialName);

                Add("supportMatlRemainingSpool", supportMatlRemainingSpool.ToString(CultureInfo.InvariantCulture));
                Add("supportMaterialName", supportMaterialName);

                Add("controllerVersion", _general.ValueByName("controllerVersion"));
                Add("controllerCMBVersion", _general.ValueByName("compatibleCMBVersion"));

                // haveCurrentJob is currently only used on the Quantums
                Add("haveCurrentJob", havejob);

                // add initialMatl for Quantum printers
                if (modelerType.Equals("quantum")) {
                    // Overwrites initialMatl on every spool with a fixed volume for this printer
                    // type, whatever value the spool reported.
                    foreach (var statusFileObject in _cassette.Spools) {
                        statusFileObject.Set("initialMatl", QuantumInitialMaterialVolumeString);
                    }
                }
            }
            catch (Exception e) {
                // The exception is handed back to the caller instead of being rethrown; the
                // factory turns it into a StatusParsingException.
                parsingError = e;
                retval = StsFileStatus.ParsingError;
            }

            return retval;
        }
    }
}
