/*
 * Wrappers for material-editor results, each mapping one top-level JSON key such as "addMaterial"
 * or "updateMaterial" to the typed object returned for that operation. Callers deserialize into
 * the wrapper and then read its single property.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class CreateMaterialResponse
    {
        [JsonProperty("addMaterial")]
        public CreatedMaterial CreatedMaterial { get; set; }
    }

    public class UpdateMaterialResponse
    {
        [JsonProperty("updateMaterial")]
        public UpdatedMaterial UpdatedMaterial { get; set; }
    }

    public class CopyMaterialResponse
    {
        [JsonProperty("copyMaterial")]
        public CopiedMaterial CopiedMaterial { get; set; }
    }

    public class UpdateLayerOverridesResponse
    {
        [JsonProperty("updateMaterialLayerOverrides")]
        public UpdatedMaterialOverrides UpdatedMaterialLayerOverrides { get; set; }
    }

    public class ClearMaterialOverridesResponse
    {
        [JsonProperty("deleteMaterialLayerOverrides")]
        public ClearedMaterialOverrides ClearedMaterialOverrides { get; set; }
    }

    public class GetUserLayerOverridesAsJsonResponse
    { 
        /// <summary>
        /// Declared dynamic, so Newtonsoft fills it with JObject or JArray for objects and arrays,
        /// or with a plain value otherwise. Members are therefore resolved only at runtime, where a
        /// wrong name fails.
        /// </summary>
        [JsonProperty("getUserLayerOverridesJSON")]
        public dynamic GetUserLayerOverridesJson { get;set; }
    }

    public class UpdatePrinterResponse
    {
        [JsonProperty("updatePrinterConfig")]
        public UpdatedPrinter UpdatedPrinter { get; set; }
    }
}
