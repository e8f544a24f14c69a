/*
 * Wraps the sequence of OriginTray entries under the JSON key "trays".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class GetOriginTrays
    {
        [JsonProperty("trays")]
        public IEnumerable<OriginTray> Trays { get; set; }
    }
}
