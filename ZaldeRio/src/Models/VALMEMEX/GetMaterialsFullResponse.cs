/*
 * Wraps a sequence of MaterialFull entries under the JSON key "materials".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetMaterialsFullResponse
    {
        [JsonProperty("materials")]
        public IEnumerable<MaterialFull> Materials { get; set; }
    }
}
