/*
 * Reads the current user's account from a GraphQL response whose root field is "me": identity,
 * organization, permission flags, and the ids of the collections, materials, models and printers
 * tied to the account.
 */
using Newtonsoft.Json;

namespace PrinterDriverORIGIN.Models
{
    /// <summary>
    /// Wrapper matching the response's data object; UserInfo is null when "me" is null.
    /// </summary>
    public class UserInfoQuery
    {
        [JsonProperty("me")]
        public UserInfoModel UserInfo { get; set; }
    }

    public class UserInfoModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("firebaseId")]
        public string FirebaseId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("organizationId")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// The flags are plain bool with no null handling, so a missing key reads as false while a
        /// JSON null raises a conversion error.
        /// </summary>
        [JsonProperty("isAdmin")]
        public bool IsAdmin { get; set; }

        [JsonProperty("isSuperAdmin")]
        public bool IsSuperAdmin { get; set; }

        [JsonProperty("hasLayerOverridesRole")]
        public bool HasLayerOverridesRole { get; set; }

        [JsonProperty("hasMaterialsAccess")]
        public bool HasMaterialsAccess { get; set; }

        [JsonProperty("hasPrintingProcessAccess")]
        public bool HasPrintingProcessAccess { get; set; }

        /// <summary>
        /// Id arrays stay null, not empty, when their key is missing or null, so check for null
        /// before iterating.
        /// </summary>
        [JsonProperty("modelCollectionIds")]
        public string[] ModelCollectionIds { get; set; }
        [JsonProperty("materialCollectionIds")]
        public string[] MaterialCollectionIds { get; set; }
        [JsonProperty("subscribedMaterialCollectionIds")]
        public string[] SubscribedMaterialCollectionIds { get; set; }
        [JsonProperty("subscribedMaterialIds")]
        public string[] SubscribedMaterialIds { get; set; }
        [JsonProperty("materialIds")]
        public string[] MaterialIds { get; set; }
        [JsonProperty("modelIds")]
        public string[] ModelIds { get; set; }
        [JsonProperty("printerIds")]
        public string[] PrinterIds { get; set; }

    }
}
