/*
 * Wraps one ValmemexPrintSetup under the JSON key "printSetup".
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintSetupResponse
    {
        [JsonProperty("printSetup")]
        public ValmemexPrintSetup PrintSetup { get; set; }
    }
}
