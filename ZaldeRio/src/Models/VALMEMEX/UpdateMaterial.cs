/*
 * Request body whose required "material" key holds one ValmemexMaterial.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class UpdateMaterial
    {
        [Required, JsonProperty("material")]
        public ValmemexMaterial Material { get; set; }
    }
}
