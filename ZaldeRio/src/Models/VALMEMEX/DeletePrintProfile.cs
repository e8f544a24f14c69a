/*
 * Request body that names a print profile by its required "name" field.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class DeletePrintProfile
    {
        [Required, JsonProperty("name")]
        public string Name { get; set; }
    }
}
