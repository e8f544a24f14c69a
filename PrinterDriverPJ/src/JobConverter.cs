/*
 * Turns a printer-service job descriptor into the generic PrintJob model: times, progress,
 * material use with colors, status history, warnings and allowed actions. Both public Convert
 * overloads gather the job status and waste-bin warnings, one from a supplied tank list and one by
 * asking a job manager client, then hand over to the private Convert that builds the result. Times
 * become Unix timestamps through DateTimeUtil from local tick values. Queue order -1 marks an
 * archived job and 1 the current job, and several helpers branch on this. Small public helpers map
 * tray states to result statuses and collect error ids.
 */
namespace PrinterDriverPJ
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using NLog;
    using PrinterService;
    using PrinterService.Facade;
    using PrinterServiceProxy.SvcPrinter;

    public static class JobConverter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static PrintJob Convert(IClock clock, JobDescriptorExtern job,
            List<ResinTank> printerResinStatus,
            LicenseInfoClass inLicenseInfo = null,
            IMaterialRemainingCalculator materialRemainingCalculator = null,
            PrinterStatus status = null)
        {
            // Uses the status the descriptor already carries and builds the before-print warnings
            // from the supplied tank list, with no further request.
            return Convert(clock, job, job.JobStatus, ConstructPrinterSpecificOptions(job, printerResinStatus), inLicenseInfo, materialRemainingCalculator, status);
        }

        public static PrintJob Convert(IClock clock, JobDescriptorExtern job,
            IJobManagerClient jobManagerClient,
            LicenseInfoClass inLicenseInfo = null,
            IMaterialRemainingCalculator materialRemainingCalculator = null,
            PrinterStatus status = null)
        {
            // Asks the client for this tray's status and, inside ConstructPrinterSpecificOptions,
            // for the resin tanks, so this overload makes two client calls before converting.
            return Convert(clock, job, jobManagerClient.GetJobStatus(job.TrayId), ConstructPrinterSpecificOptions(job, jobManagerClient), inLicenseInfo, materialRemainingCalculator, status);
        }

        private static PrintJob Convert(IClock clock, JobDescriptorExtern job,
            JobStatusExtern jStatus,
            Dictionary<string, string> specifications,
            LicenseInfoClass inLicenseInfo,
            IMaterialRemainingCalculator materialRemainingCalculator = null,
            PrinterStatus status = null)
        {
            if (job == null)
            {
                return null;
            }

            JobStatusExtern jobStatus = null;
            // Slice counts are only read for these five states; for any other state jobStatus
            // stays null, so progress, current slice and total slices all come out as 0.
            if (job.Status == eTrayState.Idle ||
                job.Status == eTrayState.Printing ||
                job.Status == eTrayState.Paused ||
                job.Status == eTrayState.Stopped ||
                job.Status == eTrayState.PartiallyPrinted)
            {
                jobStatus = jStatus;
            }

            // A zero or negative duration gives 0; the fraction is cut, so 90.7 minutes becomes
            // 90.
            ulong estimatedBuildTimeMins = job.EstimatedDuration.TotalMinutes > 0 ?
                (ulong)job.EstimatedDuration.TotalMinutes :
                0UL;

            // Submit time is worked out first because the start time is compared against it.
            var submitTime = CalculateSubmitTime(job);
            var startTime = CalculateStartTime(job, submitTime);
            var endTime = CalculateEndTime(job);
            // Queue order -1 is passed as the archived flag, which makes a job without an end time
            // report 0 elapsed minutes.
            var elapsedTimeMins = CalculateElapsedTimeInMin(clock, startTime, endTime, job.QueueOrder == -1);
            var printTimeRemainingInMins = job.EstimatedTimeRemaining.TotalMinutes;
            // With a known remaining time the estimate is elapsed plus remaining, e.g. 30 elapsed
            // and 45.6 remaining gives 75; otherwise it falls back to the whole estimated
            // duration, so this holds a total rather than a remainder.
            var estimatedTimeRemainingMins = printTimeRemainingInMins > 0 ?
                elapsedTimeMins + (ulong)printTimeRemainingInMins :
                estimatedBuildTimeMins;

            var jobMaterialInfo = ConstructJobMaterialInfo(job, inLicenseInfo);
            // specifications is a fresh dictionary from ConvertWarningsToSpecification holding at
            // most before_print_warnings, so these three Add calls meet no existing key.
            specifications.Add("print_mode", job.ModeString);
            specifications.Add("print_mode_id", job.Mode.ToString());
            specifications.Add("is_distributed_print_mode", job.IsDistributedPrintMode.ToString());
            return new PrintJob
            {
                JobId = job.TrayId,
                Owner = job.Owner,
                Filename = job.TrayName,
                StartTime = startTime,
                EndTime = endTime,
                EstimatedBuildTimeInMins = estimatedTimeRemainingMins,
                ElapsedBuildTimeInMins = elapsedTimeMins,
                Progress = CalculateProgressPct(jobStatus),
                SubmitTime = submitTime,
                GeneratedUniqueId = job.TrayId,
                JobMaterialInfo = jobMaterialInfo,
                JobMaterialEstimateInfo = materialRemainingCalculator?.Calculate(jobMaterialInfo, false),
                CurrentSliceNumber = (ulong)(jobStatus?.CurrentSliceNum ?? 0),
                TotalNumberOfSlices = (ulong)(jobStatus?.TotalNumSlices ?? 0),
                IsArchived = IsArchived(job),
                PrintResultStatus = ConstructResultStatus(job),
                JobStatuses = ConstructJobStatuses(job.StatusHistoryList),
                Warnings = ConstructJobWarnings(job),
                JobCapabilities = ConstructJobCapabilities(job, status),
                CustomDisplayableProperties = new HashSet<CustomDisplayableProperty>{
                    new CustomDisplayableProperty { Key = "printMode", Value = job.ModeString} },
                PrinterSpecificOptions = specifications,
            };
        }

        /// <summary>
        /// Paused and Stopped count as cancelled along with Aborted, PartiallyPrinted as failed,
        /// and every other state, including ones that are not final, as success.
        /// </summary>
        public static PrintJobResultStatus ConvertToCompletionResultStatus(eTrayState lastJobStateValue)
        {
            switch (lastJobStateValue)
            {
                case eTrayState.Paused:
                case eTrayState.Stopped:
                case eTrayState.Aborted:
                    return PrintJobResultStatus.Cancelled;
                case eTrayState.PartiallyPrinted:
                    return PrintJobResultStatus.Failed;
                default:
                    return PrintJobResultStatus.Success;
            }
        }

        public static string GetHistoryCompletionStatusString(string rawCompletionStatus)
        {
            // Parsing ignores case, so "aborted" becomes the Cancelled name and "printing" becomes
            // "Printing"; a string that names no tray state comes back unchanged.
            if (Enum.TryParse(rawCompletionStatus, true, out eTrayState convertedStatus))
            {
                return convertedStatus == eTrayState.Aborted ? PrintJobResultStatus.Cancelled.ToString() : convertedStatus.ToString();
            }

            return rawCompletionStatus;
        }

        public static List<string> ConvertPrinterErrors(List<ServerError> printerErrorsObjects)
        {
            // Stays null when there are no errors, so callers get null rather than an empty list.
            List<string> errorIds = null;
            if (printerErrorsObjects != null && printerErrorsObjects.Count > 0)
            {
                errorIds = printerErrorsObjects.Select(x => x.ErrorId).ToList();
                // The ids are joined with no separator, so ids A and B appear as AB in the log.
                Logger.Info($"Got {errorIds.Count} printer errors: {string.Join(string.Empty, errorIds.ToArray())}");
            }

            return errorIds;
        }

        private static PrintJobResultStatus? ConstructResultStatus(JobDescriptorExtern job)
        {
            var jobStatusHistoryList = job.StatusHistoryList;
            // Only archived jobs with a non-empty history get a result status; every other job
            // gets null.
            if (IsArchived(job) && jobStatusHistoryList != null && jobStatusHistoryList.Any())
            {
                // The entry with the largest time is chosen rather than the last in the list;
                // because the comparison is strict, on equal times the earlier entry in the list
                // wins.
                var finalStatusObject = jobStatusHistoryList.First();
                foreach (var jobStatus in jobStatusHistoryList)
                {
                    if (finalStatusObject.Item1 < jobStatus.Item1)
                    {
                        finalStatusObject = jobStatus;
                    }
                }

                return ConvertToCompletionResultStatus(finalStatusObject.Item2);
            }

            return null;
        }

        private static bool IsArchived(JobDescriptorExtern job)
        {
            return job.QueueOrder == -1;
        }

        private static ReadOnlyDictionary<JobCapability, bool> ConstructJobCapabilities(JobDescriptorExtern job, PrinterStatus status)
        {
            IDictionary<JobCapability, bool> jobCapabilities = null;
            // Only the first printer warning is looked at, and only these two exact messages block
            // editing and reprinting.
            var jobCantBeOpened = status != null &&
                                  status.Warnings != null &&
                                  status.Warnings.Count > 0 &&
                                  (status.Warnings[0].Message.Equals("ErrorCode.ConnectionError") ||
                                   status.Warnings[0].Message.Equals("ErrorCode.WaitTimeOut"));
            // Archived jobs get only EDIT, true while the job file exists; the current job gets
            // all four capabilities by state; any other queued job gets an empty map.
            if (IsArchived(job))
            {
                jobCapabilities = new Dictionary<JobCapability, bool>
                {
                    {JobCapability.EDIT, !job.IsMissingJobFile}
                };
            }
            else if (IsCurrentJob(job))
            {
                switch (job.Status)
                {
                    // While preparing or cleaning, the job can only be cancelled.
                    case eTrayState.Prepareing:
                    case eTrayState.Cleaning:
                        jobCapabilities = new Dictionary<JobCapability, bool>
                        {
                            { JobCapability.CanCancel, true },
                            { JobCapability.EDIT, false },
                            { JobCapability.CanReprint, false },
                            { JobCapability.START, false },
                        };
                        break;
                    // An idle current job can only be started.
                    case eTrayState.Idle:
                        jobCapabilities = new Dictionary<JobCapability, bool>
                        {
                            { JobCapability.CanCancel, false },
                            { JobCapability.EDIT, false },
                            { JobCapability.CanReprint, false },
                            { JobCapability.START, true },
                        };
                        break;
                    // A paused or partly printed job can be cancelled, and edited or reprinted
                    // only when its file exists and the printer reports neither of the two
                    // blocking errors.
                    case eTrayState.Paused:
                    case eTrayState.PartiallyPrinted:
                        jobCapabilities = new Dictionary<JobCapability, bool>
                        {
                            { JobCapability.CanCancel, true },
                            { JobCapability.EDIT, !jobCantBeOpened && !job.IsMissingJobFile},
                            { JobCapability.CanReprint, !jobCantBeOpened && !job.IsMissingJobFile},
                            { JobCapability.START, false },
                        };
                        break;
                    default:
                        jobCapabilities = new Dictionary<JobCapability, bool>
                        {
                            { JobCapability.CanCancel, false },
                            { JobCapability.EDIT, false },
                            { JobCapability.CanReprint, false },
                            { JobCapability.START, false },
                        };
                        break;
                }
            }
            else
            {
                jobCapabilities = new Dictionary<JobCapability, bool>();
            }

            // The map is handed out behind a read-only wrapper, so callers of PrintJob cannot add
            // or change capabilities through it.
            return new ReadOnlyDictionary<JobCapability, bool>(jobCapabilities);
        }

        private static bool IsCurrentJob(JobDescriptorExtern job)
        {
            return job.QueueOrder == 1;
        }

        /// <summary>
        /// Each history tuple holds a local tick time, a state and a third item that is not used
        /// here; every entry becomes one status named after its state, in the collection's order.
        /// </summary>
        private static List<PrintJobStatus> ConstructJobStatuses(ICollection<Tuple<long, eTrayState, string>> StatusHistoryList)
        {
            if (StatusHistoryList == null)
            {
                return new List<PrintJobStatus>();
            }

            // The two anonymous steps only carry the tuple and the state name forward; the result
            // equals mapping each tuple straight to a PrintJobStatus.
            return StatusHistoryList.Select(historyList => new
            {
                jobStatusHistory = historyList,
                statusTime = historyList.Item1

            })
            .Select(e => new
            {
                entry = e,
                statusName = e.jobStatusHistory.Item2.ToString()
            })
            .Select(e => new PrintJobStatus
            {
                Name = e.statusName,
                Time = DateTimeUtil.DateTimeTicksLocalToUnixTimeStamp(e.entry.statusTime)
            })
            .ToList();
        }

        /// <summary>
        /// The earliest history time counts as submission; with no history this gives 0, and then
        /// the start-time check against it never rejects a start.
        /// </summary>
        private static ulong CalculateSubmitTime(JobDescriptorExtern job)
        {
            if (job.StatusHistoryList != null && job.StatusHistoryList.Any())
            {
                return DateTimeUtil.DateTimeTicksLocalToUnixTimeStamp(job.StatusHistoryList.Min(statusHistory => statusHistory.Item1));
            }

            return 0UL;
        }

        /// <summary>
        /// Returns a fraction, not a percent: 50 of 200 slices gives 0.25; the float cast keeps the
        /// division from being integer division.
        /// </summary>
        private static double CalculateProgressPct(JobStatusExtern jobStatus)
        {
            double progressPct = 0;
            if (jobStatus != null && jobStatus.TotalNumSlices > 0)
            {
                progressPct = (float)(jobStatus.CurrentSliceNum) / jobStatus.TotalNumSlices;
            }

            return progressPct;
        }

        private static ulong CalculateElapsedTimeInMin(IClock clock, ulong printStartTime, ulong printEndTime, bool isArchived)
        {
            // A zero start time means the job has not started, so elapsed time is 0.
            if (printStartTime <= 0UL)
            {
                return 0;
            }

            var jobStartTime = DateTimeUtil.UnixTimeStampToDateTime(printStartTime);
            // With no end time an archived job reports 0, while a running one is measured up to
            // the clock's current UTC time; Max keeps a start time ahead of the clock from giving
            // a negative value before the ulong cast.
            if (printEndTime <= 0UL)
            {
                if (isArchived)
                {
                    return 0UL;
                }

                return (ulong)Math.Max((clock.UtcNow() - jobStartTime.ToUniversalTime()).TotalMinutes, 0);
            }

            var jobEndTime = DateTimeUtil.UnixTimeStampToDateTime(printEndTime);
            // Both ends go to UTC before subtracting and the fraction is cut, e.g. 10:00 to
            // 11:29:50 gives 89.
            return (ulong)(jobEndTime.ToUniversalTime() - jobStartTime.ToUniversalTime()).TotalMinutes;
        }

        private static JobMaterialInfo ConstructJobMaterialInfo(JobDescriptorExtern job, LicenseInfoClass inLicenseInfo)
        {
            // Model estimates come first, then support estimates; each tuple holds the material
            // name, the amount shown in grams, and a display name that may be null.
            var consumptionsEnumerable = job.EstimatedModelConsumptions.Concat(job.EstimatedSupportConsumptions);
            // Copied into a plain dictionary so colors can be looked up by name or display name.
            var materialNames = job.UsedMaterialColors.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);

            var jobMaterialInfo = new JobMaterialInfo();
            jobMaterialInfo.IsDistributedPrintMode = job.IsDistributedPrintMode;

            // A material counts as support when its name appears in the support estimates, so a
            // name found in both lists is marked support in both of its entries.
            var supportConsumptions = job.EstimatedSupportConsumptions.Select(m => m.Item1).Distinct().ToList();

            foreach (var consumption in consumptionsEnumerable)
            {
                var materialName = consumption.Item1;
                var jobMaterial = new JobMaterial
                {
                    Dimension = MaterialDimensionType.Mass,
                    Name = materialName,
                    EstimatedAmount = consumption.Item2,
                    DisplayName = consumption.Item3 ?? materialName,
                    DisplayUnit = "g",
                    IsSupport = supportConsumptions.Contains(materialName)
                };

                // Consumption is matched by display name, not by name; with no match it is 0, and
                // with no current consumptions at all ConsumedAmount is left unset.
                if (job.CurrentConsumptions != null && job.CurrentConsumptions.Count() > 0)
                {
                    var  currentJobConsumption = job.CurrentConsumptions.Find(currentConsumption => currentConsumption.MaterialDisplayName == jobMaterial.DisplayName);
                    jobMaterial.ConsumedAmount = currentJobConsumption?.Quantity ?? 0.0f;
                }

                // The name is tried first, then the display name; the second lookup reuses color
                // as its out variable.
                if (materialNames.TryGetValue(jobMaterial.Name, out RGBAColor color) ||
                    materialNames.TryGetValue(jobMaterial.DisplayName, out color))
                {
                    jobMaterial.Color = new MaterialColor
                    {
                        Red = color.Red,
                        Green = color.Green,
                        Blue = color.Blue,
                        Alpha = color.Alpha
                    };
                }
                else
                {
                    Logger.Info($"Didnt found material {jobMaterial.Name} when trying to get his color from usedMaterialColors");

                    var didntFoundMaterialColor = true;
                    if (inLicenseInfo != null && inLicenseInfo.AvailableResins != null && inLicenseInfo.AvailableResins.Any())
                    {
                        Logger.Info("Trying to get color from inLicenseInfo data");
                        // License resins are matched against the material name only, through
                        // either their name or their display name, and the first match wins.
                        var matchedMaterialResin = inLicenseInfo.AvailableResins.Find(materialResin => materialResin.Name == jobMaterial.Name || materialResin.DisplayName == jobMaterial.Name);
                        if (matchedMaterialResin != null)
                        {
                            jobMaterial.Color = new MaterialColor
                            {
                                Red = matchedMaterialResin.ResinColor.Red,
                                Green = matchedMaterialResin.ResinColor.Green,
                                Blue = matchedMaterialResin.ResinColor.Blue,
                                Alpha = matchedMaterialResin.ResinColor.Alpha
                            };
                            didntFoundMaterialColor = false;
                        }
                    }

                    // When neither the job's colors nor the license resins know the material, this
                    // fixed color is used.
                    if (didntFoundMaterialColor)
                    {
                        Logger.Info("Using default SUP color - probably this is a support material");
                        jobMaterial.Color = new MaterialColor
                        {
                            Red = 255,
                            Green = 255,
                            Blue = 189,
                            Alpha = 255
                        };
                    }
                }

                jobMaterialInfo.AddJobMaterial(jobMaterial);
            }

            return jobMaterialInfo;
        }

        private static ulong CalculateStartTime(JobDescriptorExtern job, ulong submitTime)
        {
            // Falls back in order: the recorded start, the current time while cleaning, then the
            // last history entry's time, else 0.
            if (job.ActualPrintStartTime > 0)
            {
                return DateTimeUtil.DateTimeTicksLocalToUnixTimeStamp(job.ActualPrintStartTime);
            }

            if (job.Status == eTrayState.Cleaning)
            {
                return DateTimeUtil.CurrentUtcUnixTimestamp();
            }

            if (job.StatusHistoryList != null && job.StatusHistoryList.Count > 0)
            {
                var calculatedStartTime = DateTimeUtil.DateTimeTicksLocalToUnixTimeStamp(job.StatusHistoryList.Last().Item1);
                // A last-entry time earlier than the submit time is not taken as a start, and 0 is
                // returned instead.
                return calculatedStartTime < submitTime ? 0UL : calculatedStartTime;
            }

            return 0UL;
        }

        private static ulong CalculateEndTime(JobDescriptorExtern job)
        {
            if (job.ActualPrintEndTime > 0)
            {
                return DateTimeUtil.DateTimeTicksLocalToUnixTimeStamp(job.ActualPrintEndTime);
            }

            // Only archived jobs take the latest history time as end; queued or active jobs
            // without a recorded end report 0.
            if (job.StatusHistoryList == null || job.StatusHistoryList.Count() <= 0)
            {
                return 0UL;
            }

            if (job.QueueOrder != -1)
            {
                return 0UL;
            }

            return DateTimeUtil.DateTimeTicksLocalToUnixTimeStamp(job.StatusHistoryList.Max(statusHistory => statusHistory.Item1));
        }

        private static List<Warning> ConstructJobWarnings(JobDescriptorExtern job)
        {
            // Only a last entry of PartiallyPrinted produces a warning, built from that entry's
            // third item; last here means last in collection order, unlike ConstructResultStatus,
            // which looks for the latest time.
            if (job.StatusHistoryList == null || !job.StatusHistoryList.Any())
            {
                return new List<Warning>();
            }

            var lastJobStatus = job.StatusHistoryList.Last();
            var lastJobStatusValue = lastJobStatus.Item2;
            var lastJobStatusErrorId = lastJobStatus.Item3;

            if (lastJobStatusValue != eTrayState.PartiallyPrinted)
            {
                return new List<Warning>();
            }

            return new List<Warning> { new Warning (lastJobStatusErrorId) };
        }
        
        private static List<string> GetBeforePrintWarnings(JobDescriptorExtern job, IEnumerable<ResinTank> printerResinStatus)
        {
            return  ConvertResinsToWarnings(job, printerResinStatus);
        }

        private static List<string> GetBeforePrintWarnings(JobDescriptorExtern job, IJobManagerClient jobManagerClient)
        {
            // The tanks are fetched from the client on every conversion that takes this path.
            var resinTanksInfo = jobManagerClient.GetResinTanksStatus();
            return  ConvertResinsToWarnings(job, resinTanksInfo);
        }

        private static List<string> ConvertResinsToWarnings(JobDescriptorExtern job, IEnumerable<ResinTank> printerResinStatus)
        {
            // Only waste tanks are checked, in order, and the first one that triggers stops the
            // scan, so one set of messages at most is added; a tank at 900 of 1000 g with a 100 g
            // estimate gives the will-get-full pair, while 950 of 1000 g with 30 g gives nothing.
            var tankResin = printerResinStatus.Where(tank => tank.Type == eTankType.Waste).ToArray();
            List<string> additionalErrors = new List<string>();
            
            if (tankResin.Length > 0)
            {
                for (int i = 0; i < tankResin.Length; i++)
                {
                    // Full means exactly at capacity; a tank reading above its maximum falls to
                    // the next check and is reported as about to get full.
                    if (tankResin[i].QuantityInGrams == tankResin[i].MaxQuantityInGrams)
                    {
                        additionalErrors.Add("pj:EstimatedConsumptionWarnings.waste_bin_full");
                        break;
                    }

                    if (tankResin[i].QuantityInGrams + job.WasteEstimationInGrams >= tankResin[i].MaxQuantityInGrams)
                    {
                        additionalErrors.Add("pj:EstimatedConsumptionWarnings.waste_bin_will_get_full");
                        additionalErrors.Add("pj:EstimatedConsumptionWarnings.recommend_to_clean");
                        break;
                    }
                }
            }

            return additionalErrors;
        }

        private static Dictionary<string, string> ConstructPrinterSpecificOptions(JobDescriptorExtern job, IEnumerable<ResinTank> printerResinStatus)
        {
            var printerSpecifications = GetBeforePrintWarnings(job, printerResinStatus);
            return ConvertWarningsToSpecification(job, printerSpecifications);
        }

        private static Dictionary<string, string> ConstructPrinterSpecificOptions(JobDescriptorExtern job, IJobManagerClient jobManagerClient)
        {
            var printerSpecifications = GetBeforePrintWarnings(job, jobManagerClient);
            return ConvertWarningsToSpecification(job, printerSpecifications);
        }

        private static Dictionary<string, string> ConvertWarningsToSpecification(JobDescriptorExtern job, List<string> warnings)
        {
            var specificOptions = new Dictionary<string, string>();
            // An empty list adds no key at all rather than an empty value; messages are joined
            // with commas.
            if (warnings.Count > 0)
            {
                specificOptions.Add("before_print_warnings", string.Join(",", warnings.ToArray()));
            }
            return specificOptions;
        }
    }
}
