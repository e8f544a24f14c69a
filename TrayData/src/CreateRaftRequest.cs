/*
 * Raft request: thickness, margin, angle in degrees and an output path. These map to the JSON keys
 * "thickness", "margin", "angle" and "outputPath". Every number starts at zero.
 */
using Newtonsoft.Json;

namespace TrayData
{
    public class CreateRaftRequest
    {
        public CreateRaftRequest()
        {
            ThicknessMM = 0;
            MarginMM = 0;
            AngDeg = 0.0;
            OutputPath = string.Empty;
        }
        [JsonProperty("thickness")]
        public double ThicknessMM { get; set; }
        [JsonProperty("margin")]
        public double MarginMM { get; set; }
        [JsonProperty("angle")]
        public double AngDeg { get; set; }
        [JsonProperty("outputPath")]
        public string OutputPath { get; set; }
    }
}
