/*
 * Wraps one ValmemexMaterial under the JSON key "material".
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetMaterialResponse
    {
        [JsonProperty("material")]
        public ValmemexMaterial Material { get; set; }
    }
}
