/*
 * Request body whose required "printSetup" key holds one ValmemexPrintSetup.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class UpdatePrintSetup
    {
        [Required, JsonProperty("printSetup")]
        public ValmemexPrintSetup PrintSetup { get; set; }
    }
}
