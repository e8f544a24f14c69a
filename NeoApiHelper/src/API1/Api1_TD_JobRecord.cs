using System;
using System.IO;
using System.Runtime.Serialization;

namespace NeoApiHelper.API1
{
    /// <summary>
    /// This class describes the information that Neo has stored about a
    /// particular print job.
    /// </summary>
    [DataContract]
    public class Api1_TD_JobRecord
    {
        /// <summary>
        /// Non-unique integer identifier for this print job, of global integer type (max length = Int32.MaxValue)
        /// </summary>
        [DataMember]
        public int JobId { get; set; }

        /// <summary>
        /// Filename for the .neo job definition file for this job 
        /// </summary>
        public string JobName { get { return Path.GetFileName(BuildFile); } }

        /// <summary>
        /// Path to the .neo job definition file for this print job 
        /// </summary>
        [DataMember]
        public string BuildFile { get; set; }

        /// <summary>
        /// Moment this job record was first created 
        /// </summary>
        [DataMember]
        public DateTimeOffset? CreateTime { get; set; }

        /// <summary>
        /// Name of the user account on the PC that sent this job 
        /// </summary>
        [DataMember]
        public string Owner { get; set; }

        /// <summary>
        ///  Layer thickness for this job in mm 
        /// </summary>
        [DataMember]
        public double LayerThickness { get; set; }

        /// <summary>
        /// Total number of layers in the sweep file 
        /// </summary>
        [DataMember]
        public int TotalLayers { get; set; }

        /// <summary>
        /// Name of the materials quality definition used for this job (i.e. "Platform Fast", "Edge Quality")
        /// </summary>
        [DataMember]
        public string Quality { get; set; }

        /// <summary>
        /// Identifying string that describes a job's current state
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        /// <summary>
        /// Moment the operator initiated this job (i.e. the print command was click or send)
        /// </summary>
        [DataMember]
        public DateTimeOffset? SubmitTime { get; set; }

        /// <summary>
        /// The total amount of time in seconds that Neo anticipates will be spent printing this job
        /// </summary>
        [DataMember]
        public double EstimatedDuration { get; set; }

        /// <summary>
        /// The total amount of weight that Neo anticipates will be printed for this job (only part pass, no support or building material resin)
        /// </summary>
        [DataMember]
        public double EstimatedWeight { get; set; }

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
        /// How long Neo actually spent printing this job (this is an elapsed wall time measurement calculated from start and end)
        /// </summary>
        [DataMember]
        public double ActualDuration { get; set; }
        
        /// <summary>
        /// Number of layers completed inside this job (includes no route and some-part platform sweeps, and part exposures)
        /// </summary>
        [DataMember]
        public int CompletedLayers { get; set; }

        //
        // Constructors - Serialization interop
        //
        public Api1_TD_JobRecord()
        {
        }
    }
}
