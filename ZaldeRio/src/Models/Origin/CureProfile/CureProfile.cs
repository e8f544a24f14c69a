/*
 * Json.NET models for cure profiles: records that tie a cure unit to a material with per-axis
 * post-cure shrinkage overrides, the payloads used to create or update one, and wrappers for each
 * response. Each wrapper holds a single property whose JSON key names the operation, so
 * deserializing a response body into the wrapper exposes the profile record directly. The created,
 * updated and deleted records carry the same seven fields, and CureProfile adds the nested
 * material identifier.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin.CureProfile
{
    public class CreatedCureProfile
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("cureUnitId")]
        public string CureUnitId { get; set; }
        [JsonProperty("materialId")]
        public string MaterialId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("overrides")]
        public CureOverrides Overrides { get; set; }
    }

    /// <summary>
    /// The form used in fetch responses and in a cure unit's profile list: the seven fields of the
    /// created record plus Material, which pairs the material's id with its name.
    /// </summary>
    public class CureProfile
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("cureUnitId")]
        public string CureUnitId { get; set; }
        [JsonProperty("materialId")]
        public string MaterialId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("overrides")]
        public CureOverrides Overrides { get; set; }
        [JsonProperty("material")]
        public MaterialIdentifier Material { get; set; }
    }

    /// <summary>
    /// Three independent shrinkage compensation factors, one per axis; each float reads as 0 when
    /// its key is absent from the JSON, since Json.NET leaves unset value-type properties at their
    /// defaults.
    /// </summary>
    public class CureOverrides
    {
        [JsonProperty("postCureShrinkageCompensationX")]
        public float PostCureShrinkageCompensationX { get; set; }
        [JsonProperty("postCureShrinkageCompensationY")]
        public float PostCureShrinkageCompensationY { get; set; }
        [JsonProperty("postCureShrinkageCompensationZ")]
        public float PostCureShrinkageCompensationZ { get; set; }
    }

    public class MaterialIdentifier
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Create payload: names the cure unit and material by id and supplies the overrides; id,
    /// creator and timestamps are not sent and come back in CreatedCureProfile.
    /// </summary>
    public class CureProfileCreationData
    {
        [JsonProperty("cureUnitId")]
        public string CureUnitId { get; set; }

        [JsonProperty("materialId")]
        public string MaterialId { get; set; }

        [JsonProperty("overrides")]
        public CureOverrides Overrides { get; set; }
    }

    public class CureProfileCreationResponse
    {
        [JsonProperty("createCureProfile")]
        public CreatedCureProfile CreatedCureProfile { get; set; }
    }

    public class CureProfileDeletionResponse
    {
        [JsonProperty("deleteCureProfile")]
        public DeletedCureProfile DeletedCureProfile { get; set; }
    }

    public class CureProfileFetchResponse
    {
        [JsonProperty("cureProfile")]
        public CureProfile CureProfile { get; set; }
    }

    /// <summary>
    /// IEnumerable lets Json.NET fill the property from a JSON array; it stays null if the
    /// cureProfiles key is missing.
    /// </summary>
    public class CureProfilesFetchResponse
    {
        [JsonProperty("cureProfiles")]
        public System.Collections.Generic.IEnumerable<CureProfile> CureProfiles { get; set; }
    }

    /// <summary>
    /// Update payload with only the profile id and new overrides, so it gives no way to change the
    /// cure unit or material of an existing profile.
    /// </summary>
    public class CureProfileUpdateData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("overrides")]
        public CureOverrides Overrides { get; set; }
    }

    public class CureProfileUpdateResponse
    {
        [JsonProperty("updateCureProfile")]
        public UpdatedCureProfile UpdatedCureProfile { get; set; }
    }

    public class DeletedCureProfile
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("cureUnitId")]
        public string CureUnitId { get; set; }
        [JsonProperty("materialId")]
        public string MaterialId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("overrides")]
        public CureOverrides Overrides { get; set; }
    }

    public class UpdatedCureProfile
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("cureUnitId")]
        public string CureUnitId { get; set; }
        [JsonProperty("materialId")]
        public string MaterialId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("overrides")]
        public CureOverrides Overrides { get; set; }
    }
}
