/*
 * Describes a tray by name with an optional width and length; each dimension is left out of the
 * JSON when null.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class OriginTray
    {
        [JsonProperty("name")] 
        public string Name { get; set; }

        [JsonProperty("width", NullValueHandling = NullValueHandling.Ignore)]
        public int? Width { get; set; }

        [JsonProperty("length", NullValueHandling = NullValueHandling.Ignore)]
        public int? Length { get; set; }
    }
}
