/*
 * Wraps a sequence of PrintProfileFull entries under the JSON key "profiles".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintProfilesFullResponse
    {
        [JsonProperty("profiles")]
        public IEnumerable<PrintProfileFull> Profiles { get; set; }
    }
}
