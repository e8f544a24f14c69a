/*
 * Carries the settings of an anchor-generation request as a Json.NET object, with each property
 * bound to a camelCase JSON key. Json.NET builds the object through the constructor and then
 * overwrites only the keys present in the input, so the constructor's values stand in for any
 * omitted key. SupportReqData nests a fresh instance as AnchorSettings and copies its CriticalAng
 * of 60 into its own CriticalAng.
 */
using Newtonsoft.Json;

namespace TrayData
{
    public class AnchorReqData
    {
        /// <summary>
        /// Any key the JSON leaves out keeps these values. Islands, SelfSupportingAngle and
        /// AnchorsCenterValleySpacingMM are not set here, so they start at false, null and 0.
        /// </summary>
        public AnchorReqData()
        {
            SpatialSpacing = 5.0f;
            CriticalAng = 60;
            OutputPath = "";
            Spatial = false;
            FilterByIntaglio = false;
            ExcludeDrillHoles = false;
            ExcludeFacingDownConcaves = false;
            MinimumDistToTopEdges = 0.0f;
            // Starts at -1, below any real height. Every other float default here is zero or
            // positive.
            MaxHeightOfAnchor = -1.0f;
            OffsetIn = 0f;
            IntaglioEdge = false;
            IsCustomTray = false;
            MaxCornerAng = 0;
            // Border points start closer together (2) than interior points (3).
            BorderPointsSpacing = 2;
            InteriorProintsSpacing = 3;
            BorderOffset = 0.2f;
            OverhangOffset = 1.0f;
            BridgeOffset = 2.0f;
            SliceBased = false;
            FilterSupportInCavity = false;
            IsValmemex = false;
            IslandExtraSupport = false;
            IslandExtraXYNominalDist = 1.5f;
            IslandExtraXYMaxOverhang = 5.0f;
            IslandStackGlobalNominalDistanceMM = 3.0f;
            IslandStackGlobalNumberOfBands = 0;
            // Like MaxHeightOfAnchor, this height starts at -1 rather than zero.
            IslandStackLocalMaximalHeightMM = -1.0f;
        }
        [JsonProperty("spatialSpacing")]
        public float SpatialSpacing { get; set; }
        [JsonProperty("criticalAng")]
        public float CriticalAng { get; set; }
        [JsonProperty("outputPath")]
        public string OutputPath { get; set; }
        [JsonProperty("islands")]
        public bool Islands { get; set; }
        [JsonProperty("spatial")]
        public bool Spatial { get; set; }
        [JsonProperty("excludeDrillHoles")]
        public bool ExcludeDrillHoles { get; set; }

        [JsonProperty("excludeFacingDownConcaves")]
        public bool ExcludeFacingDownConcaves { get; set; }
        
        [JsonProperty("minimumDistToTopEdges")]
        public float MinimumDistToTopEdges { get; set; }
        [JsonProperty("maxHeightOfAnchor")]
        public float MaxHeightOfAnchor { get; set; }
        [JsonProperty("filterByIntaglio")]
        public bool FilterByIntaglio { get; set; }
        [JsonProperty("offsetIn")]
        public float OffsetIn { get; set; }
        [JsonProperty("maxCornerAng")]
        public float MaxCornerAng { get; set; }
        [JsonProperty("borderPointsSpacing")]
        public float BorderPointsSpacing { get; set; }
        /// <summary>
        /// The JSON key keeps the spelling "interiorProintsSpacing", so input must use exactly that
        /// name to set this value.
        /// </summary>
        [JsonProperty("interiorProintsSpacing")]
        public float InteriorProintsSpacing { get; set; }
        [JsonProperty("borderOffset")]
        public float BorderOffset { get; set; }
        [JsonProperty("overhangOffset")]
        public float OverhangOffset { get; set; }
        [JsonProperty("bridgeOffset")]
        public float BridgeOffset { get; set; }

        [JsonProperty("sliceBased")]
        public bool SliceBased { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, the key is left out of serialized JSON while the angle is
        /// null, which it is unless the input or a caller sets it.
        /// </summary>
        [JsonProperty("selfSupportingAngle", NullValueHandling = NullValueHandling.Ignore)]
        public float? SelfSupportingAngle { get; set; }
        [JsonProperty("filterSupportInCavity")]
        public bool FilterSupportInCavity { get; set; }


        [JsonProperty("intaglioEdge")]
        public bool IntaglioEdge { get; set; }

        /// <summary>
        /// Gets or sets the required anchors spacing between the center of valleys (in millimeter).
        /// </summary>
        [JsonProperty("anchorsCenterValleySpacingMM", DefaultValueHandling = DefaultValueHandling.Populate)]
        public float AnchorsCenterValleySpacingMM { get; set; }

        [JsonProperty("isCustomTray")]
        public bool IsCustomTray { get; set; }
        [JsonProperty("islandExtraSupport")]
        public bool IslandExtraSupport { get; set; }
        [JsonProperty("islandExtraXYMaxOverhang")]
        public float IslandExtraXYMaxOverhang { get; set; }
        [JsonProperty("islandExtraXYNominalDist")]
        public float IslandExtraXYNominalDist { get; set; }
        [JsonProperty("islandStackGlobalNominalDistanceMM")]
        public float IslandStackGlobalNominalDistanceMM { get; set; }
        [JsonProperty("islandStackGlobalNumberOfBands")]
        public int IslandStackGlobalNumberOfBands { get; set; }
        /// <summary>
        /// Default is -1, matching the negative start of MaxHeightOfAnchor.
        /// </summary>
        [JsonProperty("islandStackLocalMaximalHeightMM")]
        public float IslandStackLocalMaximalHeightMM { get; set; }
        [JsonProperty("isValmemex")]
        public bool IsValmemex { get; set; }
    }
}
