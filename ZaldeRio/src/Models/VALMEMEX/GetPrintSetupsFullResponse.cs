/*
 * Wraps a sequence of ValmemexPrintSetupFull entries under the JSON key "printSetups".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintSetupsFullResponse
    {
        [JsonProperty("printSetups")]
        public IEnumerable<ValmemexPrintSetupFull> PrintSetups { get; set; }
    }
}
