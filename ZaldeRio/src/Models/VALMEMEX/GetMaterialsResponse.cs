/*
 * Wraps a sequence of ValmemexMaterial entries under the JSON key "materials".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetMaterialsResponse
    {
        [JsonProperty("materials")]
        public IEnumerable<ValmemexMaterial> Materials { get; set; }
    }
}
