/*
 * Describes a model file by path, name and volume, marked [Required] for DataAnnotations
 * validation; only the collection ids carry an explicit JSON name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZaldeRio.Models
{
  public class ModelData
  {
    [Required]
    public string FilePath { get; set; }
    [Required]
    public string FileName { get; set; }
    [Required]
    public float Volume { get; set; }
    [JsonProperty("modelCollectionIds")]
    public IEnumerable<string> ModelCollectionIds { get; set; }
  }
}
