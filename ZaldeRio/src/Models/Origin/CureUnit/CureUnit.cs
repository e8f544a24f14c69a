/*
 * Json.NET models for cure units, laid out like the cure profile models: a full CureUnit record
 * that embeds its CureProfile array, trimmed created, updated and deleted records, create and
 * update payloads, and one-property wrappers whose JSON key names the operation.
 * CureProfile.CureProfile refers to the class of that name inside the sibling CureProfile
 * namespace.
 */
using Newtonsoft.Json;
using ZaldeRio.Models.Origin.CureProfile;

namespace ZaldeRio.Models.Origin.CureUnit
{
    /// <summary>
    /// The create, update and delete records share these seven fields and omit Profiles and
    /// IsDefault, which only the full CureUnit carries.
    /// </summary>
    public class CreatedCureUnit {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("organizationId")]
        public string OrganizationId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("published")]
        public bool Published { get; set; }
    }

    public class CureUnit
    {
        /// <summary>
        /// [JsonConstructor] makes Json.NET build the object with this empty constructor and then
        /// set each property from its JSON key, instead of matching keys to the parameters of the
        /// nine-argument constructor below.
        /// </summary>
        [JsonConstructor]
        public CureUnit()
        {

        }

        /// <summary>
        /// Assigns all nine properties for code that builds a unit directly; the profiles array is
        /// stored as the same reference that was passed in, not copied.
        /// </summary>
        public CureUnit(string id, string name, string organizationId, string creatorId, long createdAt, long modifiedAt, bool published, CureProfile.CureProfile[] profiles, bool isDefault)
        {
            Id = id;
            Name = name;
            OrganizationId = organizationId;
            CreatorId = creatorId;
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
            Published = published;
            Profiles = profiles;
            IsDefault = isDefault;
        }

        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("organizationId")]
        public string OrganizationId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("published")]
        public bool Published { get; set; }
        /// <summary>
        /// Profiles nested in the unit's JSON; stays null if the response omits the key.
        /// </summary>
        [JsonProperty("profiles")]
        public CureProfile.CureProfile[] Profiles { get; set; }
        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }
    }

    public class CureUnitCreationResponse {
        [JsonProperty("createCureUnit")]
        public CreatedCureUnit CreatedCureUnit { get; set; }
    }

    public class CureUnitDeletionResponse {
        [JsonProperty("deleteCureUnit")]
        public DeletedCureUnit DeletedCureUnit { get; set; }
    }

    public class CureUnitFetchResponse {
        [JsonProperty("cureUnit")]
        public CureUnit CureUnit { get; set; }
    }

    public class CureUnitsFetchResponse {
        [JsonProperty("cureUnits")]
        public System.Collections.Generic.IEnumerable<CureUnit> CureUnits { get; set; }
    }

    /// <summary>
    /// Update payload carrying only id and name, so published state and profiles cannot be changed
    /// through it.
    /// </summary>
    public class CureUnitUpdateData {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class CureUnitUpdateResponse {
        [JsonProperty("updateCureUnit")]
        public UpdatedCureUnit UpdatedCureUnit { get; set; }
    }

    public class DeletedCureUnit {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("organizationId")]
        public string OrganizationId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("published")]
        public bool Published { get; set; }
    }

    /// <summary>
    /// Create payload with only name and published flag; id, organization, creator and timestamps
    /// come back in CreatedCureUnit.
    /// </summary>
    public class CureUnitCreationData {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("published")]
        public bool Published { get; set; }
    }

    public class UpdatedCureUnit
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("organizationId")]
        public string OrganizationId { get; set; }
        [JsonProperty("creatorId")]
        public string CreatorId { get; set; }
        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }
        [JsonProperty("modifiedAt")]
        public long ModifiedAt { get; set; }
        [JsonProperty("published")]
        public bool Published { get; set; }
    }

    /// <summary>
    /// Same CureUnit shape as CureUnitsFetchResponse, but read from the userCureUnits key.
    /// </summary>
    public class UserCureUnitsFetchResponse
    {
        [JsonProperty("userCureUnits")]
        public System.Collections.Generic.IEnumerable<CureUnit> UserCureUnits { get; set; }
    }
}
