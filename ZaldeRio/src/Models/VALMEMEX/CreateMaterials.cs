/*
 * Request body whose required "materials" key holds an array of ValmemexMaterial entries.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class CreateMaterials
    {
        [Required, JsonProperty("materials")]
        public ValmemexMaterial[] Materials { get; set; }
    }
}
