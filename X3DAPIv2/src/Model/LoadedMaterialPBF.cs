/*
 * Describes one material loaded in the printer, as listed in PrinterStatusPBF.LoadedMaterials,
 * with its names, colour, original and remaining amounts and the unit both amounts share.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace X3DAPIv2.Model
{
    /// <summary>
    /// A material loaded in the printer.
    /// </summary>
    [DataContract]
    public partial class LoadedMaterialPBF
    {
        /// <summary>
        /// The unit of the amounts.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum UnitEnum
        {
            /// <summary>
            /// Same wire strings and values 1 and 2 as JobMaterialPBF.UnitEnum, but a distinct
            /// type, so a value must be cast or mapped to move between them.
            /// </summary>
            [EnumMember(Value = "milliliters")]
            MILLILITERSENUM = 1,
            [EnumMember(Value = "kilograms")]
            KILOGRAMSENUM = 2
        }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "displayName", EmitDefaultValue = false)]
        public string DisplayName { get; set; }

        [DataMember(Name = "baseName", EmitDefaultValue = false)]
        public string BaseName { get; set; }

        [DataMember(Name = "color", EmitDefaultValue = false)]
        public ColorPBF Color { get; set; }

        [DataMember(Name = "originalAmount", EmitDefaultValue = false)]
        public double? OriginalAmount { get; set; }

        [DataMember(Name = "remainingAmount", EmitDefaultValue = false)]
        public double? RemainingAmount { get; set; }

        /// <summary>
        /// Not nullable: a unit missing from the JSON leaves 0.
        /// </summary>
        [DataMember(Name = "unit", EmitDefaultValue = false)]
        public UnitEnum Unit { get; set; }
    }
}
