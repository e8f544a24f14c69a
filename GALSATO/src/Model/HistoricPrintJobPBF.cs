/*
 * Holds one job from the printer's history: its identity, start and end times, durations,
 * completion status and error fields, plus the materials and parts it used as nested lists. Every
 * member is a reference or nullable type, so a key the answer lacks reads as null, and a null
 * member is left out when written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GALSATO.Model
{
    /// <summary>
    /// A job the printer has finished.
    /// </summary>
    [DataContract]
    public partial class HistoricPrintJobPBF
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "jobName", EmitDefaultValue = false)]
        public string JobName { get; set; }

        [DataMember(Name = "owner", EmitDefaultValue = false)]
        public string Owner { get; set; }

        /// <summary>
        /// Json.NET turns the date text of the answer into a DateTime. If the key is missing, the
        /// value stays null rather than DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "startTime", EmitDefaultValue = false)]
        public DateTime? StartTime { get; set; }

        [DataMember(Name = "endTime", EmitDefaultValue = false)]
        public DateTime? EndTime { get; set; }

        [DataMember(Name = "actualDuration", EmitDefaultValue = false)]
        public long? ActualDuration { get; set; }

        [DataMember(Name = "estimatedDuration", EmitDefaultValue = false)]
        public long? EstimatedDuration { get; set; }

        /// <summary>
        /// CompletionStatus is plain text rather than an enum, so whatever value the printer sends
        /// is kept as sent.
        /// </summary>
        [DataMember(Name = "completionStatus", EmitDefaultValue = false)]
        public string CompletionStatus { get; set; }

        [DataMember(Name = "errorCode", EmitDefaultValue = false)]
        public int? ErrorCode { get; set; }

        [DataMember(Name = "errorMsg", EmitDefaultValue = false)]
        public string ErrorMsg { get; set; }

        [DataMember(Name = "errorName", EmitDefaultValue = false)]
        public string ErrorName { get; set; }

        [DataMember(Name = "errorSource", EmitDefaultValue = false)]
        public string ErrorSource { get; set; }

        /// <summary>
        /// Each entry is read by the DataMember names of HistoricPrintJobMaterialPBF. An absent key
        /// gives null, not an empty list, so check for null before iterating.
        /// </summary>
        [DataMember(Name = "materials", EmitDefaultValue = false)]
        public List<HistoricPrintJobMaterialPBF> Materials { get; set; }

        /// <summary>
        /// Entries follow HistoricPrintJobPartPBF. As with Materials, a missing key reads as null.
        /// </summary>
        [DataMember(Name = "parts", EmitDefaultValue = false)]
        public List<HistoricPrintJobPartPBF> Parts { get; set; }
    }
}
