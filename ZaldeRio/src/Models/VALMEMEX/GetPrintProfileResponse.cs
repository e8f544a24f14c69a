/*
 * Wraps one PrintProfile under the JSON key "profile".
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintProfileResponse
    {
        [JsonProperty("profile")]
        public PrintProfile Profile { get; set; }
    }
}
