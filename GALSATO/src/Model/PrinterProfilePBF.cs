/*
 * Holds the printer's identity, model, API and firmware versions, and its per-axis shrinkage
 * factors, all read from JSON by Json.NET. ToString returns the same indented JSON as ToJson, so
 * printing or logging the object shows every member that is set.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace GALSATO.Model
{
    /// <summary>
    /// Profile information about the printer.
    /// </summary>
    [DataContract]
    public partial class PrinterProfilePBF
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "modelName", EmitDefaultValue = false)]
        public string ModelName { get; set; }

        [DataMember(Name = "modelType", EmitDefaultValue = false)]
        public string ModelType { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "serialNumber", EmitDefaultValue = false)]
        public string SerialNumber { get; set; }

        [DataMember(Name = "apiVersion", EmitDefaultValue = false)]
        public string ApiVersion { get; set; }

        [DataMember(Name = "firmwareVersion", EmitDefaultValue = false)]
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// This is a nested ShrinkagePBF object with nullable x, y and z values, all stored under
        /// the single key shrinkageCompensationFactor.
        /// </summary>
        [DataMember(Name = "shrinkageCompensationFactor", EmitDefaultValue = false)]
        public ShrinkagePBF ShrinkageCompensationFactor { get; set; }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public string ToJson()
        {
            // Formatting.Indented puts each member on its own line. Because of
            // EmitDefaultValue=false, null members do not appear in the output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override string ToString()
        {
            // Returning ToJson makes string formatting and logging show the full profile rather
            // than the type name.
            return ToJson();
        }
    }
}
