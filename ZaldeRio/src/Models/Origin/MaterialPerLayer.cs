/*
 * Request bodies for per-layer CSV data. One clears it by id, one uploads a CSV file given an id,
 * an owner id and optional material ids, and one uploads with only a file path.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class ClearMaterialPerLayerCsv
    {
        [Required, JsonProperty("id")]
        public string Id { get; set; }
    }

    public class UploadMaterialPerLayerCsv
    {
        [Required, JsonProperty("id")]
        public string Id { get; set; }

        [Required, JsonProperty("ownerId")]
        public string OwnerId { get; set; }

        [Required, JsonProperty("filePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// The only optional field in this body; it may be absent or null.
        /// </summary>
        [JsonProperty("materialIds")]
        public IEnumerable<string> MaterialIds { get; set; }
    }

    public class UploadPerLayerCsv
    {
        [Required, JsonProperty("filePath")]
        public string FilePath { get; set; }
    }
}
