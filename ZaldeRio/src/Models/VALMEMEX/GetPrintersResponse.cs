/*
 * Wraps a sequence of ValmemexPrinter entries under the JSON key "printers".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintersResponse
    {
        [JsonProperty("printers")]
        public IEnumerable<ValmemexPrinter> Printers { get; set; }
    }
}
