/*
 * Printer update shapes: the request sends config as an untyped object, so any JSON passes
 * through, while the response reads it back into PrinterConfig along with the printer's name.
 */
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{
    public class UpdatePrinter
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("config")]
        public object PrinterConfig { get; set; }
    }

    public class UpdatedPrinter
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("config")]
        public PrinterConfig PrinterConfig { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

}
