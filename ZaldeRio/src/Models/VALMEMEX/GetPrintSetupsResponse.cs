/*
 * Wraps a sequence of ValmemexPrintSetup entries under the JSON key "printSetups".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintSetupsResponse
    {
        [JsonProperty("printSetups")]
        public IEnumerable<ValmemexPrintSetup> PrintSetups { get; set; }
    }
}
