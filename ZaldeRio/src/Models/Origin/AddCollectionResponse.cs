/*
 * Response body that reads a Collection from the "addCollection" JSON key.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class AddCollectionResponse
    {
        [JsonProperty("addCollection")]
        public Collection Collection { get; set; }
    }
}
