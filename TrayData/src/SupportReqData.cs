using Newtonsoft.Json;
using System.Collections.Generic;

namespace TrayData
{
    /// <summary>
    /// Holds JSON settings for support generation; the nested anchor and P2P settings are built in
    /// the constructor, so they are never null unless the JSON sets them to null.
    /// </summary>
    public class SupportReqData
    {
        public SupportReqData()
        {
            OutputPath = "";
            // The dictionary is keyed by a string, with one list of support points per key.
            PointsPerItem = new Dictionary<string, List<Point>>();
            AnchorSettings = new AnchorReqData();
            P2PSettings = new P2PReqData();
            Strategy = 2;
            TipRad = 0.25;
            NeckRad = 0.2;
            BodyRad = 0.45;
            FootRad = 0.75;

            TipAng = 20;
            TrussElementsRad = 0.45;
            TrussDiagonalsAng = 45.0;
            TrussDiagonalsRad = 0.3;
            TrussBoxSize = 8;
            TrussOrigamiDimension1 = 0.3;
            TrussOrigamiDimension2 = 0.3;
            TrussOrigamiSwivelAng = 0;
            SupportMaxSelfHeightMM = 80.0;
            MaxStrutLength = 99;
            TreeLinearThickness = false;
            TreeTrunkRad = 0.75;
            TreeSplitRoots = false;
            TreeRootRad = 0.4;
            PedestalHeight = 0;
            ApproachNormal = false;
            ApproachLength = 1.0;
            Penetration = 0.0;
            MinAbovePlate = 0.05;
            // This copies the anchor default of 60 once at construction; it is not linked
            // afterwards, so changing AnchorSettings.CriticalAng later does not update it.
            CriticalAng = AnchorSettings.CriticalAng;
            StrengtheningType = 1;
            LimitSupportArmMM = 20.0;
            SemiNormalApproach = true;
            SupportMaterialReduction = false;
        }
        [JsonProperty("outputPath")]
        public string OutputPath { get; set; }
        [JsonProperty("minAbovePlate")]
        public double MinAbovePlate { get; set; }
        [JsonProperty("strategy")]
        public int Strategy { get; set; }
        [JsonProperty("tipRad")]
        public double TipRad { get; set; }
        [JsonProperty("neckRad")]
        public double NeckRad { get; set; }
        [JsonProperty("bodyRad")]
        public double BodyRad { get; set; }
        [JsonProperty("footRad")]
        public double FootRad { get; set; }

        /// In degrees

        [JsonProperty("tipAng")]
        public double TipAng { get; set; }

        /// <summary>
        /// Gets or sets the TrussElementsRad - radius/size of a single symmetry element.
        /// </summary>
        [JsonProperty("trussElementsRad")]
        public double TrussElementsRad { get; set; }
        /// <summary>
        /// Gets or sets the TrussDiagonalsAng - angle of truss diagonals from the normal in degrees (60-80 is usually fine).
        /// </summary>
        [JsonProperty("trussDiagonalsAng")]
        public double TrussDiagonalsAng { get; set; }

        [JsonProperty("supportMaxSelfHeightMM")]
        public double SupportMaxSelfHeightMM { get; set; }

        [JsonProperty("trussDiagonalsRad")]
        public double TrussDiagonalsRad { get; set; }

        [JsonProperty("trussBoxSize")]
        public double TrussBoxSize { get; set; }

        [JsonProperty("trussOrigamiDimension1")]
        public double TrussOrigamiDimension1 { get; set; }

        [JsonProperty("trussOrigamiDimension2")]
        public double TrussOrigamiDimension2 { get; set; }

        [JsonProperty("trussOrigamiSwivelAng")]
        public double TrussOrigamiSwivelAng { get; set; }

        /// Trees and truss parameters.
        // The maximum length of any support structure.
        [JsonProperty("maxStrutLength")]
        public double MaxStrutLength { get; set; }
        // true: linear interpolate the trunc diameter with max-length to be equal to the trunc diameter at height zero.
        [JsonProperty("treeLinearThickness")]
        public bool TreeLinearThickness { get; set; }

        // The desired radius of the trunk of the tree.
        [JsonProperty("treeTrunkRad")]
        public double TreeTrunkRad { get; set; }

        // true = each branch gets to the base on its own. false: merge branches connecting to the same root.
        [JsonProperty("treeSplitRoots")]
        public bool TreeSplitRoots { get; set; }

        // The thickness of the brickness of the trunc near the plate. In mm/1000, same units as tip-radius.
        [JsonProperty("treeRootRad")]
        public double TreeRootRad { get; set; }

        /// Common parameters.
        /// The height of pedestals to improve output resolution.
        [JsonProperty("pedestalHeight")]
        public double PedestalHeight { get; set; }

        /// <summary>
        /// Whether to approach the anchor along target-normal or along a bar.
        /// </summary>
        [JsonProperty("approachNormal")]
        public bool ApproachNormal { get; set; }

        /// <summary>
        /// Used in combination with approachNormal. The approach bar length.
        /// </summary>
        [JsonProperty("approachLength")]
        public double ApproachLength { get; set; }

        // How much the anchor need to penetrate into the 3D printed product.
        [JsonProperty("penetration")]
        public double Penetration { get; set; }

        // The critical angle for support structures. SupportLabelLimit.
        [JsonProperty("criticalAng")]
        public double CriticalAng { get; set; }

        // Global support strengthening method. 0: No strengthening at all. 1: H-structures, 2: star-template.
        [JsonProperty("strengtheningType")]
        public int StrengtheningType { get; set; }

        // In millimeters. Maximal distance from support structure high point with really small cross section to the tray (in the printing plane or below it, assuming plane minimal Z is zero). Valid for zero strengthening type (basic support structure).
        [JsonProperty("limitSupportArmMM")]
        public double LimitSupportArmMM { get; set; }

        /// <summary>
        /// Each of the nullable settings below is left out of the JSON when null, so the service
        /// falls back to its own defaults.
        /// </summary>
        [JsonProperty("tipLength", NullValueHandling = NullValueHandling.Ignore)]
        public double? TipLength { get; set; }
        [JsonProperty("tipWidth", NullValueHandling = NullValueHandling.Ignore)]
        public double? TipWidth { get; set; }
        [JsonProperty("neckWidth", NullValueHandling = NullValueHandling.Ignore)]
        public double? NeckWidth { get; set; }
        [JsonProperty("bodyWidth", NullValueHandling = NullValueHandling.Ignore)]
        public double? BodyWidth { get; set; }
        [JsonProperty("gridAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? GridAngle { get; set; }

        [JsonProperty("origamiVerticalWidth", NullValueHandling = NullValueHandling.Ignore)]
        public double? OrigamiVerticalWidth { get; set; }
        [JsonProperty("origamiHorizontalWidth", NullValueHandling = NullValueHandling.Ignore)]
        public double? OrigamiHorizontalWidth { get; set; }

        /// <summary>
        /// Replacing this dictionary drops the instance the constructor created.
        /// </summary>
        [JsonProperty("pointsPerItem")]
        public Dictionary<string, List<Point>> PointsPerItem { get; set; }
        [JsonProperty("anchorSettings")]
        public AnchorReqData AnchorSettings { get; set; }
        [JsonProperty("p2pSettings")]
        public P2PReqData P2PSettings { get; set; }
        [JsonProperty("semiNormalApproach")]
        public bool SemiNormalApproach { get; set; }
        [JsonProperty("supportMaterialReduction")]
        public bool SupportMaterialReduction { get; set; }
    }
}
