/*
 * Request and response shapes for material updates, layer-override file operations, material name
 * checks and server errors, each mapped to JSON keys through Newtonsoft attributes. UpdateMaterial
 * carries a MaterialOverrideBase together with a note and a history flag, and CreatedMaterial
 * extends Material with owner and layer-override flags. CustomIntConverter lets nullable integer
 * fields accept a JSON float by rounding it. OriginError captures a list of error entries beside a
 * loosely typed data map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZaldeRio.Models.Origin
{
    public class UpdateMaterial : UpdateMaterialBase
    {
        /// <summary>
        /// The nested object is written with MaterialOverrideBase's own null rules, so inside it
        /// only the fields that are set and marked NullValueHandling.Ignore are left out when null.
        /// </summary>
        [JsonProperty("override")] public MaterialOverrideBase Override { get; set; }
        [JsonProperty("note")] public string Note { get; set; }
        /// <summary>
        /// A plain bool, so it is always sent, as false when never set.
        /// </summary>
        [JsonProperty("recordHistory")] public bool RecordHistory { get; set; }
    }

    public class CreatedMaterial : Material
    {
        [JsonProperty("hasLayerOverrides")] public bool HasLayerOverrides { get; set; }
        [JsonProperty("ownerId")] public string OwnerId { get; set; }
    }


    public class MaterialLayerOverrides
    {
        /// <summary>
        /// [Required] is a DataAnnotations check that applies only where the model is validated;
        /// Newtonsoft deserialization does not enforce it.
        /// </summary>
        [Required]
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class LayerOverridesAsJsonRequest
    {
        [Required]
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// The property name differs from its JSON key "andDelete"; the key is what appears in
        /// serialized data, while code uses CanDelete.
        /// </summary>
        [JsonProperty("andDelete")]
        public bool CanDelete { get; set; }
    }

    public class MaterialNameDataResponse
    {
        [JsonProperty("isMaterialNameUnique")]
        public bool IsMaterialNameUnique { get; set; }
    }

    public class UploadMaterialLayerOverridesOnPremise
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }
    }
    public class DownloadMaterialCsvRequest
    {
        [JsonProperty("materialId")]
        public string MaterialId { get; set; }

        [JsonProperty("filePath")]
        public string FilePath { get; set; }
    }

    public class UploadedOnPremiseLayerOverridesResponse
    {
        [JsonProperty("uploadMaterialLayerOverridesOnPremise")]
        public UploadMaterialLayerOverridesOnPremise UploadMaterialLayerOverridesOnPremise { get; set; }
    }

    /// <summary>
    /// Used to deserialize Origin response to an Int value
    /// For some reason for one property value Origin sends an Int as a float. Result JSON serializer fails
    /// Inspired by an SO answer:  http://stackoverflow.com/questions/30050633/customize-conversion-from-float-to-int
    /// </summary>
    internal class CustomIntConverter : JsonConverter<int?>
    {
        /// <summary>
        /// Reads the token as a JValue and switches on its type: null gives null, a float is
        /// rounded to the nearest integer, an integer passes through, and any other type, such as
        /// the string "3", throws FormatException. Example: 2.7 gives 3, and Math.Round's default
        /// midpoint rule turns 2.5 into 2 and 3.5 into 4.
        /// </summary>
        public override int? ReadJson(JsonReader reader, Type objectType, int? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jValue = serializer.Deserialize<Newtonsoft.Json.Linq.JValue>(reader);

            if (jValue.Type == Newtonsoft.Json.Linq.JTokenType.Null)
                return null;

            if (jValue.Type == Newtonsoft.Json.Linq.JTokenType.Float)
                return (int?)Math.Round(jValue.Value<double>());

            if (jValue.Type == Newtonsoft.Json.Linq.JTokenType.Integer)
                return jValue.Value<int>();

            throw new FormatException();
        }

        /// <summary>
        /// Writes the number's decimal text unquoted, so 5 becomes 5 in the JSON, the same integer
        /// shape the reader accepts.
        /// </summary>
        public override void WriteJson(JsonWriter writer, int? value, JsonSerializer serializer)
        {
            writer.WriteRawValue(value == null ? null : value.ToString());
        }
    }

    public class OriginErrorLocationModel
    {
        [JsonProperty("line")]
        public int Line { get; set; }

        [JsonProperty("column")]
        public int Column { get; set; }
    }

    /// <summary>
    /// One error entry: a message, the line and column positions it refers to, and a path of names
    /// leading to the field involved.
    /// </summary>
    public class OriginErrorsModel
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("locations")]
        public List<OriginErrorLocationModel> Locations { get; set; }

        [JsonProperty("path")]
        public List<string> Path { get; set; }
    }

    public class OriginError
    {
        /// <summary>
        /// Kept next to Data so that a response with errors can still carry whatever partial data
        /// came back.
        /// </summary>
        [JsonProperty("errors")]
        public List<OriginErrorsModel> Errors { get; set; }

        /// <summary>
        /// An untyped dictionary, so any data shape deserializes without a matching class.
        /// </summary>
        [JsonProperty("data")]
        public Dictionary<string, object> Data { get; set; }
    }
}
