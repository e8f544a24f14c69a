/*
 * Request body that names a print setup by its required "name" field.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class DeletePrintSetup
    {
        [Required, JsonProperty("name")]
        public string Name { get; set; }
    }
}
