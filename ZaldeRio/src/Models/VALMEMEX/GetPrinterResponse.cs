/*
 * Wraps one ValmemexPrinter under the JSON key "printer".
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrinterResponse
    {
        [JsonProperty("printer")]
        public ValmemexPrinter Printer { get; set; }
    }
}
