/*
 * Declares the JSON for adding a model. The "addModel" object in the response carries the model id
 * and the collection id, plus separate upload URLs for mesh data and for slice data.
 * AddModelOnPremise is a body that names a file, its content type and the model id, and flags
 * whether the file is a raw mesh.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class AddModelResponse
    {
        [JsonProperty("addModel")]
        public AddModelModel AddModelData { get; set; }
    }

    public class AddModelModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("collectionId")]
        public string CollectionId { get; set; }

        [JsonProperty("meshUploadUrl")]
        public string MeshUploadUrl { get; set; }

        [JsonProperty("sliceUploadUrl")]
        public string SliceUploadUrl { get; set; }
    }

    public class AddModelOnPremise
    {
        [JsonProperty("file")]
        public string File { get; set; }

        [JsonProperty("isRawMesh")]
        public bool IsRawMesh { get; set; }

        [JsonProperty("modelId")]
        public string ModelId { get; set; }

        [JsonProperty("contentType")]
        public string ContentType { get; set; }
    }

}
