/*
 * Response and request wrappers for the material list: collections, material shares, material
 * deletion and lookup of materials by id. Each response class maps one top-level JSON key to a
 * typed payload. ShareMaterial carries a material id with plain user ids, whereas
 * OriginMateralShares returns full UserProfile entries for the users a material is shared with.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class GetCollectionsResponse
    {
        /// <summary>
        /// Ignore also applies when reading: a null "collections" value is skipped and the property
        /// stays null, so callers get null rather than an empty list.
        /// </summary>
        [JsonProperty("collections", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<Collection> Collections { get; set; }
    }

    public class AddCollectionsResponse
    {
        [JsonProperty("addCollection")]
        public Collection Collection { get; set; }
    }

    public class DeleteCollectionsResponse
    {
        [JsonProperty("deleteCollection")]
        public Collection Collection { get; set; }
    }

    public class ShareMaterial
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Plain id strings only; the full user profiles come through OriginMateralShares.
        /// </summary>
        [JsonProperty("userIds")]
        public IEnumerable<string> UserIds { get; set; }
    }

    public class GetMaterialSharesResponse
    {
        [JsonProperty("material")]
        public OriginMateralShares MaterialShare { get; set; }
    }

    public class OriginMateralShares
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("users")]
        public IEnumerable<UserProfile> Users { get; set; }
    }


    public class ShareMaterialResponse
    {
        [JsonProperty("shareMaterial")]
        public ShareMaterial MaterialShare { get; set; }
    }

    public class DeleteMaterialResponse
    {
        [JsonProperty("deleteMaterial")]
        public DeleteMaterial DeleteMaterial { get; set; }
    }

    public class DeleteMaterial
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class GetMaterialsResponse
    {
        [JsonProperty("materials")]
        public IEnumerable<Material> Materials { get; set; }
    }

    public class GetMaterialsRequest
    {
        /// <summary>
        /// Sent as a JSON array under "materialIds"; a null list is written as null.
        /// </summary>
        [JsonProperty("materialIds")]
        public IEnumerable<string> MaterialIds { get; set; }
    }
}
