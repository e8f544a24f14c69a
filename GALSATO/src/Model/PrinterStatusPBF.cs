/*
 * Holds one snapshot of the printer's status: its state, the job it is running, the loaded
 * materials, the active warnings and the printer's clock. CurrentJob, LoadedMaterials and
 * WarningInfo are read through their own model classes, so one status answer fills the whole tree,
 * down to each job material and its colour.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GALSATO.Model
{
    /// <summary>
    /// The current status of the printer.
    /// </summary>
    [DataContract]
    public partial class PrinterStatusPBF
    {
        /// <summary>
        /// The state of the printer.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum GenericStateEnum
        {
            /// <summary>
            /// StringEnumConverter maps each state to its EnumMember text, so "SERVICE_READY" reads
            /// as ServiceReady. The numbers start at 1.
            /// </summary>
            [EnumMember(Value = "INITIALIZING")]
            Initializing = 1,
            [EnumMember(Value = "SERVICE_READY")]
            ServiceReady = 2,
            [EnumMember(Value = "ERROR")]
            Error = 3,
            [EnumMember(Value = "PRINTING")]
            Printing = 4,
            [EnumMember(Value = "PAUSING")]
            Pausing = 5,
            [EnumMember(Value = "RESUMING")]
            Resuming = 6,
            [EnumMember(Value = "PAUSED")]
            Paused = 7,
            [EnumMember(Value = "CANCELING")]
            Canceling = 8,
            [EnumMember(Value = "STOPPING")]
            Stopping = 9,
            [EnumMember(Value = "CLEANING")]
            Cleaning = 10,
            [EnumMember(Value = "SHUTDOWN")]
            Shutdown = 11,
            [EnumMember(Value = "MAINTENANCE")]
            Maintenance = 12,
            [EnumMember(Value = "LOADING")]
            Loading = 13,
            [EnumMember(Value = "UNLOADING")]
            Unloading = 14
        }

        /// <summary>
        /// GenericState is not nullable, so if the key is missing it stays 0, which matches no
        /// state. EmitDefaultValue=false leaves that 0 out when written.
        /// </summary>
        [DataMember(Name = "genericState", EmitDefaultValue = false)]
        public GenericStateEnum GenericState { get; set; }

        /// <summary>
        /// CurrentJob is null when the answer has no currentJob key.
        /// </summary>
        [DataMember(Name = "currentJob", EmitDefaultValue = false)]
        public PrintJobPBF CurrentJob { get; set; }

        /// <summary>
        /// Each entry follows LoadedMaterialPBF. A missing key gives null rather than an empty
        /// list.
        /// </summary>
        [DataMember(Name = "loadedMaterials", EmitDefaultValue = false)]
        public List<LoadedMaterialPBF> LoadedMaterials { get; set; }

        [DataMember(Name = "warningInfo", EmitDefaultValue = false)]
        public List<WarningDetailsPBF> WarningInfo { get; set; }

        /// <summary>
        /// This holds the printer's own time as sent in the answer, and is null if the key is
        /// absent.
        /// </summary>
        [DataMember(Name = "systemTime", EmitDefaultValue = false)]
        public DateTime? SystemTime { get; set; }
    }
}
