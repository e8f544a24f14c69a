/*
 * Request body whose required "profiles" key holds an array of PrintProfile entries.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class CreatePrintProfile
    {
        [Required, JsonProperty("profiles")]
        public PrintProfile[] Profiles { get; set; }
    }
}
