/*
 * Point-to-point support settings as a Json.NET object. The constructor supplies defaults for any
 * key the JSON omits, with support off by default.
 */
using Newtonsoft.Json;

namespace TrayData
{
    public class P2PReqData
    {
        public P2PReqData()
        {
            EnableP2PSupport = false;
            // The tip radius on the upper end (0.2) starts smaller than the lower one (0.3), and
            // both are below the body radius (0.5).
            TipRadUp = 0.2;
            TipRadDown = 0.3;
            BodyRad = 0.5;
            TipAng = 38;
            // Bar lengths start at 10 and are capped by MaxBarLen at 50. The bar factor of 1.4 and
            // minimum angle of 45 complete the bar defaults.
            BasicBarLen = 10;
            MaxBarLen = 50;
            BarFactor = 1.4;
            MinBarAngle = 45;
        }
        [JsonProperty("enableP2PSupport")]
        public bool EnableP2PSupport { get; set; }
        [JsonProperty("tipRadUp")]
        public double TipRadUp { get; set; }
        [JsonProperty("tipRadDown")]
        public double TipRadDown { get; set; }
        [JsonProperty("bodyRad")]
        public double BodyRad { get; set; }
        [JsonProperty("tipAng")]
        public double TipAng { get; set; }
        [JsonProperty("basicBarLen")]
        public double BasicBarLen { get; set; }
        [JsonProperty("maxBarLen")]
        public double MaxBarLen { get; set; }
        [JsonProperty("barFactor")]
        public double BarFactor { get; set; }
        [JsonProperty("minBarAngle")]
        public double MinBarAngle { get; set; }
    }
}
