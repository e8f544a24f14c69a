using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PrinterService.Facade;

namespace PrinterService
{
    /// <summary>
    /// Represents a print job that exists in the print job list.
    /// </summary>
    public class PrintJob
    {
        private readonly IClock _clock;

        /// <summary>
        /// Print job ID.
        /// </summary>
        public string JobId { get; set; }

        /// <summary>
        /// The filename of the print file for this print job.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// The user who submitted the print job.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the UTC submit time.
        /// </summary>
        public ulong SubmitTime { get; set; }

        /// <summary>
        /// Gets or sets the UTC start time.
        /// </summary>
        public ulong StartTime { get; set; }

        /// <summary>
        /// Gets or sets the UTC end time.
        /// </summary>
        public ulong EndTime { get; set; }

        /// <summary>
        /// Gets or sets the percentage the job has progressed between 0.0 and 1.0.
        /// </summary>
        public double Progress { get; set; }

        /// <summary>
        /// Gets or sets the estimated build time in mins.
        /// </summary>
        public ulong EstimatedBuildTimeInMins { get; set; }

        /// <summary>
        /// Gets or sets the elapsed build time so far in mins
        /// </summary>
        public ulong ElapsedBuildTimeInMins { get; set; }

        /// <summary>
        /// Gets or sets a unique id for the print job. This is backed by
        /// the cloud print queue's job key.
        /// </summary>
        public string GeneratedUniqueId { get; set; }

        /// <summary>
        /// Estimated material usage in job (identifed via JobMaterialId) in mm/cm3.
        /// </summary>
        public JobMaterialInfo JobMaterialInfo { get; set; }

        /// <summary>
        /// Estimated material quantity in the meterial container in mm/cm3 (a weight based tool is used to calculate this). It's information in the print cartridge.
        /// </summary>
        public JobMaterialEstimateInfo JobMaterialEstimateInfo { get; set; }

        /// <summary>
        /// Gets the list of warnings.
        /// </summary>
        public List<Warning> Warnings { get; set; }

        /// <summary>
        /// Gets or sets the current slice (layer) number.
        /// </summary>
        public ulong CurrentSliceNumber { get; set; }

        /// <summary>
        /// Gets or sets the total number of slices
        /// </summary>
        public ulong TotalNumberOfSlices { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the job is archived.
        /// Archived jobs age out of the active jobs queue based on retention policy.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Gets or sets the job status over time.
        /// </summary>
        public List<PrintJobStatus> JobStatuses { get; set; }

        /// <summary>
        /// Gets or sets printer-specified options.
        /// </summary>
        public Dictionary<string, string> PrinterSpecificOptions { get; set; }

        /// <summary>
        /// Gets the job capabilities.
        /// </summary>
        public ReadOnlyDictionary<JobCapability, bool> JobCapabilities { get; set; }
        
        /// <summary>
        /// The printer specified job result status.
        /// </summary>
        public PrintJobResultStatus? PrintResultStatus { get; set; }

        /// <summary>
        /// List of set properties.
        /// </summary>
        public HashSet<CustomDisplayableProperty> CustomDisplayableProperties { get; set; }

        /// <summary>
        /// Constructs a new print job instance.
        /// </summary>
        public PrintJob() : this(new Clock())
        {

        }

        /// <summary>
        /// Constructs a print job with a specific clock.
        /// </summary>
        /// <param name="clock">Clock to use for time</param>
        public PrintJob(IClock clock)
        {
            // Not null-checked. A null clock fails only when CalculateEndTime needs the current
            // time.
            _clock = clock;
        }

        /// <summary>
        /// Calculates the best estimate of the end time of a print job based on time elapsed
        /// and estimated build time
        /// </summary>
        /// <returns>UTC timestamp in ulong seconds since Jan 1970</returns>
        public ulong CalculateEndTime()
        {
            // If we have no start time, then there is no way to calculate
            // This happens invariably for queued jobs
            if (StartTime <= 0)
            {
                // StartTime is unsigned, so this test effectively checks for zero. Queued jobs
                // therefore always report 0.
                return 0;
            }

            // If we have a previously cached or calculation end time, then use
            // that preferentially
            if(EndTime > 0)
            {
                // A nonzero EndTime always wins, even if it lies before the current time.
                return EndTime;
            }

            // Otherwise we need to calculate it

            // Calculate estimated end time based on the estimated build time
            // Note: Estimated times come in as minutes and need to go to seconds
            ulong estimateBuildTimeInSecs = EstimatedBuildTimeInMins * 60;

            // Calculate elapsed build time in seconds
            ulong elapsedBuildTimeInSecs = ElapsedBuildTimeInMins * 60;

            // Calculate the end time based on the start + expected time
            ulong end = StartTime + estimateBuildTimeInSecs;

            // Example: start 1000, estimate 10 min (600 s) gives end 1600. At now 2000 with 4 min
            // elapsed, the remaining 360 s gives 2360. If elapsed is 600 s or more, remaining is
            // clamped to 0 and the result is now.
            ulong now = _clock.UtcNowUnixTimestamp();
            // If end time has got in the past then we need to estimate a new end time
            if (end < now)
            {
                // Calculate remaining
                ulong remainingInSecs = elapsedBuildTimeInSecs >= estimateBuildTimeInSecs ? 0 : estimateBuildTimeInSecs - elapsedBuildTimeInSecs;

                // Now relative to this, return that
                return now + remainingInSecs;
            }
            else
            {
                // Otherwise if all is well return the calculated end time
                return end;
            }
        }
    }

    /// <summary>
    /// Represents the status of a job at a given time.
    /// </summary>
    public class PrintJobStatus
    {
        /// <summary>
        /// Gets or sets the job's status at a given time.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the UTC timestamp when this status occurred.
        /// </summary>
        public ulong Time { get; set; }
    }
}
