/*
 * Describes an automatic-rotation request: which criterion to rotate by, how concavities and
 * elevation should face, and angle and layer limits. Json.NET writes these enums as their integer
 * values unless a converter says otherwise, so the explicit numbers are what travels in the JSON.
 */
using Newtonsoft.Json;

namespace TrayData
{
    /// <summary>
    /// Criteria to use when performing automatic rotation.
    /// </summary>
    public enum RotationCriteria
    {
        /// <summary>
        /// The values are pinned explicitly, so reordering or inserting members does not change the
        /// integers already used in stored or sent JSON.
        /// </summary>
        MinZ = 0,
        MaxThrougput = 1,
        MinSupport = 2,
        AlignTo_XYZ = 3,
        Flat = 4,

        GingivaMaskPose = 5,
        CustomTray = 6,
        SplintMinimumIslands = 7,
        MaxReliability = 8
    };

    // Three states
    public enum ConcaveDef
    {
        NO_SET = 0, /* Dont fill in or set */
        UP = 1, /* Concavities facing up */
        DOWN = 2, /* Concavities facing down */
    };

    public enum ElevationDef
    {
        ANY = 0,
        U_UP = 1,
        U_DOWN = 2
    };

    public class AutoRotationData
    {
        /// <summary>
        /// MaxThrougput is the default criterion. MinZ is not set here and starts at 0 like the
        /// other numeric fields.
        /// </summary>
        public AutoRotationData()
        {
            RotCriteria = RotationCriteria.MaxThrougput;
            ConcaveOpt = ConcaveDef.NO_SET;
            ElevationOpt = ElevationDef.ANY;
            ElevationAng = 0;
            CriticalAng = 0;
            MergedBaseLayers = 0;
            FitToTray = false;
        }

        [JsonProperty("rotCriteria")]
        public RotationCriteria RotCriteria { get; set; }
        [JsonProperty("concaveOpt")]
        public ConcaveDef ConcaveOpt { get; set; }
        [JsonProperty("elevationOpt")]
        public ElevationDef ElevationOpt { get; set; }
        [JsonProperty("minZ")]
        public double MinZ { get; set; }
        [JsonProperty("elevationAng")]
        public double ElevationAng { get; set; }
        [JsonProperty("criticalAng")]
        public double CriticalAng { get; set; }
        [JsonProperty("mergedBaseLayers")]
        public double MergedBaseLayers { get; set; }
        [JsonProperty("fitToTray")]
        public bool FitToTray { get; set; }
    };
}
