/*
 * Describes a printer by id, name, short name and model, with a flag for custom entries; it
 * inherits from ValmemexUserOwnedModel.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class ValmemexPrinter : ValmemexUserOwnedModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
                
        [JsonProperty("shortName")]
        public string ShortName { get; set; }                  

        [JsonProperty("isCustom")]
        public bool IsCustom { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }
    }
}
