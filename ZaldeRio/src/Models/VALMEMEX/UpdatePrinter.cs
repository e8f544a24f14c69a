/*
 * Request body whose required "printer" key holds one ValmemexPrinter.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class UpdatePrinter
    {
        [Required, JsonProperty("printer")]
        public ValmemexPrinter Printer { get; set; }
    }
}
