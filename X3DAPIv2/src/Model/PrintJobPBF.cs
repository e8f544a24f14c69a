/*
 * Describes the job the printer is running, carried in PrinterStatusPBF.CurrentJob: identifiers,
 * owner, submit, start and end times, progress counters, material use, warnings, final result and
 * allowed actions. It nests JobMaterialPBF, WarningPBF and JobCapabilitiesPBF, which are read from
 * the same JSON in one pass. Every member is nullable, so absent fields read as null and null
 * members are dropped when written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace X3DAPIv2.Model
{
    /// <summary>
    /// The job the printer is working on.
    /// </summary>
    [DataContract]
    public partial class PrintJobPBF
    {
        /// <summary>
        /// How the job ended; none while it runs.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ResultEnum
        {
            /// <summary>
            /// StringEnumConverter matches the EnumMember text, so JSON "FAIL" reads as FAILENUM; a
            /// string outside these three fails the read.
            /// </summary>
            [EnumMember(Value = "SUCCEEDED")]
            SUCCEEDEDENUM = 1,
            [EnumMember(Value = "FAIL")]
            FAILENUM = 2,
            [EnumMember(Value = "CANCEL")]
            CANCELENUM = 3
        }

        [DataMember(Name = "jobId", EmitDefaultValue = false)]
        public string JobId { get; set; }

        [DataMember(Name = "filename", EmitDefaultValue = false)]
        public string Filename { get; set; }

        [DataMember(Name = "owner", EmitDefaultValue = false)]
        public string Owner { get; set; }

        [DataMember(Name = "generatedUniqueId", EmitDefaultValue = false)]
        public string GeneratedUniqueId { get; set; }

        [DataMember(Name = "submitTime", EmitDefaultValue = false)]
        public DateTime? SubmitTime { get; set; }

        [DataMember(Name = "startTime", EmitDefaultValue = false)]
        public DateTime? StartTime { get; set; }

        [DataMember(Name = "endTime", EmitDefaultValue = false)]
        public DateTime? EndTime { get; set; }

        [DataMember(Name = "progress", EmitDefaultValue = false)]
        public double? Progress { get; set; }

        /// <summary>
        /// The slice counters are fields separate from Progress; nothing here derives one from the
        /// other.
        /// </summary>
        [DataMember(Name = "currentSliceNumber", EmitDefaultValue = false)]
        public int? CurrentSliceNumber { get; set; }

        [DataMember(Name = "totalNumberOfSlices", EmitDefaultValue = false)]
        public int? TotalNumberOfSlices { get; set; }

        [DataMember(Name = "elapsedBuildTime", EmitDefaultValue = false)]
        public int? ElapsedBuildTime { get; set; }

        [DataMember(Name = "estimatedBuildTime", EmitDefaultValue = false)]
        public int? EstimatedBuildTime { get; set; }

        [DataMember(Name = "jobMaterialInfo", EmitDefaultValue = false)]
        public List<JobMaterialPBF> JobMaterialInfo { get; set; }

        [DataMember(Name = "warnings", EmitDefaultValue = false)]
        public List<WarningPBF> Warnings { get; set; }

        /// <summary>
        /// Nullable, so a running job with no result reads as null rather than as any member.
        /// </summary>
        [DataMember(Name = "result", EmitDefaultValue = false)]
        public ResultEnum? Result { get; set; }

        [DataMember(Name = "capabilities", EmitDefaultValue = false)]
        public JobCapabilitiesPBF Capabilities { get; set; }
    }
}
