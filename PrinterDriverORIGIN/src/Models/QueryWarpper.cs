/*
 * Generic envelope for a GraphQL response: data payload typed as T, errors left untyped.
 */
using Newtonsoft.Json;

namespace PrinterDriverORIGIN.Models
{
    public class QueryWarpper<T>
    {
        [JsonProperty("data")]
        public T Data { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object errors { get; set; }
    }
}
