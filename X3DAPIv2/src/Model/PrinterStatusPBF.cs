/*
 * Holds one status snapshot of the printer: its state, the running job, the loaded materials,
 * warnings and the printer clock. It is the root of a tree read from JSON in one pass, which nests
 * PrintJobPBF, LoadedMaterialPBF and WarningPBF, each mapped by its DataMember names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace X3DAPIv2.Model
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
            /// StringEnumConverter maps the EnumMember text, e.g. JSON "AWAITING_POWDER" to
            /// AWAITINGPOWDERENUM; a string not in this list fails the read.
            /// </summary>
            [EnumMember(Value = "IDLE")]
            IDLEENUM = 1,
            [EnumMember(Value = "SUBMITTING")]
            SUBMITTINGENUM = 2,
            [EnumMember(Value = "PREPARING")]
            PREPARINGENUM = 3,
            [EnumMember(Value = "AWAITING_POWDER")]
            AWAITINGPOWDERENUM = 4,
            [EnumMember(Value = "AWAITING_SUPPORT")]
            AWAITINGSUPPORTENUM = 5,
            [EnumMember(Value = "AWAITING_CANISTER")]
            AWAITINGCANISTERENUM = 6,
            [EnumMember(Value = "AWAITING_MATERIALS")]
            AWAITINGMATERIALSENUM = 7,
            [EnumMember(Value = "BUILDING")]
            BUILDINGENUM = 8,
            [EnumMember(Value = "COOLDOWN")]
            COOLDOWNENUM = 9,
            [EnumMember(Value = "PAUSING")]
            PAUSINGENUM = 10,
            [EnumMember(Value = "PAUSED")]
            PAUSEDENUM = 11,
            [EnumMember(Value = "RESUMING")]
            RESUMINGENUM = 12,
            [EnumMember(Value = "STOPPING")]
            STOPPINGENUM = 13,
            [EnumMember(Value = "STOPPED")]
            STOPPEDENUM = 14
        }

        /// <summary>
        /// Not nullable, unlike every other member: a status without genericState leaves 0, which
        /// matches no member, and 0 is left out on writing.
        /// </summary>
        [DataMember(Name = "genericState", EmitDefaultValue = false)]
        public GenericStateEnum GenericState { get; set; }

        /// <summary>
        /// Null when the JSON carries no current job.
        /// </summary>
        [DataMember(Name = "currentJob", EmitDefaultValue = false)]
        public PrintJobPBF CurrentJob { get; set; }

        [DataMember(Name = "loadedMaterials", EmitDefaultValue = false)]
        public List<LoadedMaterialPBF> LoadedMaterials { get; set; }

        [DataMember(Name = "warnings", EmitDefaultValue = false)]
        public List<WarningPBF> Warnings { get; set; }

        [DataMember(Name = "systemTime", EmitDefaultValue = false)]
        public DateTime? SystemTime { get; set; }
    }
}
