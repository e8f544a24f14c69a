/*
 * Fills a PrinterStatusItem from a parsed status data set and works out printer-level values:
 * state, controller version, cassettes, material capacity and pending-start warnings.
 * UpdatePrinterStatusFromStatusSource is the main path. It clears the item, then reads the
 * "ExtractedStatus", "General", job and modeler rows and walks the "Cassette" list. After that it
 * hands off to ParseOdometers, the current-job and queue extractors and finally
 * CheckForPendingStartWarnings. Later steps read item fields written by earlier ones, so the order
 * of steps matters. CreatePrinterStatusItem builds a fresh item, and TrimColorCode strips one
 * suffix from a material name using the colorCodes table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

using NLog;
using Newtonsoft.Json;
using FDMStatusTypes.StatusParsing.Utility;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing;
using FDMStatusTypes.StatusFile;

namespace FDMStatusTypes
{
    /// <summary>
    /// A static class to do some file parsing of the Fortus StatusFile
    /// </summary>
    public static class FDMStatusFile
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Suffixes are tried in array order by TrimColorCode, with the underscore forms before the
        /// hyphen forms. Only the first suffix that matches is removed.
        /// </summary>
        private static readonly string[] colorCodes = new[] { "_AMB", "_BLK", "_BLU", "_CST", "_GRN", "_GRY", "_IVR", "_ORG", "_RED", "_WHT", "_YEL", "-AMB", "-BLK", "-BLU", "-CST", "-GRN", "-GRY", "-IVR", "-ORG", "-RED", "-WHT", "-YEL" };

        /// <summary>
        /// Create a local status item, based on name, location and ip address
        /// </summary>
        /// <param name="printerType"></param>
        /// <param name="name"></param>
        /// <param name="location"></param>
        /// <param name="ipAddress"></param>
        /// <param name="disconnected">set printer status to disconnected</param>
        /// <returns></returns>
        public static PrinterStatusItem CreatePrinterStatusItem(PrinterTypes printerType, string name, string location,
            IPAddress ipAddress, bool disconnected = false)
        {
            // ipAddress must not be null, because ToString is called on it directly; the item
            // keeps the address as text.
            var ret = new PrinterStatusItem(printerType, name, location, ipAddress.ToString());

            // Without the flag, this method leaves the status as the constructor set it.
            if (disconnected) { ret.Status = PrinterStates.Disconnected; }

            return ret;
        }

        /// <summary>
        /// Refreshes psi in place from statusSource and does not rethrow. Every failure, including
        /// the StatusParsingException raised below for missing rows, is caught by the outer handler
        /// and only logged, which can leave psi partly filled. When cleanup is true, the source is
        /// disposed in the finally block, so the caller must not use it afterwards.
        /// </summary>
        public static void UpdatePrinterStatusFromStatusSource(PrinterStatusItem psi, IStatusDataSetSource statusSource, bool cleanup)
        {
            try
            {
                // ClearAndDefaultDisconnected runs first so values from an earlier refresh are not
                // mixed with new ones. An invalid source passes true and ends with only the
                // cleared item and a new timestamp.
                var inactive = !statusSource.Valid;
                psi.ClearAndDefaultDisconnected(inactive);
                psi.StatusDateTime = DateTime.Now;
                if (statusSource.Valid)
                {
                    var dataset = statusSource.DataSet;

                    // ExtractedStatus and General are required. The current-job row is optional
                    // and is checked for null where it is used.
                    var statusRow = dataset.GetRow("ExtractedStatus");
                    var genderRow = dataset.GetRow("General");
                    var jobRow = dataset.GetRow("MachineStatusCurrentJob");

                    // if these are missing, somethings horribly wrong!
                    if (statusRow == null)
                    {
                        Logger.Error("Status row is missing for:" + statusSource);
                        // This throw lands in the outer catch of this same method, so callers see
                        // a logged error rather than an exception.
                        throw new StatusParsingException("Status row is missing for:" + statusSource);
                    }

                    if (genderRow == null)
                    {
                        Logger.Error("General row is missing for:" + statusSource);
                        throw new StatusParsingException("General row is missing for:" + statusSource);
                    }

                    IStatusRow modelerRow = null;

                    // bool.TryParse writes false when parsing fails. A column holding "1" or "yes"
                    // therefore sets the flag false, while "True" or "true" sets it true. A
                    // missing column leaves the value untouched.
                    if (genderRow.HasColumn("hasCamera"))
                    {
                        bool.TryParse(genderRow.GetStringValue("hasCamera"), out var hasCamera);
                        psi.HasCamera = hasCamera;
                    }

                    if (genderRow.HasColumn("cameraEnabled"))
                    {
                        bool.TryParse(genderRow.GetStringValue("cameraEnabled"), out var cameraEnabled);
                        psi.CameraEnabled = cameraEnabled;
                    }

                    if (genderRow.HasColumn("remoteSetStandbyModeAllowed"))
                    {
                        bool.TryParse(genderRow.GetStringValue("remoteSetStandbyModeAllowed"), out var supportsPowerManagement);
                        psi.SupportsPowerManagement = supportsPowerManagement;
                    }
                    
                    if (genderRow.HasColumn("remotePauseAllowed"))
                    {
                        bool.TryParse(genderRow.GetStringValue("remotePauseAllowed"), out var supportsPause);
                        psi.SupportsPause = supportsPause;
                    }
                    
                    // This reads SupportsPowerManagement, which was just set from
                    // remoteSetStandbyModeAllowed, so the two blocks must stay in this order.
                    if (psi.SupportsPowerManagement && genderRow.HasColumn("standbyMode"))
                    {
                        var sbm = genderRow.GetStringValue("standbyMode");
                        psi.StandByMode = sbm.ToStandByMode();
                    }

                    // use job confidential value - reflects the jobs current state unlike general
                    if (jobRow != null && jobRow.HasColumn("confidential"))
                    {
                        int ic = 0;
                        // Convert.ToBoolean on an int is true for any nonzero value, so "0" gives
                        // false and "1" or "2" give true. A non-numeric value leaves Confidential
                        // as it was.
                        if (int.TryParse(jobRow.GetStringValue("confidential"), out ic))
                        {
                            psi.Confidential = Convert.ToBoolean(ic);
                        }
                    }

                    // Without a modelerState column, the whole state, material and cassette block
                    // below is skipped and psi keeps what the clear step left.
                    var hasModelerState = statusRow.HasColumn("modelerState");

                    if (hasModelerState)
                    {
                        if (psi.Printer.Gender.Model == "maxum"
                            && statusRow.GetStringValue("modelerState") == "Part Done")
                        {
                            jobRow = dataset.GetRow("MachineStatusPreviousJob");
                        }
                    }

                    // Solo/WF/Fortus...If there is a solo row, we should update the serial number.
                    IStatusRow soloRow = dataset.GetRow("solo");
                    // The solo row sets the serial number first. A productSerialNumber column on
                    // the modeler row further down overwrites it.
                    if (soloRow != null)
                    {
                        psi.Printer.SerialNumber = soloRow.GetStringValue("productSerialNumber");
                    }
                    
                    //  only read material and status elements if the printer isnt disconnected
                    if (hasModelerState &&
                        statusRow.GetStringValue("modelerState").ToLowerInvariant() != "disconnected")
                    {
                        // if there is a problem pulling the status out of the file, lets get more info!
                        try
                        {
                            // These four reads share one try block. A failure in any of them logs
                            // and skips the remaining reads in the block, but the parsing after
                            // the catch still runs.
                            psi.SetStatus(statusRow.GetStringValue("modelerState"));
                            psi.StatusExplanation = statusRow.GetStringValue("statusExplanation");
                            psi.ExplanationType = statusRow.GetStringValue("explanationType");
                            psi.JobName = statusRow.GetStringValue("partName");
                        }
                        catch (Exception e)
                        {
                            // Logging here instead of rethrowing keeps a bad state field from
                            // losing the material and cassette data.
                            Logger.Error(e, "*** PW: Exception: error extracting Printer status  {0}", statusSource);
                        }

                        // Decode modeler type
                        string modelerType = genderRow.GetStringValue("modelerType");
                        // Lower-casing lets the modeler type serve directly as a row name and as
                        // input to the P-class and S-class checks. A null or empty value becomes
                        // an empty string, so ToLowerInvariant never sees null.
                        modelerType =
                            string.IsNullOrEmpty(modelerType)
                            ? string.Empty
                            : modelerType.ToLowerInvariant();
                        modelerRow = dataset.GetRow(modelerType);
                        // When no row is named after the modeler type, the fixed fallback row is
                        // used. An empty type is then replaced by the fallback's lower-case name
                        // so the class checks below test that name; a non-empty unknown type keeps
                        // its own name.
                        if (modelerRow == null)
                        {
                            modelerRow = dataset.GetRow("Mariner");
                            if (string.IsNullOrEmpty(modelerType))
                                modelerType = "mariner";
                        }

                        string version = statusRow.GetStringValue("controllerVersion");
                        // A blank controller version becomes null so the join below can tell a
                        // missing value from a present one.
                        version = string.IsNullOrEmpty(version) ? null : version.Trim();

                        // For P-class and S-class modelers, the modeler row's productVersion is
                        // put in front of the controller version. For example, productVersion
                        // "2.1" with controllerVersion "15" gives "2.1.15", and an empty
                        // controllerVersion gives just "2.1". Other modeler types keep the
                        // controller version alone.
                        if (SpdqUtils.IsModelerPClass(modelerType) || SpdqUtils.IsModelerSClass(modelerType))
                        {
                            if (modelerRow != null && modelerRow.HasColumn("productVersion"))
                            {
                                var mainVersion = modelerRow.GetStringValue("productVersion");
                                mainVersion = string.IsNullOrEmpty(mainVersion) ? null : mainVersion.Trim();

                                if (!string.IsNullOrEmpty(mainVersion))
                                {
                                    if (!string.IsNullOrEmpty(version)) 
                                    {
                                        version = $"{mainVersion}.{version}";
                                    }
                                    else
                                    {
                                        version = mainVersion;
                                    }
                                }
                            }
                        }

                        // An empty result is stored as null, not as an empty string.
                        psi.CurrentControllerVersion = string.IsNullOrEmpty(version) ? null : version.Trim();

                        //Indigo seems to only send controllerCMBVersion, not controllerVersion as of 2021.
                        var controllerCMBVersion = statusRow.GetStringValue("controllerCMBVersion");
                        psi.ControllerCmbVersion = controllerCMBVersion;

                        // The CMB-version check can only switch variable width on. When the
                        // General row has supportsVariableWidth, the next block overrides this in
                        // either direction, except for the printer types excluded by the
                        // gender-type test there.
                        if (PrinterTypesExtensions.ControllerSupportsVariableWidthRoads(psi.Printer.Gender.Type, controllerCMBVersion))
                        {
                            psi.SupportsVariableWidth = true;
                        }

                        if (!psi.Printer.Gender.Type.IsDorado() && genderRow != null && genderRow.HasColumn("supportsVariableWidth"))
                        {
                            psi.SupportsVariableWidth = genderRow.GetBooleanValue("supportsVariableWidth");
                        }

                        if (modelerRow != null && modelerRow.HasColumn("productSerialNumber"))
                        {
                            // This overrides any serial number taken from the solo row.
                            psi.Printer.SerialNumber = modelerRow.GetStringValue("productSerialNumber");
                        }

                        if (modelerRow != null && modelerRow.HasColumn("supportsLockedCmbs"))
                        {
                            psi.SupportsLockedCmbs = modelerRow.GetBooleanValue("supportsLockedCmbs");
                        }

                        if (modelerRow != null && modelerRow.HasColumn("materials"))
                        {
                            var materials = modelerRow.GetStringValue("materials");
                            if (!string.IsNullOrEmpty(materials))
                            {
                                // Each single space becomes a comma and a space, so "A B C"
                                // becomes "A, B, C". Two spaces in a row produce an empty entry
                                // such as "A, , B".
                                psi.Printer.Materials = materials.Trim().Replace(" ", ", ");
                            }
                        }

                        // extract the system time from the printer, making sure to adjust for local time
                        if (genderRow != null && genderRow.HasColumn("serverTime"))
                        {
                            // A bad serverTime is logged and skipped, so the material and cassette
                            // parsing that follows still runs.
                            try
                            {
                                var dateTime = genderRow.GetDateTimeValue("serverTime");
                                if (dateTime.HasValue)
                                {
                                    // Only DateTimeKind is changed to Local; the clock value is
                                    // kept as sent, with no time-zone conversion.
                                    var serverTime = new DateTime(dateTime.Value.Ticks, DateTimeKind.Local);
                                    psi.PrinterSystemTime = serverTime;
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Error(e,
                                    $"*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing serverTime field for printer {psi.Printer.Name}.  {statusSource}");
                            }
                        }

                        // These spool values feed the pause check and the WillRunOut test below.
                        // Unlike most reads here, they are taken without a column check.
                        psi.ModelMaterialRemaining = statusRow.GetDoubleValue("modelMatlRemainingSpool");
                        psi.SupportMaterialRemaining = statusRow.GetDoubleValue("supportMatlRemainingSpool");

                        // note on the Maxum a printer can be out of material and still say pausing at the end
                        if (psi.Status == PrinterStates.Pause)
                        {
                            // A paused printer with either spool at exactly 0 is reported as out
                            // of material. This relies on SetStatus having set Status above.
                            if (psi.ModelMaterialRemaining == 0 || psi.SupportMaterialRemaining == 0)
                            {
                                psi.Status = PrinterStates.OutOfMaterial;
                            }
                        }

                        psi.ModelMaterialRemainingPart = statusRow.GetDoubleValue("modelMatlRemainingPart");
                        psi.SupportMaterialRemainingPart = statusRow.GetDoubleValue("supportMatlRemainingPart");

                        /*runs out of material if material remaining during part < material remaining in spool*/
                        if (psi.ModelMaterialRemainingPart > psi.ModelMaterialRemaining ||
                            psi.SupportMaterialRemainingPart > psi.SupportMaterialRemaining)
                        {
                            // Set when a part needs more than a spool holds, for example model
                            // part 30 against model spool 20. This code only sets the flag and
                            // never clears it.
                            psi.WillRunOut = true;
                        }

                        psi.PctComplete = statusRow.GetIntValue("jobProgress");

                        var timeRemaining = statusRow.GetStringValue("timeRemaining");
                        // Only the first two colon-separated fields are read, as hours and
                        // minutes. "12:30" becomes 12 h 30 min, and "1:05:59" becomes 1 h 5 min
                        // with the third field dropped. A non-numeric part throws a
                        // FormatException, which is logged, and TimeRemaining is not assigned by
                        // this call.
                        if (!string.IsNullOrEmpty(timeRemaining) && timeRemaining.Contains(':'))
                        {
                            try
                            {
                                var trParts = timeRemaining.Split(':');
                                var trLeft = int.Parse(trParts[0], CultureInfo.InvariantCulture);
                                var trRight = int.Parse(trParts[1], CultureInfo.InvariantCulture);
                                psi.TimeRemaining = new TimeSpan(trLeft, trRight, 0);
                            }
                            catch (Exception e)
                            {
                                Logger.Error(e,
                                    $"*** PW: Exception in UpdatePrinterStatusFromFile, parsing timeRemaining for printer {psi.Printer.Name}, timeRemaining {timeRemaining}.  {statusSource}");
                            }
                        }


                        /*******************************
                        //PrinterMaterials 
                        ********************************/
                        var totalModelMaterial = 0.0;
                        // The totals add up every positive initialMatl per material type, and the
                        // tmp values keep the last positive one seen. The counts track cassettes
                        // whose initialMatl is zero or negative. Together these estimate capacity
                        // for cassettes that reported none.
                        var totalSupportMaterial = 0.0;
                        var tmpModelMaterial = 0.0;
                        var tmpSupportMaterial = 0.0;
                        var countOfModelMaterial = 0;
                        var countOfSupportMaterial = 0;

                        var cassettes = dataset.GetList("Cassette");
                        // A missing Cassette list counts as zero cassettes.
                        var cassetteCount = cassettes == null ? 0 : cassettes.Count;
                        // There are two slots per material, filled in order from the modeler row's
                        // first and second head flags. Each loaded cassette of that material uses
                        // the next slot.
                        var modelInHead = new bool[2];
                        var modelInHeadCount = 0;
                        var supportInHead = new bool[2];
                        var supportInHeadCount = 0;
                        // Without a modeler row every head flag stays false, so no cassette is
                        // made Active in the loop below.
                        if(modelerRow != null)
                        {
                            modelInHead[0] = modelerRow.GetBooleanValue("modelInHead");
                            modelInHead[1] = modelerRow.GetBooleanValue("modelInHead2");
                            supportInHead[0] = modelerRow.GetBooleanValue("supportInHead");
                            supportInHead[1] = modelerRow.GetBooleanValue("supportInHead2");
                        }

                        //read cassette data
                        if (cassetteCount >= 2)
                        {
                            // Cassette data is only read when at least two cassettes are listed.
                            // With zero or one, no cassettes are added and MaterialBayConfig is
                            // not set here.
                            psi.MaterialBayConfig = MaterialBayConfigurationExtensions.Parse(psi.Printer.Gender.Type, cassetteCount);

                            for (var ndx = 0; ndx < cassetteCount; ndx++)
                            {
                                try
                                {
                                    var casRow = cassettes.GetRow(ndx);
                                    // The spool column gives the cassette id; without it, the list
                                    // index is used.
                                    var id = casRow.HasColumn("spool") ? casRow.GetIntValue("spool") : ndx;
                                    var cassetteItem = new CassetteItem(id, casRow.GetStringValue("status").Parse(), cassetteCount);

                                    // A positive initialMatl is added to the total and becomes the
                                    // remembered per-cassette amount. Zero or less counts the
                                    // cassette as one with no reported capacity. Without the
                                    // column, the cassette is counted in neither.
                                    if (casRow.HasColumn("initialMatl"))
                                    {
                                        var currentMaterial = casRow.GetFloatValue("initialMatl");
                                        if (currentMaterial > 0)
                                        {
                                            if (cassetteItem.MaterialType == MaterialTypes.Support)
                                            {
                                                totalSupportMaterial += currentMaterial;
                                                tmpSupportMaterial = currentMaterial;
                                            }
                                            else
                                            {
                                                totalModelMaterial += currentMaterial;
                                                tmpModelMaterial = currentMaterial;
                                            }
                                        }
                                        else
                                        {
                                            if (cassetteItem.MaterialType == MaterialTypes.Support)
                                            {
                                                countOfSupportMaterial++;
                                            }
                                            else
                                            {
                                                countOfModelMaterial++;
                                            }
                                        }
                                    }

                                    cassetteItem.Name = casRow.GetStringValue("name");
                                    // InitialMaterial is stored for every cassette, including ones
                                    // whose initialMatl was zero or less and so left out of the
                                    // totals.
                                    cassetteItem.InitialMaterial = Convert.ToDouble(casRow.GetFloatValue("initialMatl"));
                                    cassetteItem.RemainingMaterial = Convert.ToDouble(casRow.GetFloatValue("remainingMatl"));

                                    // extract the mfg date from the cassettes and fix for local time (NOTE: not be consistent from printer to printer)
                                    var dateTime = casRow.GetDateTimeValue("mfgDate");
                                    // This is the same Local relabelling as serverTime, again
                                    // without conversion.
                                    if (dateTime.HasValue)
                                    {
                                        var mfgTime = new DateTime(dateTime.Value.Ticks, DateTimeKind.Local);
                                        cassetteItem.ManufacDate = mfgTime;
                                    }

                                    cassetteItem.ManufacLot = casRow.GetStringValue("mfgLot");
                                    cassetteItem.SerialNumber = casRow.GetStringValue("serialNumber");

                                    // The first-usage date is optional; without it, FirstUsageDate
                                    // is not assigned here.
                                    if (casRow.HasColumn("_1stUsageDate"))
                                    {
                                        var firstUseDate = casRow.GetDateTimeValue("_1stUsageDate");
                                        if (firstUseDate.HasValue)
                                        {
                                            var firstUsageDateTime = new DateTime(firstUseDate.Value.Ticks, DateTimeKind.Local);
                                            cassetteItem.FirstUsageDate = firstUsageDateTime;
                                        }
                                    }

                                    // ValidateStatus runs before the Loaded test so that the test
                                    // sees the adjusted status.
                                    cassetteItem.ValidateStatus();
                                    // Loaded cassettes are matched to head slots in list order.
                                    // The first two loaded support cassettes take supportInHead[0]
                                    // and [1], and other loaded cassettes take the model slots
                                    // while fewer than two are used. A cassette whose slot flag is
                                    // true becomes Active, and once the slots are used, later
                                    // cassettes stay Loaded.
                                    if (cassetteItem.Status == CassetteStatus.Loaded)
                                    {
                                        if (cassetteItem.MaterialType == MaterialTypes.Support && supportInHeadCount < 2)
                                        {
                                            var inHead = supportInHead[supportInHeadCount];
                                            if (inHead)
                                                cassetteItem.Status = CassetteStatus.Active;

                                            supportInHeadCount++;
                                        }
                                        else if (modelInHeadCount < 2)
                                        {
                                            var inHead = modelInHead[modelInHeadCount];
                                            if (inHead)
                                                cassetteItem.Status = CassetteStatus.Active;

                                            modelInHeadCount++;
                                        }
                                    }

                                    // add cassette
                                    psi.Cassettes.Add(cassetteItem);

                                }
                                catch (Exception e)
                                {
                                    // A failing cassette is logged and not added to psi.Cassettes;
                                    // the remaining cassettes are still processed.
                                    Logger.Error(e,
                                        $"*** Exception in PrinterStatusService.UpdatePrinterStatusFromFile while processing Casette {ndx} tag for printer {psi.Printer.Name}. {statusSource}");
                                }
                            }
                        }

                        // T11 machine has four material sources - two consumables in the print module, two tanks in the material cabinet
                        // Maxuum has two sources - empty is counted to be the same as full to create capacity
                        var modelCassettes = new List<CassetteItem>();
                        var supportCassettes = new List<CassetteItem>();

                        foreach (var cassette in psi.Cassettes)
                        {
                            // Empty cassettes are skipped, so they never supply the reported
                            // material type.
                            if (cassette.IsEmpty)
                                continue;
                            if (MaterialTypes.Model == cassette.MaterialType)
                            {
                                modelCassettes.Add(cassette);
                            }
                            else if (MaterialTypes.Support == cassette.MaterialType)
                            {
                                supportCassettes.Add(cassette);
                            }
                        }

                        // An Active cassette wins. Otherwise, a type with exactly one non-empty
                        // cassette uses that cassette. With none, or several that are not active,
                        // the material type below becomes an empty string.
                        var modelCassette = modelCassettes.Find(cassette => cassette.Status == CassetteStatus.Active);
                        if (modelCassette == null && modelCassettes.Count == 1)
                        {
                            modelCassette = modelCassettes[0]; //the only cassette of this type
                        }

                        var supportCassette = supportCassettes.Find(cassette => cassette.Status == CassetteStatus.Active);
                        if (supportCassette == null && supportCassettes.Count == 1)
                        {
                            supportCassette = supportCassettes[0]; //the only cassette of this type
                        }

                        //although not exactly correct (casettes may have been moved since the last updated we cant tell based on the status file), 
                        //...this will be a consistent value which is what we will use.
                        psi.ModelMaterialType = (modelCassette == null) ? string.Empty : modelCassette.Name;
                        psi.SupportMaterialType = (supportCassette == null) ? string.Empty : supportCassette.Name;

                        //These numbers can get too big and in fact overflow because its possible that the Maxum wont read a spool, but will 
                        //use the value from the prior/out of bay cassette, hence we need to coerce this here, to 100 whichis equivalent to full
                        //for 7.3 the user interface was acting up at 100.6 as a value - so deprecating the captured data and going with known spool max
                        psi.ModelMaterialCapacity = totalModelMaterial;     //only an estimate, first we see missing which havent had a capacity reported
                        // For example, model cassettes reporting 92, 92 and 0 give total 184, tmp
                        // 92 and count 1, so capacity becomes 184 + 1 × 92 = 276. If every model
                        // cassette reported 0, tmp stays 0 and capacity is set to 100.
                        psi.SupportMaterialCapacity = totalSupportMaterial;
                        if (countOfModelMaterial > 0)
                        {
                            if (tmpModelMaterial <= 0) //out of range, the cassette is missing so no common capacity amount
                            {
                                psi.ModelMaterialCapacity = 100;
                            }
                            else
                            {
                                psi.ModelMaterialCapacity += countOfModelMaterial * tmpModelMaterial;
                            }
                        }
                        if (countOfSupportMaterial > 0)
                        {
                            if (tmpSupportMaterial <= 0)
                            {
                                psi.SupportMaterialCapacity = 100;
                            }
                            else
                            {
                                psi.SupportMaterialCapacity += countOfSupportMaterial * tmpSupportMaterial;
                            }
                        }

                        //This is also an overflow case
                        if (psi.ModelMaterialCapacity == 0 && psi.SupportMaterialCapacity > 0)
                        {
                            // A side with no capacity takes the other side's value, so model 0
                            // with support 92 gives 92 for both.
                            psi.ModelMaterialCapacity = psi.SupportMaterialCapacity;
                        }

                        if (psi.SupportMaterialCapacity == 0 && psi.ModelMaterialCapacity > 0)
                        {
                            psi.SupportMaterialCapacity = psi.ModelMaterialCapacity;
                        }

                        // When both sides are still 0, for example with fewer than two cassettes,
                        // each is set to 100.
                        if (psi.ModelMaterialCapacity == 0)
                            psi.ModelMaterialCapacity = 100;
                        if (psi.SupportMaterialCapacity == 0)
                            psi.SupportMaterialCapacity = 100;
             
                        // The odometers are read from the modeler row. A null modeler row makes
                        // ParseOdometers return without changes.
                        ParseOdometers(psi, statusSource, modelerRow);

                        //Updated for new variations: Model/Extruder tip and  Support/Extruder tip
                        try
                        {
                            // Tips are only overwritten when the column exists.
                            // CheckForPendingStartWarnings later compares these values against the
                            // queue head.
                            if (genderRow != null && genderRow.HasColumn("partTip"))
                            {
                                psi.ModelTip = genderRow.GetStringValue("partTip");
                            }

                            if (genderRow != null && genderRow.HasColumn("supportTip"))
                            {
                                psi.SupportTip = genderRow.GetStringValue("supportTip");
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e,
                                $"*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing model/support tip fields for printer {psi.Printer.Name}.  {statusSource}");
                        }

                        // temperatures
                        if (genderRow != null)
                        {
                            // One try covers all six temperature reads, so the first failing read
                            // skips the rest of them.
                            try
                            {
                                //envelopeCurrentTemp		"Temperature of the Chamber (Envelope)."
                                if (genderRow.HasColumn("envelopeCurrentTemp"))
                                {
                                    psi.EnvelopeTemp = genderRow.GetDoubleValue("envelopeCurrentTemp");
                                }

                                //envelopeSetTemp			"Target temperature of the Chamber (Envelope) set point control."
                                if (genderRow.HasColumn("envelopeSetTemp"))
                                {
                                    psi.EnvelopeSetpoint = genderRow.GetDoubleValue("envelopeSetTemp");
                                }

                                //partCurrentTemp		"Temperature of the Model (Part) tip heater."
                                if (genderRow.HasColumn("partCurrentTemp"))
                                {
                                    psi.ModelHeadTemp = genderRow.GetDoubleValue("partCurrentTemp");
                                }

                                //partSetTemp			"Target temperature of the Model (Part) tip heater."
                                if (genderRow.HasColumn("partSetTemp"))
                                {
                                    psi.ModelHeadSetpoint = genderRow.GetDoubleValue("partSetTemp");
                                }

                                //supportCurrentTemp		"Temperature of the Support tip heater."
                                if (genderRow.HasColumn("supportCurrentTemp"))
                                {
                                    psi.SupportHeadTemp = genderRow.GetDoubleValue("supportCurrentTemp");
                                }

                                //supportSetTemp			"Target temperature of the Support tip heater."			
                                if (genderRow.HasColumn("supportSetTemp"))
                                {
                                    psi.SupportHeadSetpoint = genderRow.GetDoubleValue("supportSetTemp");
                                }

                            }
                            catch (Exception e)
                            {
                                Logger.Error(e,
                                    $"*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing temperature fields for printer {psi.Printer.Name}.  {statusSource}");
                            }
                       }

                        if (genderRow != null && genderRow.HasColumn("modCount"))
                        {
                            try
                            {
                                // A modCount that cannot be read is logged, and ModCount is not
                                // assigned by this call.
                                psi.ModCount = genderRow.GetIntValue("modCount");
                            }
                            catch (Exception e)
                            {
                                Logger.Error(e,
                                    $"*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing modcount field for printer {psi.Printer.Name}.  {statusSource}");
                            }
                        }

                        // These run after all status and material fields are set.
                        // CheckForPendingStartWarnings then reads psi.Queue together with the tips
                        // and material types worked out above, so it must stay last.
                        CurrentJobExtractor.updateStatusItem(psi, dataset);
                        QueueExtractor.updateStatusItem(psi, dataset);

                        // check for warnings if we got into pending start...
                        if (psi.Status == PrinterStates.PendingStart)
                        {
                            CheckForPendingStartWarnings(psi);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // psi.Printer.Name is read here, so the item needs a Printer even when parsing
                // fails.
                Logger.Error(e, $"*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile for printer {psi.Printer.Name}.  {statusSource}");
            }
            finally
            {
                // With cleanup false, the caller keeps ownership of the source and must dispose
                // it.
                if (cleanup)
                {
                    statusSource.Dispose();
                }
            }
        }

        /// <summary>
        /// Method to parse odometers
        /// </summary>
        /// <param name="psi"></param>
        /// <param name="statusSource"></param>
        /// <param name="genderRow"></param>
        private static void ParseOdometers(PrinterStatusItem psi, IStatusDataSetSource statusSource, IStatusRow genderRow)
        {
            try
            {
                // This returns quietly on a null row. A failing read is logged, and fields
                // assigned before it keep their new values.
                if (genderRow == null) { return; }
                    
                // When both the older and newer column names exist, the extruder name wins because
                // it is assigned second. When neither exists, the odometer becomes null.
                psi.ModelTipOdometer = TryGetDoubleValue(genderRow, "modelTipOdometer");

                // supports new variant of parameter name
                var extruderOdoTemp = TryGetDoubleValue(genderRow, "modelExtruderOdometer");
                if (extruderOdoTemp.HasValue)
                {
                    psi.ModelTipOdometer = extruderOdoTemp;
                }

                psi.SupportTipOdometer = TryGetDoubleValue(genderRow, "supportTipOdometer");

                // supports new variant of parameter name
                var supportExtruderOdoTemp = TryGetDoubleValue(genderRow, "supportExtruderOdometer");
                if (supportExtruderOdoTemp.HasValue)
                {
                    psi.SupportTipOdometer = supportExtruderOdoTemp;
                }

                // Thresholds are read only under the extruder-style names, and a missing column
                // stores null.
                psi.ModelTipOdometerWarningThershold = TryGetDoubleValue(genderRow, "modelExtruderOdometerWarn");
                psi.SupportTipOdometerWarningThershold =
                    TryGetDoubleValue(genderRow, "supportExtruderOdometerWarn");
                psi.ModelTipOdometerErrorThershold = TryGetDoubleValue(genderRow, "modelExtruderOdometerError");
                psi.SupportTipOdometerErrorThershold =
                    TryGetDoubleValue(genderRow, "supportExtruderOdometerError");

                psi.BuildTimeOdometer = TryGetDoubleValue(genderRow, "buildTimeOdometer");
                psi.TipOdometer = TryGetDoubleValue(genderRow, "tipTimeOdometer");

            }
            catch (Exception e)
            {
                Logger.Error(e,
                    $"*** PW: Exception in PrinterStatusService.UpdatePrinterStatusFromFile, reading/parsing odometers for printer {psi.Printer.Name}.  {statusSource}");
            }
        }

        /// <summary>
        /// Method wrapper for doing nested TryGetDoubleValues
        /// </summary>
        /// <param name="statusRow"></param>
        /// <param name="nameOfKey"></param>
        /// <returns></returns>
        private static double? TryGetDoubleValue(IStatusRow statusRow, string nameOfKey)
        {
            // A missing column gives null rather than zero, so callers can tell a value that was
            // not reported from a value of 0.
            if (statusRow.HasColumn(nameOfKey))
            {
                return statusRow.GetDoubleValue(nameOfKey);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Go through the status item and raise any warnings for pending start
        /// </summary>
        /// <param name="psi"></param>
        private static void CheckForPendingStartWarnings(PrinterStatusItem psi)
        {
            // Warnings are only worked out for PendingStart with a non-empty queue. Anything else
            // is logged as an error and no warnings are set.
            if (psi.Status != PrinterStates.PendingStart ||
                psi.Queue == null || psi.Queue.Count == 0)
            {
                Logger.Error(
                    "*** ERROR in PrinterStatusService.CheckForPendingStartWarnings, unexpected data.  Printer {0}",
                    psi.Printer.UniqueID);
                return;
            }

            PrinterGender pg = psi.Printer.Gender;
            // Only the head of the queue is checked against the printer.
            JobItem queH = psi.Queue[0];

            //We do not report a conflict for tip names for single model material printers.
            if (PrinterGender.TypeHasOneMaterial(pg.Type))
                return;

            // check queH (queue item head) against current printer status..
            if (queH.ModelTip != psi.ModelTip && !string.IsNullOrEmpty(queH.ModelTip) && !string.IsNullOrEmpty(psi.ModelTip))
            {
                // A model tip warning needs both names non-empty and different; an empty name on
                // either side raises nothing.
                queH.ChangeModelTipWarning = true;
                queH.ChangeModelTipWarningArgs = new[] { queH.ModelTip, psi.ModelTip };
            }

            //For the PI274, support tip name can be sent by DES stack in the form EXTX_TAIP for 2 tips . 
            //Therefore, check if current support tip name  contains  job support tip name.Fix for defect #6756
            if (queH.SupportTip != psi.SupportTip && !string.IsNullOrEmpty(queH.SupportTip) && !string.IsNullOrEmpty(psi.SupportTip) && !psi.SupportTip.Contains(queH.SupportTip))
            {
                // With the contains test, a current tip "A_B" raises nothing against a job tip
                // "A", while a current "A" against a job "B" does.
                queH.ChangeSupportTipWarning = true;
                queH.ChangeSupportTipWarningArgs = new[] { queH.SupportTip, psi.SupportTip };
            }

            // Model material matching goes through the gender's JobMaterialMatch, which also
            // receives an empty current material type. Support material below uses plain string
            // inequality and needs both names non-empty.
            if (!string.IsNullOrEmpty(queH.ModelMaterial) &&
                !pg.JobMaterialMatch(queH.ModelMaterial, psi.ModelMaterialType))
            {
                queH.ChangeModelMaterialWarning = true;
                queH.ChangeModelMaterialWarningArgs = new[] { queH.ModelMaterial, psi.ModelMaterialType };
            }

            if (!string.IsNullOrEmpty(queH.SupportMaterial) && 
                queH.SupportMaterial != psi.SupportMaterialType && 
                !string.IsNullOrEmpty(queH.SupportMaterial) && 
                !string.IsNullOrEmpty(psi.SupportMaterialType))
            {
                queH.ChangeSupportMaterialWarning = true;
                queH.ChangeSupportMaterialWarningArgs = new[] { queH.SupportMaterial, psi.SupportMaterialType };
            }

            // if there is a material mismatch, then list it, and clear the  for the tip
            if (queH.ChangeModelMaterialWarning)
            {
                // A material warning on one side replaces the tip warning on that side, so at most
                // one of the two is reported per side.
                queH.ChangeModelTipWarning = false;
                queH.ChangeModelTipWarningArgs = null;
            }

            if (queH.ChangeSupportMaterialWarning)
            {
                queH.ChangeSupportTipWarning = false;
                queH.ChangeSupportTipWarningArgs = null;
            }
        }

        public static string TrimColorCode(string materialName)
        {
            // A null name throws at EndsWith. The comparison is case-sensitive, so a lower-case
            // suffix such as "_blk" is not trimmed. Only one suffix is removed: "X_RED-BLK" loses
            // "-BLK" and becomes "X_RED".
            var ret = materialName;

            foreach (var cCode in colorCodes)
            {
                if (ret.EndsWith(cCode, StringComparison.InvariantCulture))
                {
                    // Because the name ends with the suffix, LastIndexOf finds it at the end, so
                    // "ABS_BLK" becomes "ABS".
                    ret = ret.Substring(0, ret.LastIndexOf(cCode, StringComparison.InvariantCulture));
                    break;
                }
            }

            // A name with no listed suffix comes back as it was given.
            return ret;
        }
    }
}
