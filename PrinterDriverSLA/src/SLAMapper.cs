/*
 * Translates printer API data and discovery beacons into the printer service's model: printer
 * state, job result, current job, queued jobs, warnings and device info. Printer state comes from
 * a fixed order of checks on status flags and notification levels. Job timestamps are turned into
 * Unix times by ToUnixTime. Beacon data must hold exactly two '|'-separated parts, name then UID,
 * and IPv6 sources are reduced to an IPv4 string. Apart from the logger, the class keeps no state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NLog;
using NLog.Fluent;
using System.Net;
using System.Net.Sockets;
using BeaconLib;
using NeoApi = NeoApiHelper.API1;
using PrinterService;
using PrinterService.Exceptions;
using PrinterDriverSLA.API;
using PrinterDriverSLA.Helpers;

namespace PrinterDriverSLA
{
    public static class SLAMapper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private const string NOTIFICATION_LEVEL_ERROR = "fault";
        private const string NOTIFICATION_LEVEL_WARNING = "warning";
        private const string NEO_PRINTER_STATUS_READY = "Ready";

        /// <summary>
        /// Checks run in order and the first match wins. Okay and busy gives Printing, Paused or
        /// Busy, depending on the current job. Okay, not busy and activity exactly Ready gives
        /// Idle. A stuck job or any fault category gives Error, and any warning category gives
        /// Warning; otherwise the result is Unknown. Example: okay, not busy, activity Homing, with
        /// one warning category, gives Warning.
        /// </summary>
        public static GenericPrinterState ToPrinterStatus(NeoApi.Api1_T_NeoStatus neoStatus, NeoApi.Api1_T_BuildStatus neoCurrentJob = null)
        {
            if (neoStatus.IsOkay && neoStatus.IsBusy)
            {
                if (neoCurrentJob?.IsPrinting == true) { return GenericPrinterState.Printing; }
                if (neoCurrentJob?.IsPaused == true) { return GenericPrinterState.Paused; }
                return GenericPrinterState.Busy;
            }

            if (neoStatus.IsOkay && !neoStatus.IsBusy && neoStatus.Activity == NEO_PRINTER_STATUS_READY)
            {
                return GenericPrinterState.Idle;
            }

            // Levels are trimmed and lower-cased first, so " Fault " matches. The == true makes a
            // null category list count as no match.
            if (neoCurrentJob?.IsStuckWarning == true ||
                neoStatus.Categories?.Select(category => category.Level.Trim().ToLower()).Any(level => level == NOTIFICATION_LEVEL_ERROR) == true)
            {
                return GenericPrinterState.Error;
            }

            if (neoStatus.Categories?.Select(category => category.Level.Trim().ToLower()).Any(level => level == NOTIFICATION_LEVEL_WARNING) == true)
            {
                return GenericPrinterState.Warning;
            }

            return GenericPrinterState.Unknown;
        }

        /// <summary>
        /// Success needs a job that has started and completed. Otherwise a cancelled flag gives
        /// Cancelled, and anything else gives Failed.
        /// </summary>
        public static PrintJobResultStatus? ToJobStatus(NeoApi.Api1_T_BuildStatus neoJob)
        {
            if (!neoJob.IsNotStarted && neoJob.IsComplete)
            {
                return PrintJobResultStatus.Success;
            }

            if (neoJob.IsCancelled)
            {
                return PrintJobResultStatus.Cancelled;
            }

            return PrintJobResultStatus.Failed;
        }

        /// <summary>
        /// Builds the service's view of the printer's current build. Elapsed minutes come from the
        /// Unix start and end times, taken as milliseconds and divided by 60000, and are 0 until an
        /// end time is present. Example: start 1,000,000 and end 4,600,000 give 60 minutes.
        /// </summary>
        public static PrintJob ToCurrentJob(NeoApi.Api1_T_BuildStatus neoJob)
        {
            var startTime = neoJob.StartTime.ToUnixTime();
            var endTime = neoJob.EndTime.ToUnixTime();

            var printJob = new PrintJob
            {
                // required by UIs
                JobId = neoJob.JobId.ToString(),
                Owner = neoJob.Owner,
                Filename = neoJob.BuildFile,
                StartTime = startTime,
                EndTime = endTime,
                EstimatedBuildTimeInMins = 0,
                SubmitTime = neoJob.SubmitTime.ToUnixTime(),
                ElapsedBuildTimeInMins = endTime > 0 ? (endTime - startTime) / 60000 : 0,
                Progress = neoJob.ProgressPercent,
                GeneratedUniqueId = neoJob.JobId.ToString(),

                // The Neo reports -1 until the first layer is done.
                CurrentSliceNumber = Convert.ToUInt64(Math.Max(neoJob.CurrentLayer, 0)),
                TotalNumberOfSlices = Convert.ToUInt64(neoJob.TotalLayers),
                PrintResultStatus = ToJobStatus(neoJob),
                JobStatuses = GetJobStatuses(neoJob),
                JobMaterialEstimateInfo = null,
                JobMaterialInfo = null,
                JobCapabilities = null,
                IsArchived = false,
                PrinterSpecificOptions = null,
                Warnings = null,
                CustomDisplayableProperties = new HashSet<CustomDisplayableProperty>
                {
                    new CustomDisplayableProperty()
                    {
                        // The job id is also shown to users under the Print ID label.
                        Key = "Print ID",
                        Value = neoJob.JobId.ToString()
                    }
                }
            };

            return printJob;
        }

        /// <summary>
        /// Adds one entry for each timestamp present, in the fixed order start, end, create,
        /// submit. A job with no timestamps yields an empty list.
        /// </summary>
        private static List<PrintJobStatus> GetJobStatuses(NeoApi.Api1_T_BuildStatus neoJob)
        {
            var printJobStatuses = new List<PrintJobStatus>();

            if (neoJob.StartTime.HasValue)
            {
                printJobStatuses.Add(new PrintJobStatus()
                {
                    Name = "Start Time",
                    Time = neoJob.StartTime.ToUnixTime(),
                });
            }

            if (neoJob.EndTime.HasValue)
            {
                printJobStatuses.Add(new PrintJobStatus()
                {
                    Name = "End Time",
                    Time = neoJob.EndTime.ToUnixTime(),
                });
            }

            if (neoJob.CreateTime.HasValue)
            {
                printJobStatuses.Add(new PrintJobStatus()
                {
                    Name = "Create Time",
                    Time = neoJob.CreateTime.ToUnixTime(),
                });
            }

            if (neoJob.SubmitTime.HasValue)
            {
                printJobStatuses.Add(new PrintJobStatus()
                {
                    Name = "Submit Time",
                    Time = neoJob.SubmitTime.ToUnixTime(),
                });
            }

            return printJobStatuses;
        }
        /// <summary>
        /// Maps queue records to jobs. Progress is completed layers over total layers as a
        /// percentage, or 0 when the total is 0 or less; 30 of 120 layers gives 25. A null list
        /// throws. Any failure while mapping, such as Convert.ToUInt64 on a negative value, is
        /// logged and gives an empty list rather than a partial one.
        /// </summary>
        public static List<PrintJob> ToPrintJobs(Collection<NeoApi.Api1_TD_JobRecord> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            try
            {
                return list.Select(jobRecord => new PrintJob
                {
                    // required by UIs
                    JobId = jobRecord.JobId.ToString(),
                    Owner = jobRecord.Owner,
                    Filename = jobRecord.JobName,
                    EstimatedBuildTimeInMins = Convert.ToUInt64(jobRecord.EstimatedDuration),
                    Progress = (jobRecord.TotalLayers > 0)
                                            ? jobRecord.CompletedLayers * 100d / jobRecord.TotalLayers
                                            : 0,
                    TotalNumberOfSlices = Convert.ToUInt64(jobRecord.TotalLayers),
                    CurrentSliceNumber = Convert.ToUInt64(jobRecord.CompletedLayers)
                }).ToList();
            }
            catch (Exception)
            {
                _logger.Error($"Failed to convert Print Jobs");
            }

            return new List<PrintJob>();
        }

        /// <summary>
        /// Passes the activity text through unchanged.
        /// </summary>
        public static string ToPrinterStringSate(string activity)
        {
            return activity;
        }

        /// <summary>
        /// Returns null when the location fails IsValid. Otherwise Data is split into the name and
        /// the UID, in that order.
        /// </summary>
        public static SLADeviceInfo ToDeviceInfo(BeaconLocation beaconLocation)
        {
            if (beaconLocation.IsValid())
            {
                // An IPv6 source gives the IPv4 address that it maps, if any; else the host's first IPv4
                // address, found through a DNS lookup, which may block or throw.
                var address =
                    beaconLocation.Address.AddressFamily == AddressFamily.InterNetworkV6
                        ? GetIP4Address(beaconLocation.Address.Address)
                        : beaconLocation.Address.Address.ToString();
                var data = beaconLocation.Data.Split('|');
                var deviceInfo = new SLADeviceInfo()
                {
                    IP = address,
                    UID = data[1],
                    Name = data[0]
                };
                return deviceInfo;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// An IPv4-mapped address is converted directly, without a lookup. The result is an empty
        /// string when the host entry lists no IPv4 address.
        /// </summary>
        private static string GetIP4Address(IPAddress ipAdress)
        {
            var IP4Address = string.Empty;

            if (ipAdress.IsIPv4MappedToIPv6)
            {
                return ipAdress.MapToIPv4().ToString();
            }

            foreach (IPAddress IPA in Dns.GetHostEntry(ipAdress.ToString()).AddressList)
            {
                // The family is compared by its name as text; InterNetwork is the IPv4 family.
                if (IPA.AddressFamily.ToString() == "InterNetwork")
                {
                    IP4Address = IPA.ToString();
                    break;
                }
            }

            return IP4Address;
        }

        /// <summary>
        /// Each status category becomes one warning, named after the category and holding its
        /// entries' texts as an array.
        /// </summary>
        internal static List<Warning> ToWarnings(Collection<NeoApi.Api1_TD_StatusCategory> categories)
        {
            return categories.Select(category => new Warning(category.Name, category.Entries
                .Select(entry => entry.Text).ToArray())).ToList();
        }

        /// <summary>
        /// Each failed check logs an error and returns false. Data must be non-blank and split on
        /// '|' into exactly two parts, so "Name|UID" passes while "Name" or "A|B|C" fails.
        /// </summary>
        private static bool IsValid(this BeaconLocation beaconLocation)
        {
            if (beaconLocation == null)
            {
                _logger.Error("Invalid Neo printer location object. BeaconLocation should not be null.");
                return false;
            }

            if (beaconLocation.Address == null || beaconLocation.Address.Address == null)
            {
                _logger.Error("Invalid Neo printer location object. BeaconLocation.Address should not be null.");
                return false;
            }

            if (string.IsNullOrWhiteSpace(beaconLocation.Data) || beaconLocation.Data?.Split('|')?.Length != 2)
            {
                _logger.Error($"Invalid Neo printer location object. BeaconLocation.Data should not be null. {beaconLocation?.Data}");
                return false;
            }

            return true;
        }
    }
}
