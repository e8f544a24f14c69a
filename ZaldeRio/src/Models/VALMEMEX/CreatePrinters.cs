/*
 * Request body whose required "printers" key holds an array of ValmemexPrinter entries.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ZaldeRio.Models.VALMEMEX
{
    public class CreatePrinters
    {
        [Required, JsonProperty("printers")]
        public ValmemexPrinter[] Printers { get; set; }
    }
}
