/*
 * Abstract JSON shape for foundation results: a status code and an item-to-geometry-path map,
 * inherited by CreateBrimResult and CreateRaftResult without added members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ZaldeRio.Messages
{
    public abstract class CreateFoundationResult 
    {
        [JsonProperty("status")]
        public CreateFoundationStatusCode Status { get; set; }

        [JsonProperty("geometryPathPerItem")]
        public Dictionary<string, string> GeometryPathPerItem { get; set; }


        public enum CreateFoundationStatusCode
        {
            Success,
            Failure,
            InternalError
        }
    }
}
