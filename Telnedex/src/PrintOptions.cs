/*
 * Immutable bundle of a job's print settings: slice height, materials, tips, support and interior
 * styles, build modes and a set of optional tuning values. The one constructor fixes every value,
 * and matching properties read them. Nullable fields mean the setting was not given. The text
 * form, written with invariant culture, comes in a short tray-only variant and a full variant.
 */
using System;
using System.Globalization;

namespace Telnedex
{
    public class PrintOptions
    {
        /// <summary>
        /// The backing fields are readonly, so none can be reassigned after construction.
        /// </summary>
        readonly float _sliceHeight;
        readonly PartInteriorStyles _partInterior;
        readonly SupportTypes _supportType;
        readonly string _modelMaterialType;
        readonly string _supportMaterialType;
        readonly PartBuildStyles _partBuildStyle;
        /// <summary>
        /// The full text form prints this through the vector type's own ToString.
        /// </summary>
        readonly Model.Vector _supportGrowthLimit;
        readonly bool _autoMinWall;
        readonly bool _autoMinWallEnabled;
        readonly string _buildMode;
        readonly string _materialTip;
        readonly AdaptiveSliceOptions _adaptiveSliceOption;
        readonly string _supportTip;
        readonly string _firstLayerMaterial;
        readonly bool _zipCmb;
        readonly bool _isDDM;
        readonly GrowSupportsOptions _growSupports;


        /// <summary>
        /// These stay null when not supplied; the constructor passes them through with no default.
        /// </summary>
        readonly bool? _variableWidthRemnantFill;
        readonly bool? _modelMaterialAsSupports;
        readonly bool? _basicSparseFillFlag;
        readonly double? _selfSupportAngle;
        readonly double? _bodyThickness;

        readonly double? _rasterAngle;
        readonly double? _infillDensity;
        /// <summary>
        /// Null is kept here too. In the full text it prints as an empty string, because
        /// String.Format writes a null argument as empty.
        /// </summary>
        readonly SupportBaseModeOptions? _supportBaseMode;

        public bool? VariableWidthRemnantFill => _variableWidthRemnantFill;
        public bool? ModelMaterialAsSupports => _modelMaterialAsSupports;
        public bool? BasicSparseFillFlag => _basicSparseFillFlag;

        public float SliceHeight => _sliceHeight;
        public PartInteriorStyles PartInterior => _partInterior;
        public SupportTypes SupportType => _supportType;
        public string ModelMaterialType => _modelMaterialType;
        public string SupportMaterialType => _supportMaterialType;
        public PartBuildStyles PartBuildStyle => _partBuildStyle;
        public Model.Vector SupportGrowthLimit => _supportGrowthLimit;
        public bool AutoMinWall => _autoMinWall;
        public bool AutoMinWallEnabled => _autoMinWallEnabled;
        public string BuildMode => _buildMode;
        public string MaterialTip => _materialTip;
        public string SupportTip => _supportTip;
        public string FirstLayerMaterial => _firstLayerMaterial;
        public bool ZipCmb => _zipCmb;
        public bool DDM => _isDDM;
        public double? SelfSupportAngle => _selfSupportAngle;
        public double? BodyThickness => _bodyThickness;
        public double? RasterAngle => _rasterAngle;
        public double? InfillDensity => _infillDensity;
        public AdaptiveSliceOptions AdaptiveSliceOption => _adaptiveSliceOption;
        public GrowSupportsOptions GrowSupports => _growSupports;
        public SupportBaseModeOptions? SupportBaseMode => _supportBaseMode;

        /// <summary>
        /// The constructor applies no checks: strings and the growth limit may be null, and numbers
        /// are stored as given. Only growSupports is replaced when null.
        /// </summary>
        public PrintOptions(float sliceHeight, PartInteriorStyles partInterior, SupportTypes supportType,
                string modelMaterialType, string supportMaterialType, PartBuildStyles partBuildStyle,
                Model.Vector supportGrowthLimit, bool autoMinWall, bool autoMinWallEnabled, string buildMode,
                string materialTip, AdaptiveSliceOptions adaptiveSliceOption, string supportTip, string firstLayerMaterial, bool zipCmb, bool isDDM, bool? variableWidthRemnantFill,
                bool? modelMaterialAsSupports, bool? basicSparseFillFlag, double? selfSupportAngle, double? bodyThickness,
                double? rasterAngle, double? infillDensity, GrowSupportsOptions? growSupports, SupportBaseModeOptions? supportBaseMode
            )
        {
            this._sliceHeight = sliceHeight;
            this._partInterior = partInterior;
            this._supportType = supportType;
            this._modelMaterialType = modelMaterialType;
            this._supportMaterialType = supportMaterialType;
            this._partBuildStyle = partBuildStyle;
            this._supportGrowthLimit = supportGrowthLimit;
            this._autoMinWall = autoMinWall;
            this._autoMinWallEnabled = autoMinWallEnabled;
            this._buildMode = buildMode;
            this._materialTip = materialTip;
            this._supportTip = supportTip;
            this._firstLayerMaterial = firstLayerMaterial;
            this._zipCmb = zipCmb;
            this._isDDM = isDDM;
            this._variableWidthRemnantFill = variableWidthRemnantFill;
            this._modelMaterialAsSupports = modelMaterialAsSupports;
            this._basicSparseFillFlag = basicSparseFillFlag;
            this._selfSupportAngle = selfSupportAngle;
            this._bodyThickness = bodyThickness;
            this._rasterAngle = rasterAngle;
            this._infillDensity = infillDensity;
            this._adaptiveSliceOption = adaptiveSliceOption;
            // A null growSupports becomes smallgrow, the same member GROW_SUPPORTS_DEFAULT names.
            // GrowSupports is never null, unlike SupportBaseMode.
            this._growSupports = growSupports ?? GrowSupportsOptions.smallgrow;
            this._supportBaseMode = supportBaseMode;
        }

        /// <summary>
        /// A null value prints as "undefined". Invariant culture keeps the decimal separator a
        /// point, so 45.5 prints as "45.5" on any machine, and a bool prints "True" or "False".
        /// </summary>
        static string OptionalToString(bool? val) => val == null ? "undefined" : val.Value.ToString(CultureInfo.InvariantCulture);
        static string OptionalToString(double? val) => val == null ? "undefined" : val.Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Chooses between the short form with eleven settings and the full form with all
        /// twenty-five.
        /// </summary>
        public string ToString(bool trayOnly)
        {
            if (trayOnly)
            {
                // Placeholder numbers follow the argument order, not the text order.
                // AdaptiveSliceOption is the last argument, {10}, though it prints third.
                return string.Format(CultureInfo.InvariantCulture, "PrintOptions: SliceHeight:{0}, MaterialTip:{1}, AdaptiveSliceOption: {10}, SupportTip:{2}, ModelMaterialType:{3}, SupportMaterialType:{4}, BuildMode:{5}, PartBuildStyle:{6}, VariableWidthRemnantFill:{7}, FirstLayerMaterial:{8}, DDM:{9}",
                    SliceHeight,
                    MaterialTip,
                    SupportTip,
                    ModelMaterialType,
                    SupportMaterialType,
                    BuildMode,
                    PartBuildStyle,
                    OptionalToString(VariableWidthRemnantFill),
                    FirstLayerMaterial,
                    _isDDM,
                    AdaptiveSliceOption
                   );
            }
            // Same scheme as the short form: AdaptiveSliceOption is {22}, after InfillDensity, and
            // GrowSupports and SupportBaseMode close the list at {23} and {24}. Non-nullable enums
            // print their member names, and a null BodyThickness shows as BodyThickness=undefined.
            // Moving an argument requires renumbering its placeholder.
            return String.Format(CultureInfo.InvariantCulture, "PrintOptions: SliceHeight:{0}, MaterialTip:{10}, AdaptiveSliceOption: {22}, SupportTip:{11}, PartInterior:{1}, SupportType:{2}, ModelMaterialType:{3}, SupportMaterialType:{4}, PartBuildStyle:{5}, SupportGrowthLimit:{6}, AutoMinWall:{7}, AutoMinWallEnabled:{8}, BuildMode:{9}, ZipCMB: {12}, VariableWidthRemnantFill:{13}, FirstLayerMaterial:{14}, DDM:{15}, ModelAsSupports: {16}, BasicSparseFillFlag: {17}, SelfSupportAngle: {18}, BodyThickness={19}, RasterAngle={20}, InfillDensity={21}, GrowSupports={23}, SupportBaseMode={24}", 
                SliceHeight,
                PartInterior,
                SupportType,
                ModelMaterialType,
                SupportMaterialType,
                PartBuildStyle,
                SupportGrowthLimit,
                AutoMinWall,
                AutoMinWallEnabled,
                BuildMode,
                MaterialTip,
                SupportTip,
                ZipCmb,
                OptionalToString(VariableWidthRemnantFill),
                FirstLayerMaterial,
                _isDDM,
                OptionalToString(ModelMaterialAsSupports),
                OptionalToString(BasicSparseFillFlag),
                OptionalToString(SelfSupportAngle),
                OptionalToString(BodyThickness),
                OptionalToString(RasterAngle),
                OptionalToString(InfillDensity),
                AdaptiveSliceOption,
                GrowSupports, 
                SupportBaseMode
                );
        }

        /// <summary>
        /// The parameterless override gives the full form.
        /// </summary>
        public override string ToString()
        {
            return ToString(false);
        }
    }
}
