/*
 * Wraps a sequence of PrintProfile entries under the JSON key "profiles".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class GetPrintProfilesResponse
    {
        [JsonProperty("profiles")]
        public IEnumerable<PrintProfile> Profiles { get; set; }
    }
}
