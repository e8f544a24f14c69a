/*
 * Brim request: thickness and margin in millimeters plus an output path. The JSON keys drop the MM
 * suffix, as in "thickness" and "margin".
 */
using Newtonsoft.Json;

namespace TrayData
{
    public class CreateBrimRequest
    {
        public CreateBrimRequest()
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
