/*
 * Skirt request with the same shape as the brim request: thickness and margin in millimeters plus
 * an output path, all starting at zero or empty.
 */
using Newtonsoft.Json;

namespace TrayData
{
    public class CreateSkirtRequest
    {
        public CreateSkirtRequest()
        {
            ThicknessMM = 0;
            MarginMM = 0;
            OutputPath = string.Empty;
        }
        [JsonProperty("thickness")]
        public double ThicknessMM { get; set; }
        [JsonProperty("margin")]
        public double MarginMM { get; set; }
        [JsonProperty("outputPath")]
        public string OutputPath { get; set; }
    }
}
