using NeoApiHelper.Tools;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes the result of a request for status information
    /// about a Neo's current job. Typically the data here can used to 
    /// produce something similar to Neo's 'Job' status page.
    /// </summary>
    [DataContract]
    public class Api1_T_BuildStatus
    {
        /// <summary>
        /// Identifying string that describes a job's current state
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Path to the .neo job definition file for this print job 
        /// </summary>
        [DataMember]
        public string BuildFile { get; set; }
        /// <summary>
        /// Filename for the .neo job definition file for this print job 
        /// </summary>
        public string JobName { get { return Path.GetFileName(BuildFile); } }

        /// <summary>
        /// Non-unique integer identifier for this print job, of global integer type (max length = Int32.MaxValue)
        /// </summary>
        [DataMember]
        public int JobId { get; set; }

        /// <summary>
        /// Moment this job record was first created 
        /// </summary>
        [DataMember]
        public DateTimeOffset? CreateTime { get; set; }

        /// <summary>
        /// Moment the operator initiated this job (i.e. the print command was click or send)
        /// </summary>
        [DataMember]
        public DateTimeOffset? SubmitTime { get; set; }

        /// <summary>
        /// Name of the user account on the PC that sent this job 
        /// </summary>
        [DataMember]
        public string Owner { get; set; }

        /// <summary>
        /// Layer thickness for this job in mm 
        /// </summary>
        [DataMember]
        public double LayerThickness { get; set; }

        /// <summary>
        /// Total number of layers in the sweep file 
        /// </summary>
        [DataMember]
        public int TotalLayers { get; set; }

        /// <summary>
        /// First layer that contains part data (all prior layers are sweep-only layers)
        /// </summary>
        [DataMember]
        public int FirstPartLayer { get; set; }
        
        /// <summary>
        /// Name of the materials quality definition used for this job (i.e. "Platform Fast", "Edge Quality")
        /// </summary>
        [DataMember]
        public string Quality { get; set; }

        /// <summary>
        /// Moment Neo started building this job, this value can be nul if a job is only queued
        /// </summary>
        [DataMember]
        public DateTimeOffset? StartTime { get; set; }

        /// <summary>
        /// Moment Neo finished or aborted this job, this value can be null if the job is not completed
        /// </summary>
        [DataMember]
        public DateTimeOffset? EndTime { get; set; }

        /// <summary>
        /// Zero-based index of the last concluded layer. I.E. what layer has the job compeleted at least done the most recent try on?
        /// (A value less than 0 indicates no layers have completed yet)
        /// This value can be decreased after an interruption. In the event of a pause, it can briefly lag.
        /// In the event of a user-cancel, some layers may show as being cancelled.
        /// </summary>
        [DataMember]
        public int CurrentLayer { get; set; }

        /// <summary>
        /// Set to true after the last sweeping layer completes, and parts begin being exposed
        /// </summary>
        [DataMember]
        public bool IsSweepComplete { get; set; }

        /// <summary>
        /// Value in range 0.0 to 100.0 indictating how far the job has progressed (zero when build is not started)
        /// </summary>
        [DataMember]
        public double ProgressPercent { get; set; }

        /// <summary>
        /// Time remaining to complete this job in seconds
        /// </summary>
        [DataMember]
        public double EstimatedRemaining { get; set; }

        /// <summary>
        /// Estimated weight of all parts being built for this job
        /// </summary>
        [DataMember]
        public double EstimatedWeight { get; set; }

        /// <summary>
        /// Warning flag: Building has exceeded the age determined by the station's 'part ready' level
        /// </summary>
        [DataMember]
        public bool IsStuckWarning { get; set; }

        /// <summary>
        /// Place the stuck warning flag by cross-section or exposure?
        /// </summary>
        [DataMember]
        public string StuckOrigin { get; set; }

        //
        // Computed properties
        //

        /// <summary>
        /// True if this job does not appear to have any job information loaded
        /// (i.e. if the job status is empty or None)
        /// </summary>
        public bool IsEmpty { get { return String.IsNullOrEmpty(Status) || IsStatus("None"); } }

        /// <summary>
        /// True if the job is loaded, but never attempted to start building
        /// (i.e. if the job status is Not Yet Started)
        /// </summary>
        public bool IsNotStarted { get { return IsStatus("Not Started"); } }

        /// <summary>
        /// True if the job is loaded, but is waiting to start building
        /// (i.e. if the job status is Waiting To Start)
        /// </summary>
        public bool IsWaitingToStart { get { return IsStatus("Waiting To Start"); } }

        /// <summary>
        /// True if the job is currently printing
        /// (i.e. if the job status is Building)
        /// </summary>
        public bool IsPrinting { get { return IsStatus("Building"); } }

        /// <summary>
        /// True if the job has been paused while printing, and is not being forcibly cancelled or ended
        /// (i.e. if the job status is Paused)
        /// </summary>
        public bool IsPaused { get { return IsStatus("Paused"); } }

        /// <summary>
        /// True if the job has been intentionally cancelled while printing
        /// (i.e. if the job status is Cancelled)
        /// </summary>
        public bool IsCancelled { get { return IsStatus("Cancelled"); } }

        /// <summary>
        /// True if the job has forcibly stopped due to a system failure, while printing
        /// (i.e. if the job status is Failed)
        /// </summary>
        public bool IsFailed { get { return IsStatus("Failed"); } }

        /// <summary>
        /// True if the job ran to completion and is no longer printing, was not cancelled, and did not fail
        /// (i.e. if the job status is Complete)
        /// </summary>
        public bool IsComplete { get { return IsStatus("Complete"); } }

        /// <summary>
        /// True if the job has at least some data loaded to it, whether that's job name, job id, or some other aspect of a job
        /// (i.e. if the job status is not None)
        /// </summary>
        public bool IsLoaded { get { return IsEmpty == false; } }

        /// <summary>
        /// True if the job has job data loaded and it is either currently printing, or is paused in mid-printing
        /// (i.e. if job status is either Building or Paused)
        /// </summary>
        public bool IsPrintingOrPaused { get { return IsPrinting || IsPaused; } }

        /// <summary>
        /// True if the job has job data loaded and has been terminated due to any conclusion (cancelled, failed, or complete)
        /// (i.e. if job status is either Cancelled, Failed, or Complete)
        /// </summary>
        public bool IsFinished { get { return IsCancelled || IsFailed || IsComplete; } }

        //
        // Constructors - Serialization interop
        //
        public Api1_T_BuildStatus()
        {
        }

        /// <summary>
        /// Matching ignores case, so "building" and "Building" both make IsPrinting true; a null or
        /// empty Status matches nothing.
        /// </summary>
        private bool IsStatus(string text)
        {
            return (String.IsNullOrEmpty(Status) == false) && (String.IsNullOrEmpty(text) == false) && (Status.IsSameNoCase(text));
        }
    }
}
