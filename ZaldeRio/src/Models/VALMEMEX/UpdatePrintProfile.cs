/*
 * Request body whose required "profile" key holds one PrintProfile.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class UpdatePrintProfile
    {
        [Required, JsonProperty("profile")]
        public PrintProfile Profile { get; set; }
    }
}
