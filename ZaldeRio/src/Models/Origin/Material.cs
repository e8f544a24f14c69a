/*
 * Declares request and response bodies for materials: copying a material under a new name, the
 * record a copy returns, creating a material and updating one. Most optional numeric fields are
 * nullable. In CreateMaterial several of them carry NullValueHandling.Ignore, so an unset value is
 * left out of the JSON instead of being written as null. Required marks the fields that
 * DataAnnotations validation checks.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    /// <summary>
    /// Id and NewMaterialName are required; CollectionId is optional and may stay null.
    /// </summary>
    public class CopyMaterial
    {
        [Required, JsonProperty("id")]
        public string Id { get; set; }

        [Required, JsonProperty("newMaterialName")]
        public string NewMaterialName { get; set; }

        [JsonProperty("collectionId")]
        public string CollectionId { get; set; }
    }

    /// <summary>
    /// The copied record: ModifiedAt and the resolution bounds are nullable, so a missing JSON
    /// value stays null instead of becoming 0.
    /// </summary>
    public class CopiedMaterial
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty("modifiedAt")]
        public long? ModifiedAt { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }

        [JsonProperty("collectionId")]
        public string CollectionId { get; set; }

        [JsonProperty("zResolutionMax")]
        public int? ZResolutionMax { get; set; }

        [JsonProperty("zResolutionMin")]
        public int? ZResolutionMin { get; set; }

        /// <summary>
        /// Non-nullable booleans, so a missing key reads as false here and in Published.
        /// </summary>
        [JsonProperty("hasLayerOverrides")]
        public bool HasLayerOverrides { get; set; }

        [JsonProperty("published")]
        public bool Published { get; set; }
    }

    public class CreateMaterial
    {
        [Required, JsonProperty("collectionId")]
        public string CollectionId { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [Required, JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("override")]
        public MaterialOverride Override { get; set; }

        /// <summary>
        /// A non-nullable int, so an omitted value deserializes to 0 and is always written out.
        /// </summary>
        [Required, JsonProperty("zResolutionDefault")]
        public int ZResolutionDefault { get; set; }

        /// <summary>
        /// Left out of the serialized body when null, as are the two resolution bounds and
        /// DeprecatedFbId below.
        /// </summary>
        [JsonProperty("slicerZCompensation", NullValueHandling = NullValueHandling.Ignore)]
        public float? SlicerZCompensation { get; set; }

        [JsonProperty("zResolutionMax", NullValueHandling = NullValueHandling.Ignore)]
        public int? ZResolutionMax { get; set; }

        [JsonProperty("zResolutionMin", NullValueHandling = NullValueHandling.Ignore)]
        public int? ZResolutionMin { get; set; }

        [JsonProperty("filePath")]
        public string FilePath { get; set; }

        [JsonProperty("deprecatedFbId", NullValueHandling = NullValueHandling.Ignore)]
        public string DeprecatedFbId { get; set; }
    }

    /// <summary>
    /// Shared fields for a material update; id, name, collection id and default resolution are
    /// required.
    /// </summary>
    public class UpdateMaterialBase
    {
        [Required, JsonProperty("id")]
        public string Id { get; set; }

        [Required, JsonProperty("name")]
        public string Name { get; set; }

        [Required, JsonProperty("collectionId")]
        public string CollectionId { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [Required, JsonProperty("zResolutionDefault")]
        public int ZResolutionDefault { get; set; }

        /// <summary>
        /// Unlike in CreateMaterial, this is a non-nullable float with no null handling, so it is
        /// always serialized, as 0 when never set.
        /// </summary>
        [JsonProperty("slicerZCompensation")]
        public float SlicerZCompensation { get; set; }

        /// <summary>
        /// Nullable but without NullValueHandling.Ignore, so an unset bound is written as null; the
        /// same holds for ZResolutionMin.
        /// </summary>
        [JsonProperty("zResolutionMax")]
        public int? ZResolutionMax { get; set; }

        [JsonProperty("zResolutionMin")]
        public int? ZResolutionMin { get; set; }
    }

    /// <summary>
    /// Extends the update fields with a specs object read from the "specs" key.
    /// </summary>
    public class UpdatedMaterial : UpdateMaterialBase
    {
        [JsonProperty("specs")]
        public MaterialSpecs MaterialSpecs { get; set; }
    }
}
