/*
 * Request body whose required "printSetups" key holds an array of ValmemexPrintSetup entries.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class CreatePrintSetup
    {
        [Required, JsonProperty("printSetups")]
        public ValmemexPrintSetup[] PrintSetups { get; set; }
    }
}
