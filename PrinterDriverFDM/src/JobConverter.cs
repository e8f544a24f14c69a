/*
 * Converts printer job records into PrintJob objects for the print service, handling
 * multi-extruder and single-extruder records on separate paths. ConvertCurrentJob and
 * ConvertQueuedJob share the private Convert, which picks a path from the record's exact run-time
 * type. It then fills times, ids, progress, materials, warnings and display properties through the
 * helpers below; for multi-extruder jobs, SetupMultiExtruderProperties appends per-slot offsets,
 * material ids, nozzles and slice heights. Separate helpers count or group comma-separated
 * pack-list items with an optional "*count" suffix. Apart from constants the class has no fields,
 * so calls share no state.
 */
using PrinterService;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FDMStatusTypes;
using PrinterDriverFDM.MaterialRemainingCalculation;
using MultiExtruderJobItem = FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderJobItem;

namespace PrinterDriverFDM
{
    // Helper class that converts a power client job item list to a power service print job
    public static class JobConverter
    {
        /// <summary>
        /// Start marker of a job id at the end of a file name. ExtractNameAndId uses its length for
        /// the cut, but its regex writes the same two characters literally, so both must change
        /// together.
        /// </summary>
        public const string JOB_ID_SEPARATOR = "_@";
        /// <summary>
        /// Count of non-whitespace characters after the marker that make up the id, used both in
        /// the regex and in the substring arithmetic; "gear_@a1b2c" gives "gear" and "a1b2c".
        /// </summary>
        public const int JOB_ID_LENGTH = 5;

        /// <summary>
        /// Scales the single-extruder SliceHeight to the centimetre value shown as "slice_height";
        /// for example, 0.01 gives about 0.0254.
        /// </summary>
        public const double INCH_TO_CM_RATIO = 2.54d; // ratio
        /// <summary>
        /// Scales each multi-extruder slice height to centimetres for "slice_height_N"; for
        /// example, 0.2 gives about 0.02.
        /// </summary>
        public const double MM_TO_CM_RATIO = 0.1d; // ratio
        /// <summary>
        /// For the job currently printing. The true flag makes material estimates match whatever is
        /// loaded in the printer.
        /// </summary>
        public static PrintJob ConvertCurrentJob(string printerId, dynamic jobItem, IMaterialRemainingCalculator materialRemainingCalculator, TimeSpan printerTimeOffset)
        {
            return Convert(printerId, jobItem, materialRemainingCalculator, printerTimeOffset, isCurrentJob: true);
        }

        /// <summary>
        /// For queued jobs. The false flag makes material estimates match by material name.
        /// </summary>
        public static PrintJob ConvertQueuedJob(string printerId, dynamic jobItem, IMaterialRemainingCalculator materialRemainingCalculator, TimeSpan printerTimeOffset)
        {
            return Convert(printerId, jobItem, materialRemainingCalculator, printerTimeOffset, isCurrentJob: false);
        }

        /// <summary>
        /// Shared conversion. A null record gives null; otherwise the record must be a
        /// MultiExtruderJobItem or an FDMStatusTypes.JobItem, because any other type fails when
        /// converted at the end. Times pass through ConvertTime with the printer's offset. The
        /// unique id defaults to printer id, job id and submit timestamp, and is replaced by an id
        /// found at the end of the file name.
        /// </summary>
        private static PrintJob Convert(string printerId, dynamic jobItem, IMaterialRemainingCalculator materialRemainingCalculator, TimeSpan printerTimeOffset, bool isCurrentJob)
        {
            // Returns null instead of throwing, so callers must handle a null job.
            if (jobItem == null)
            {
                return null;
            }

            // Exact type comparison: a subclass of MultiExtruderJobItem is not routed here.
            if (jobItem.GetType() == typeof(MultiExtruderJobItem))
            {
                // Implicit conversion of the dynamic record, checked at run time.
                MultiExtruderJobItem jobitem = jobItem;

                // get the start time of the job.  If none, then use the empty time
                DateTime startTime = jobitem.StartDateTime ?? DateTime.MinValue;
                // Takes CompletionDateTime unless it equals DateTime.MinValue, then the estimated
                // completion. A null outcome becomes MinValue, which ConvertTime reports as 0.
                DateTime endTime = (jobitem.CompletionDateTime != DateTime.MinValue
                    ? jobitem.CompletionDateTime
                    : jobitem.EstCompletionDateTime) ?? DateTime.MinValue;
                string fileName = jobitem.Name;
                // Default id "printer-job-timestamp", replaced below when the file name ends in an
                // id suffix.
                string generatedUniqueJobId = GetGeneratedUniqueJobId(printerId, jobitem);
                string printerJobId;

                // split the file name off
                if (fileName != null)
                {
                    string name;
                    // "gear_@a1b2c" gives the name "gear" and printerJobId "a1b2c". Without the
                    // suffix, printerJobId is null and the original name and default id stay.
                    ExtractNameAndId(fileName, out name, out printerJobId);
                    if (printerJobId != null)
                    {
                        generatedUniqueJobId = printerJobId;
                        fileName = name;
                    }
                }

                // Built once and used twice: stored on the job and fed to the remaining-material
                // estimate.
                var jobMaterialInfo = ConstructJobMaterialInfo(jobitem);
                // Build times arrive in seconds and become whole minutes by integer division, so
                // 3599 gives 59. Percent complete becomes a fraction, so 45 gives 0.45. Missing
                // elapsed time or layers count as 0.
                var multiResult = new PrintJob
                {
                    JobId = jobitem.JobId,
                    Owner = jobitem.Owner, // the person who submitted the job
                    Filename = fileName,
                    StartTime = ConvertTime(printerTimeOffset, startTime),
                    SubmitTime = ConvertTime(printerTimeOffset, jobitem.SubmitDateTime),
                    EndTime = ConvertTime(printerTimeOffset, endTime),
                    EstimatedBuildTimeInMins = (ulong)jobitem.EstBuildTimeSeconds / 60,
                    ElapsedBuildTimeInMins = (ulong)jobitem.ElapsedBuildTimeSeconds.GetValueOrDefault() / 60,
                    Progress = jobitem.PctCompleteTime / 100.0,
                    CurrentSliceNumber = System.Convert.ToUInt64(jobitem.CurrentLayer.GetValueOrDefault()),
                    TotalNumberOfSlices = System.Convert.ToUInt64(jobitem.TotalLayers.GetValueOrDefault()),
                    GeneratedUniqueId = generatedUniqueJobId,
                    JobMaterialInfo = jobMaterialInfo,
                    JobMaterialEstimateInfo = ConstructJobMaterialRemainingInfo(materialRemainingCalculator, jobMaterialInfo, isCurrentJob, true),
                    Warnings = ConstructJobWarnings(jobitem),
                    CustomDisplayableProperties = new HashSet<CustomDisplayableProperty>
                    {
                        new CustomDisplayableProperty
                        {
                            Key = "confidential",
                            Value = jobitem.Confidential.ToString()
                        }
                    }
                };

                // Appends the per-slot properties to this PrintJob and returns the same instance.
                return SetupMultiExtruderProperties(multiResult, jobitem);
            }

            // Every record that is not a MultiExtruderJobItem is converted to a single-extruder
            // JobItem here; a record of another type fails at run time.
            FDMStatusTypes.JobItem singleJobItem = jobItem;

            // get the start time of the job.  If none, then use the empty time
            DateTime singleStartTime = singleJobItem.StartDateTime ?? DateTime.MinValue;
            // Same end-time rule as above: completion time unless MinValue, else the estimate,
            // with null giving MinValue and so a timestamp of 0.
            DateTime singleEndTime = (singleJobItem.CompletionDateTime != DateTime.MinValue
                ? singleJobItem.CompletionDateTime
                : singleJobItem.EstCompletionDateTime) ?? DateTime.MinValue;
            string singleFileName = singleJobItem.Name;
            // Default "printer-job-timestamp" id, kept unless the file name carries an id suffix.
            string singleGeneratedUniqueJobId = GetGeneratedUniqueJobId(printerId, singleJobItem);
            string singlePrinterJobId;

            // split the file name off
            if (singleFileName != null)
            {
                string singleName;
                // Removes a trailing "_@" plus five-character id from the file name and, when
                // present, uses that id as the unique id.
                ExtractNameAndId(singleFileName, out singleName, out singlePrinterJobId);
                if (singlePrinterJobId != null)
                {
                    singleGeneratedUniqueJobId = singlePrinterJobId;
                    singleFileName = singleName;
                }
            }
            // Single-extruder volumes are in FDM units and are converted to SI inside
            // ConstructJobMaterialInfo, before the estimate uses them.
            var singleJobMaterialInfo = ConstructJobMaterialInfo(singleJobItem);
            // Build times here are already minutes and are only cast. Model and support tips join
            // the confidential flag as display properties.
            var result = new PrintJob
            {
                JobId = singleJobItem.JobId,
                Owner = singleJobItem.Owner, // the person who submitted the job
                Filename = singleFileName,
                StartTime = ConvertTime(printerTimeOffset, singleStartTime),
                SubmitTime = ConvertTime(printerTimeOffset, jobItem.SubmitDateTime),
                EndTime = ConvertTime(printerTimeOffset, singleEndTime),
                EstimatedBuildTimeInMins = (ulong)singleJobItem.EstBuildTimeMins,
                ElapsedBuildTimeInMins = (ulong)singleJobItem.ElapsedBuildTimeMins.GetValueOrDefault(),
                Progress = singleJobItem.PctCompleteTime / 100.0,
                CurrentSliceNumber = System.Convert.ToUInt64(singleJobItem.CurrentLayer.GetValueOrDefault()),
                TotalNumberOfSlices = System.Convert.ToUInt64(singleJobItem.TotalLayers.GetValueOrDefault()),
                GeneratedUniqueId = singleGeneratedUniqueJobId,
                JobMaterialInfo = singleJobMaterialInfo,
                JobMaterialEstimateInfo = ConstructJobMaterialRemainingInfo(materialRemainingCalculator, singleJobMaterialInfo, isCurrentJob, false), 
                CustomDisplayableProperties = new HashSet<CustomDisplayableProperty>
                {
                    new CustomDisplayableProperty
                    {
                        Key = "model_tip",
                        Value = singleJobItem.ModelTip
                    },
                    new CustomDisplayableProperty
                    {
                        Key = "support_tip",
                        Value = singleJobItem.SupportTip
                    },
                    new CustomDisplayableProperty
                    {
                        Key = "confidential",
                        Value = singleJobItem.Confidential.ToString()
                    }
                },
                Warnings = ConstructJobWarnings(jobItem)
            };

            // finally, add the calculated slice height
            if (!(jobItem.SliceHeight > 0)) return result;
            // Reached only when SliceHeight is greater than 0; zero, a negative value or NaN
            // returns early above. The dynamic product picks its ToString overload at run time, so
            // 0.01 becomes about 0.0254 in cm.
            dynamic sliceHeight = jobItem.SliceHeight * INCH_TO_CM_RATIO;
            var customDisplayableProperty =
                new CustomDisplayableProperty
                {
                    Key = "slice_height", Value = sliceHeight.ToString(CultureInfo.InvariantCulture),
                    Unit = "cm", DecimalPlaces = 4
                };
            result.CustomDisplayableProperties.Add(customDisplayableProperty);

            return result;
        }

        /// <summary>
        /// Splits a suffix of "_@" plus five non-whitespace characters off a name. With no match,
        /// cleanName is the input and id is null. A null name makes Regex.Match throw, so Convert
        /// tests for null before calling.
        /// </summary>
        public static void ExtractNameAndId(string name, out string cleanName, out string id)
        {
            id = null;
            cleanName = name;

            // The $ anchor means only a suffix at the very end counts: "a_@12345" matches, but
            // "a_@123456" does not.
            var match = Regex.Match(name, @"_@(\S{" + JOB_ID_LENGTH + @"})$");
            if (match.Success)
            {
                // Cuts the separator and id lengths from the end: "gear_@a1b2c" has 11 characters,
                // and 11 - 2 - 5 = 4 leaves "gear".
                cleanName = name.Substring(0, name.Length - JOB_ID_SEPARATOR.Length - JOB_ID_LENGTH);
                id = match.Groups[1].Value;
            }
        }

        /// <summary>
        /// DateTime.MinValue stands for no time and gives 0. Other values are shifted by
        /// printerTimeOffset and then turned into a Unix timestamp by DateTimeUtil.
        /// </summary>
        private static ulong ConvertTime(TimeSpan printerTimeOffset, DateTime startTime)
        {
            if (startTime == DateTime.MinValue)
            {
                return 0;
            }

            return DateTimeUtil.DateTimeToUnixTimestamp(startTime.Add(printerTimeOffset));
        }

        /// <summary>
        /// Builds the default unique id from printer id, job id and submit time.
        /// </summary>
        private static string GetGeneratedUniqueJobId(string printerId, dynamic jobItem)
        {
            // The submit time is converted here without the printer offset and without the
            // MinValue check that ConvertTime applies.
            return string.Format("{0}-{1}-{2}", printerId, jobItem.JobId, DateTimeUtil.DateTimeToUnixTimestamp(jobItem.SubmitDateTime));
        }

        /// <summary>
        /// Builds the material list. For a multi-extruder record, entries follow
        /// MaterialExtruderInfoList: the first is model material, the rest support, with amounts
        /// used as given. A single-extruder record always gives one model and one support entry,
        /// with volumes converted from FDM units.
        /// </summary>
        private static JobMaterialInfo ConstructJobMaterialInfo(dynamic jobItem)
        {
            //update supported material list
            var materialsDict = FDMStatusTypes.StatusParsing.Utility.ParseUtils.FetchMaterialsData("materialsData.json");
            // Same exact type test as in Convert, so both methods take the same branch for a
            // record.
            if (jobItem.GetType() == typeof(MultiExtruderJobItem))
            {
                var jobInfo = new JobMaterialInfo();
                var mJobItem = jobItem as MultiExtruderJobItem;
                // Printer type string used as the key into the material catalogue.
                var printerType = mJobItem.Type.ToPrinterTypeString();
                // Slot 0 is read without a count check, so the list must contain at least one
                // entry or the indexer throws.
                var jobMaterial1 = new JobMaterial();
                jobMaterial1.Dimension = MaterialDimensionType.Mass;
                //in case there is MaterialNameOverride
                jobMaterial1.Name = mJobItem.MaterialExtruderInfoList[0].MaterialName;
                // The display name is looked up by material id in the catalogue for this printer
                // type. A missing type throws here; a missing id leaves this name and colour blank,
                // and gives the other materials their material name. The first material also gets
                // its colour added.
                jobMaterial1.DisplayName = materialsDict[printerType]
                               .FirstOrDefault(val => val.Id == mJobItem.MaterialExtruderInfoList[0].MaterialID)
                               ?.DisplayName+ " "+ materialsDict[printerType]
                               .FirstOrDefault(val => val.Id == mJobItem.MaterialExtruderInfoList[0].MaterialID)
                               ?.Color;
                jobMaterial1.DisplayUnit = "cm3";
                jobMaterial1.EstimatedAmount = mJobItem.MaterialExtruderInfoList[0].EstTotalMaterialForJob;
                // Consumed is estimated total minus remaining; for example, 120 and 45 give 75.
                jobMaterial1.ConsumedAmount = (mJobItem.MaterialExtruderInfoList[0].EstTotalMaterialForJob - mJobItem.MaterialExtruderInfoList[0].EstRemainingForJob);
                jobMaterial1.RemainingAmount = mJobItem.MaterialExtruderInfoList[0].EstRemainingForJob;
                jobMaterial1.IsSupport = false;
                // Only slot 0 checks for a null material name before
                // PrinterGender.GetBaseMaterial; the later slots call it directly.
                if (mJobItem.MaterialExtruderInfoList[0].MaterialName != null)
                {
                    jobMaterial1.BaseName = PrinterGender.GetBaseMaterial(mJobItem.MaterialExtruderInfoList[0].MaterialName);
                }
                jobInfo.AddJobMaterial(jobMaterial1);
                var jobMaterial2 = new JobMaterial();
                // The second slot is added only when present; it and later slots are flagged as
                // support.
                if (mJobItem.MaterialExtruderInfoList.Count > 1)
                {
                    jobMaterial2.Dimension = MaterialDimensionType.Mass;
                    jobMaterial2.Name = mJobItem.MaterialExtruderInfoList[1].MaterialName;
                    // Catalogue display name without colour; when the id is not in the catalogue,
                    // the material name is used instead.
                    jobMaterial2.DisplayName = materialsDict[printerType]
                               .FirstOrDefault(val => val.Id == mJobItem.MaterialExtruderInfoList[1].MaterialID)
                               ?.DisplayName ?? mJobItem.MaterialExtruderInfoList[1].MaterialName;
                    jobMaterial2.DisplayUnit = "cm3";
                    jobMaterial2.EstimatedAmount = mJobItem.MaterialExtruderInfoList[1].EstTotalMaterialForJob;
                    jobMaterial2.ConsumedAmount = (mJobItem.MaterialExtruderInfoList[1].EstTotalMaterialForJob - mJobItem.MaterialExtruderInfoList[1].EstRemainingForJob);
                    jobMaterial2.RemainingAmount = mJobItem.MaterialExtruderInfoList[1].EstRemainingForJob;
                    jobMaterial2.IsSupport = true;
                    jobMaterial2.BaseName = PrinterGender.GetBaseMaterial(mJobItem.MaterialExtruderInfoList[1].MaterialName);
                    jobInfo.AddJobMaterial(jobMaterial2);
                }

                // Third slot, read only when the list has three or more entries.
                if (mJobItem.MaterialExtruderInfoList.Count > 2)
                {
                    var jobMaterial3 = new JobMaterial();
                    jobMaterial3.Dimension = MaterialDimensionType.Mass;
                    jobMaterial3.Name = mJobItem.MaterialExtruderInfoList[2].MaterialName;
                    jobMaterial3.DisplayName = materialsDict[printerType]
                       .FirstOrDefault(val => val.Id == mJobItem.MaterialExtruderInfoList[2].MaterialID)
                       ?.DisplayName ?? mJobItem.MaterialExtruderInfoList[2].MaterialName;
                    jobMaterial3.DisplayUnit = "cm3";
                    jobMaterial3.EstimatedAmount = mJobItem.MaterialExtruderInfoList[2].EstTotalMaterialForJob;
                    jobMaterial3.ConsumedAmount = (mJobItem.MaterialExtruderInfoList[2].EstTotalMaterialForJob - mJobItem.MaterialExtruderInfoList[2].EstRemainingForJob);
                    jobMaterial3.RemainingAmount = mJobItem.MaterialExtruderInfoList[2].EstRemainingForJob;
                    jobMaterial3.IsSupport = true;
                    jobMaterial3.BaseName = PrinterGender.GetBaseMaterial(mJobItem.MaterialExtruderInfoList[2].MaterialName);
                    jobInfo.AddJobMaterial(jobMaterial3);
                }
                // The fourth slot is read only when the list has exactly four entries, so a longer
                // list contributes only its first three.
                if (mJobItem.MaterialExtruderInfoList.Count == 4)
                {
                    var jobMaterial3 = new JobMaterial();
                    jobMaterial3.Dimension = MaterialDimensionType.Mass;
                    jobMaterial3.Name = mJobItem.MaterialExtruderInfoList[3].MaterialName;
                    jobMaterial3.DisplayName = materialsDict[printerType]
                       .FirstOrDefault(val => val.Id == mJobItem.MaterialExtruderInfoList[3].MaterialID)
                       ?.DisplayName ?? mJobItem.MaterialExtruderInfoList[3].MaterialName;
                    jobMaterial3.DisplayUnit = "cm3";
                    jobMaterial3.EstimatedAmount = mJobItem.MaterialExtruderInfoList[3].EstTotalMaterialForJob;
                    jobMaterial3.ConsumedAmount = (mJobItem.MaterialExtruderInfoList[3].EstTotalMaterialForJob - mJobItem.MaterialExtruderInfoList[3].EstRemainingForJob);
                    jobMaterial3.RemainingAmount = mJobItem.MaterialExtruderInfoList[3].EstRemainingForJob;
                    jobMaterial3.IsSupport = true;
                    jobMaterial3.BaseName = PrinterGender.GetBaseMaterial(mJobItem.MaterialExtruderInfoList[3].MaterialName);
                    jobInfo.AddJobMaterial(jobMaterial3);
                }

                return jobInfo;
            }
            // Single-extruder record, converted from dynamic at run time.
            FDMStatusTypes.JobItem singleJobItem = jobItem;

            // Model and support material are copied by name, and each name doubles as its display
            // name.
            var modelMaterial = new JobMaterial();
            modelMaterial.Dimension = MaterialDimensionType.Mass;
            modelMaterial.Name = singleJobItem.ModelMaterial;
            modelMaterial.DisplayName = singleJobItem.ModelMaterial;
            modelMaterial.DisplayUnit = "cm3";
            // Each volume is converted from FDM units to SI.
            modelMaterial.EstimatedAmount = ConvertFDMVolumeUnitsToSI(singleJobItem.EstModelMaterialVol);
            modelMaterial.ConsumedAmount = ConvertFDMVolumeUnitsToSI(singleJobItem.ModelMaterialConsumed);
            modelMaterial.RemainingAmount = ConvertFDMVolumeUnitsToSI(singleJobItem.ModelMaterialRemaining);
            modelMaterial.IsSupport = false;
            if (singleJobItem.ModelMaterial != null)
            {
                modelMaterial.BaseName = PrinterGender.GetBaseMaterial(singleJobItem.ModelMaterial);
            }
            var supportMaterial = new JobMaterial();
            supportMaterial.Dimension = MaterialDimensionType.Mass;
            supportMaterial.Name = singleJobItem.SupportMaterial;
            supportMaterial.DisplayName = singleJobItem.SupportMaterial;
            supportMaterial.DisplayUnit = "cm3";
            supportMaterial.EstimatedAmount = ConvertFDMVolumeUnitsToSI(singleJobItem.EstSupportMaterialVol);
            supportMaterial.ConsumedAmount = ConvertFDMVolumeUnitsToSI(singleJobItem.SupportMaterialConsumed);
            supportMaterial.RemainingAmount = ConvertFDMVolumeUnitsToSI(singleJobItem.SupportMaterialRemaining);
            supportMaterial.IsSupport = true;
            if (singleJobItem.SupportMaterial != null)
            {
                supportMaterial.BaseName = PrinterGender.GetBaseMaterial(singleJobItem.SupportMaterial);
            }

            // The model entry always precedes the support entry.
            var resultJobInfo = new JobMaterialInfo();
            resultJobInfo.AddJobMaterial(modelMaterial);
            resultJobInfo.AddJobMaterial(supportMaterial);
            return resultJobInfo;
        }

        /// <summary>
        /// Turns "slice&lt;N&gt;" into the integer N times 0.0254, written in invariant culture, so
        /// "slice10" gives about "0.254". Null, blank, or text not starting with the case-sensitive
        /// "slice" gives null. A suffix that is not an integer, such as "slice1.5", makes int.Parse
        /// throw FormatException.
        /// </summary>
        public static string ParseSliceHeight(string sliceHeight)
        {
            if (string.IsNullOrWhiteSpace(sliceHeight) || !sliceHeight.StartsWith("slice"))
            {
                return null;
            }

            double dShVal = int.Parse(sliceHeight.Substring("slice".Length)) * 0.0254;
            return dShVal.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds named warnings. For multi-extruder records, a slot's out-of-material warning is
        /// skipped when the same slot has a change-material warning; the order is out-of-material
        /// 1-4, nozzle changes 1-4, material changes 1-4. For single-extruder records, current and
        /// next-cartridge flags merge into one warning per material, and change warnings carry
        /// their arguments.
        /// </summary>
        private static List<Warning> ConstructJobWarnings(dynamic jobitem)
        {
            var warningsList = new List<Warning>();

            if (jobitem.GetType() == typeof(MultiExtruderJobItem))
            {
                // For example, Material1OOMWarning together with ChangeMaterial1Warning leaves
                // only ChangeMaterial1Warning in the result.
                if (jobitem.Material1OOMWarning && !jobitem.ChangeMaterial1Warning)
                {
                    warningsList.Add(new Warning("Material1OOMWarning"));
                }
                if (jobitem.Material2OOMWarning && !jobitem.ChangeMaterial2Warning)
                {
                    warningsList.Add(new Warning("Material2OOMWarning"));
                }
                if (jobitem.Material3OOMWarning && !jobitem.ChangeMaterial3Warning)
                {
                    warningsList.Add(new Warning("Material3OOMWarning"));
                }
                if (jobitem.Material4OOMWarning && !jobitem.ChangeMaterial4Warning)
                {
                    warningsList.Add(new Warning("Material4OOMWarning"));
                }
                // Nozzle and material change warnings are added whenever their flags are set.
                if (jobitem.ChangeNozzle1Warning)
                {
                    warningsList.Add(new Warning("ChangeNozzle1Warning"));
                }
                if (jobitem.ChangeNozzle2Warning)
                {
                    warningsList.Add(new Warning("ChangeNozzle2Warning"));
                }
                if (jobitem.ChangeNozzle3Warning)
                {
                    warningsList.Add(new Warning("ChangeNozzle3Warning"));
                }
                if (jobitem.ChangeNozzle4Warning)
                {
                    warningsList.Add(new Warning("ChangeNozzle4Warning"));
                }
                if (jobitem.ChangeMaterial1Warning)
                {
                    warningsList.Add(new Warning("ChangeMaterial1Warning"));
                }
                if (jobitem.ChangeMaterial2Warning)
                {
                    warningsList.Add(new Warning("ChangeMaterial2Warning"));
                }
                if (jobitem.ChangeMaterial3Warning)
                {
                    warningsList.Add(new Warning("ChangeMaterial3Warning"));
                }
                if (jobitem.ChangeMaterial4Warning)
                {
                    warningsList.Add(new Warning("ChangeMaterial4Warning"));
                }
            }
            else
            {
                // Both flags map to the same ModelOOMWarning, so the result does not say which was
                // set.
                if (jobitem.ModelOOMWarning || jobitem.ModelOOMNextCartWarning)
                {
                    warningsList.Add(new Warning("ModelOOMWarning"));
                }
                if (jobitem.SupportOOMWarning || jobitem.SupportOOMNextCartWarning)
                {
                    warningsList.Add(new Warning("SupportOOMWarning"));
                }
                // These change warnings include the record's argument values.
                if (jobitem.ChangeModelMaterialWarning)
                {
                    warningsList.Add(new Warning("ChangeModelMaterialWarning", jobitem.ChangeModelMaterialWarningArgs));
                }
                if (jobitem.ChangeModelTipWarning)
                {
                    warningsList.Add(new Warning("ChangeModelTipWarning", jobitem.ChangeModelTipWarningArgs));
                }
                if (jobitem.ChangeSupportMaterialWarning)
                {
                    warningsList.Add(new Warning("ChangeSupportMaterialWarning", jobitem.ChangeSupportMaterialWarningArgs));
                }
                if (jobitem.ChangeSupportTipWarning)
                {
                    warningsList.Add(new Warning("ChangeSupportTipWarning", jobitem.ChangeSupportTipWarningArgs));
                }
            }

            return warningsList;
        }

        /// <summary>
        /// Passes the volume to MaterialConverter with the FDM unit system; it serves every
        /// single-extruder volume and canister values.
        /// </summary>
        public static double ConvertFDMVolumeUnitsToSI(double? volume)
        {
            return MaterialConverter.ConvertToSI(volume, UnitSystems.FDM);
        }

        /// <summary>
        /// Converts a raw FDM counter value to SI and stores it on the canister as "cm³" with the
        /// given timestamp and event name.
        /// </summary>
        public static void AddFDMCanisterValue(HistoricPrintJobCanister canister, ulong timestamp, double value, string eventName)
        {
            double convertedValue = ConvertFDMVolumeUnitsToSI(value);
            canister.AddCanisterCounterValue(timestamp, convertedValue, "cm³", eventName);
        }
        /// <summary>
        /// Calculates number of elements in packlist
        /// </summary>
        /// <param name="packlist">Packlist in FDM format</param>
        /// <returns></returns>
        public static int CountPackListItems(string packlist)
        {
            // Adds up the multipliers of the remaining items: "a*2, b, purgeTower" gives 2 + 1 =
            // 3. A null or empty list gives 0.
            return SplitPackListItems(packlist).Aggregate(0, (previousCount, packListItem) =>
            {
                int multiplier;
                SplitModelAndCount(packListItem, out multiplier);
                return previousCount + multiplier;
            });
        }


        /// <summary>
        /// Splits packlist items and sums their counts per model name
        /// </summary>
        /// <param name="packlist">Packlist in FDM format</param>
        /// <returns></returns>
        public static Tuple<string, int>[] SplitAndGroupPackListItems(string packlist)
        {
            // Sorting by the whole item text places items with equal names next to each other,
            // which the merge loop below depends on, because it compares only neighbours.
            var packListItems = SplitPackListItems(packlist)
                .OrderBy(item => item) /* post sort alphabetically all packitems */
                .Select(item =>
                {
                    int multiplier;
                    return Tuple.Create(SplitModelAndCount(item, out multiplier), multiplier);
                });

            // group by model name
            string modelName = null;
            int total = 0;
            var accumulator = new List<Tuple<string, int>>();
            // Merges runs of equal names: on a name change the previous total is stored and
            // counting restarts. "b*2, a, a*3" sorts to "a", "a*3", "b*2" and yields ("a", 4) and
            // ("b", 2).
            foreach (var item in packListItems)
            {
                if (modelName != null && modelName != item.Item1)
                {
                    accumulator.Add(Tuple.Create(modelName, total));
                    total = item.Item2;
                }
                else
                {
                    total += item.Item2;
                }
                modelName = item.Item1;
            }

            // last item
            if (modelName != null)
            {
                // Stores the last run. An empty input leaves modelName null and returns an empty
                // array.
                accumulator.Add(Tuple.Create(modelName, total));
            }

            return accumulator.ToArray();
        }

        /// <summary>
        /// Adds the oven offset, then extruder offsets 1-4, then material ids, nozzles and slice
        /// heights. A slot's extruder offset is omitted when that slot has a change-material or
        /// change-nozzle warning. Each helper adds to the same PrintJob and returns it.
        /// </summary>
        private static PrintJob SetupMultiExtruderProperties(PrintJob resultJob, MultiExtruderJobItem mJobItem)
        {
            // The oven offset uses invariant culture; the extruder offsets below use plain
            // ToString.
            if (!string.IsNullOrEmpty(mJobItem.OvenTempOffset.ToString()))
            {
                resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                {
                    Key = "oven_temp_offset",
                    Value = mJobItem.OvenTempOffset.ToString(CultureInfo.InvariantCulture)
                });
            }

            // Slot 1's offset appears only when neither its change-material nor its change-nozzle
            // warning is set; slots 2-4 repeat this with their own flags.
            if (!string.IsNullOrEmpty(mJobItem.ExtruderTempOffset1.ToString()) && !mJobItem.ChangeMaterial1Warning && !mJobItem.ChangeNozzle1Warning)
            {
                resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                {
                    Key = "extruder_temp_offset_1",
                    Value = mJobItem.ExtruderTempOffset1.ToString()
                });
            }
            if (!string.IsNullOrEmpty(mJobItem.ExtruderTempOffset2.ToString()) && !mJobItem.ChangeMaterial2Warning && !mJobItem.ChangeNozzle2Warning)
            {
                resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                {
                    Key = "extruder_temp_offset_2",
                    Value = mJobItem.ExtruderTempOffset2.ToString()
                });
            }
            if (!string.IsNullOrEmpty(mJobItem.ExtruderTempOffset3.ToString()) && !mJobItem.ChangeMaterial3Warning && !mJobItem.ChangeNozzle3Warning)
            {
                resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                {
                    Key = "extruder_temp_offset_3",
                    Value = mJobItem.ExtruderTempOffset3.ToString()
                });
            }
            if (!string.IsNullOrEmpty(mJobItem.ExtruderTempOffset4.ToString()) && !mJobItem.ChangeMaterial4Warning && !mJobItem.ChangeNozzle4Warning)
            {
                resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                {
                    Key = "extruder_temp_offset_4",
                    Value = mJobItem.ExtruderTempOffset4.ToString()
                });
            }

            resultJob = SetupMultiExtruderMaterialIds(resultJob, mJobItem);
            resultJob = SetupMultiExtruderNozzles(resultJob, mJobItem);
            resultJob = SetupMultiExtruderSliceHeights(resultJob, mJobItem);

            return resultJob;
        }

        /// <summary>
        /// One "material_id_N" per MaterialExtruderInfoList entry, starting at 1. Unlike
        /// ConstructJobMaterialInfo, this covers every entry whatever the count.
        /// </summary>
        private static PrintJob SetupMultiExtruderMaterialIds(PrintJob resultJob, MultiExtruderJobItem mJobItem)
        {
            if (mJobItem.MaterialExtruderInfoList.Count > 0)
            {
                for (var i = 0; i < mJobItem.MaterialExtruderInfoList.Count; i++)
                {
                    resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                    {
                        Key = "material_id_" + (i + 1),
                        Value = mJobItem.MaterialExtruderInfoList[i].MaterialID
                    });
                }
            }

            return resultJob;
        }

        /// <summary>
        /// Same numbering as the material ids, so "nozzle_N" and "material_id_N" come from the same
        /// entry.
        /// </summary>
        private static PrintJob SetupMultiExtruderNozzles(PrintJob resultJob, MultiExtruderJobItem mJobItem)
        {
            if (mJobItem.MaterialExtruderInfoList.Count > 0)
            {
                for (var i = 0; i < mJobItem.MaterialExtruderInfoList.Count; i++)
                {
                    resultJob.CustomDisplayableProperties.Add(new CustomDisplayableProperty
                    {
                        Key = "nozzle_" + (i + 1),
                        Value = mJobItem.MaterialExtruderInfoList[i].ExtruderHotEndName
                    });
                }
            }
            return resultJob;
        }

        /// <summary>
        /// One "slice_height_N" per SliceHeights entry, counted from 1 and independent of the
        /// material slots.
        /// </summary>
        private static PrintJob SetupMultiExtruderSliceHeights(PrintJob resultJob, MultiExtruderJobItem mJobItem)
        {
            if (mJobItem.SliceHeights.Length > 0)
            {
                for (var i = 0; i < mJobItem.SliceHeights.Length; i++)
                {
                    var sliceHeight = MM_TO_CM_RATIO * System.Convert.ToDouble(mJobItem.SliceHeights[i]);
                    resultJob.CustomDisplayableProperties.Add(
                        new CustomDisplayableProperty
                        {
                            Key = "slice_height_" + (i + 1),
                            Value = sliceHeight.ToString(CultureInfo.InvariantCulture),
                            Unit = "cm",
                            DecimalPlaces = 4
                        });
                }
            }
            return resultJob;
        }

        /// <summary>
        /// Splits "name*count". The greedy name makes "a*2*3" give the name "a*2" and count 3. With
        /// no unanchored match, such as "gear*3x" giving "gear" and 3, the item comes back whole
        /// with count 1.
        /// </summary>
        private static string SplitModelAndCount(string packListItem, out int multiplier)
        {
            // No end anchor, so characters after the digits are ignored.
            var regex = Regex.Match(packListItem, @"(?<name>.+)\*(?<multiplier>\d+)");
            if (regex.Success)
            {
                // The parse result is not checked; a number too large for int leaves multiplier at
                // 0.
                int.TryParse(regex.Groups["multiplier"].Value, out multiplier);
                return regex.Groups["name"].ToString();
            }
            // Items without a "*digits" part count once.
            multiplier = 1;
            return packListItem;
        }
        /// <summary>
        /// Null gives an empty array. Otherwise it splits on commas, drops empty pieces, trims, and
        /// removes exact "sacTower" or "purgeTower" entries. A piece made only of spaces stays as
        /// an empty string, since trimming comes after empty pieces are removed.
        /// </summary>
        private static string[] SplitPackListItems(string packlist)
        {
            if (packlist == null)
            {
                return new string[] {};
            }

            return packlist
                .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                .Select(packListItem => packListItem.Trim())
                .Where(packListItem => !(packListItem.Equals(@"sacTower") || packListItem.Equals(@"purgeTower")))
                .ToArray();
        }

        /// <summary>
        /// A null calculator means no estimate. The current job is matched against loaded material
        /// and a queued job by material name, with isMultiExtruder forwarded.
        /// </summary>
        private static JobMaterialEstimateInfo ConstructJobMaterialRemainingInfo(IMaterialRemainingCalculator materialRemainingCalculator,
            JobMaterialInfo jobMaterialInfo,
            bool isCurrentJob,
            bool isMultiExtruder = false)
        {
            if (materialRemainingCalculator != null)
            {
                return isCurrentJob
                    ? materialRemainingCalculator.Calculate(jobMaterialInfo, new MatchByWhatEverIsLoadedInPrinterStrategy(), isMultiExtruder)
                    : materialRemainingCalculator.Calculate(jobMaterialInfo, new MatchByMaterialNameStrategy(), isMultiExtruder);
            }

            return null;
        }
    }
}
