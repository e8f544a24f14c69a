/*
 * Describes one material used by a finished job, read and written by Json.NET. Each DataMember
 * name sets the JSON key, and a member left at its default is left out when written.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GALSATO.Model
{
    /// <summary>
    /// A material a finished job used.
    /// </summary>
    [DataContract]
    public partial class HistoricPrintJobMaterialPBF
    {
        /// <summary>
        /// The unit of the amount.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum UnitEnum
        {
            /// <summary>
            /// StringEnumConverter reads and writes the unit as its EnumMember text, so Ml travels
            /// as "ml" and G as "g".
            /// </summary>
            [EnumMember(Value = "ml")]
            Ml = 1,
            [EnumMember(Value = "g")]
            G = 2
        }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "displayName", EmitDefaultValue = false)]
        public string DisplayName { get; set; }

        [DataMember(Name = "amountUsage", EmitDefaultValue = false)]
        public double? AmountUsage { get; set; }

        /// <summary>
        /// Unit is not nullable, so a missing key leaves it at 0, which matches no member.
        /// EmitDefaultValue=false then leaves that 0 out when written.
        /// </summary>
        [DataMember(Name = "unit", EmitDefaultValue = false)]
        public UnitEnum Unit { get; set; }
    }
}
