/*
 * Builds the final string map of variable values: defaults from VariablesDefs first, then per-path
 * overrides, then a fixed set of rules that derive dependent settings from the chosen ones. The
 * static constructor registers one rule per path. ToJsonMap runs each rule against a
 * PropertiesSelection made from the merged map and passes itself, so rules can read
 * override-or-default values through From. The rules derive infill spacing from a named density,
 * fill style and contour counts from a named body thickness, cap layer counts from that thickness
 * and the slice height, and a fixed raster delta for two interior styles.
 */
using Telnedex.Model;
using Peldenor.Types.Parameter;
using System;
using System.Collections.Generic;
using static Peldenor.Types.TypesConversions;
using ParameterCategory = Telnedex.Model.ParameterCategory;

namespace Peldenor.Parameters.Parameters
{
    public class VariableOverrides
    {

        private static readonly MetadataDefinitions Defs;
        /// <summary>
        /// The key is used only to register a rule; ToJsonMap runs every entry whatever its key, in
        /// the dictionary's enumeration order.
        /// </summary>
        private static readonly Dictionary<string, Action<PropertiesSelection, VariableOverrides>> Rules;

        static VariableOverrides()
        {
            Defs = MetadataDefinitions.Instance;
            Rules = new Dictionary<string, Action<PropertiesSelection, VariableOverrides>>();
            Rules[Defs.CurrentInfillDensity.Path] = UpdateInfillDensity;
            Rules[Defs.CurrentBodyThickness.Path] = UpdateBodyThickness;


            Rules[Defs.MainPartSparseRasterDelta.Path] = UpdateSparseRasterDelta;
        }

        /// <summary>
        /// The data-driven fill wins when UsesDataDrivenParams is true and that fill is anything
        /// but "none"; otherwise the plain interior style is used.
        /// </summary>
        private static string PartInteriorStyle(PropertiesSelection values)
        {
            var style = Defs.PartInteriorStyle.From(values);
            var usesDDM = Defs.UsesDataDrivenParams.From(values);
            var ddmFill = Defs.DdmPartInteriorFill.From(values);
            if (usesDDM && ddmFill != "none")
            {
                return ddmFill;
            }
            return style; 
        }

        private static void UpdateSparseRasterDelta(PropertiesSelection values, VariableOverrides vars)
        {
            var style = PartInteriorStyle(values);
            if (style == "hexagram" || style == "permtriangular"){
              Defs.MainPartSparseRasterDelta.To(values, 60.0);
            }
        }

        private static void UpdateInfillDensity(PropertiesSelection values, VariableOverrides vars)
        {
            var densityName = values.Get(ParameterCategory.PartFillDensity);
            // Nothing changes when no density name is selected or when its value looks up as
            // negative.
            if (string.IsNullOrEmpty(densityName))
            {
                return;
            }
            var currentDensity = Defs.CurrentInfillDensity.ValueOf(densityName);
            if (currentDensity < 0)
            {
                return;
            }
            Defs.CurrentInfillDensity.To(values, currentDensity);

            var style = PartInteriorStyle(values);
            if (style == "solid" || style == "semisparse")
            {
               return;
            }

            var density = computePatternDensity(style);
            var width = Defs.MainPartSparseRasterWidth.From(values);
            if (style == "semisparse")
            {
               width = Defs.MainPartSemisparseRasterWidth.From(values);
            }
            // Example: the style sparse gives pattern density 1, so with density 25 and raster
            // width 0.5 the spacing is (1 * 100 / 25 - 1) * 0.5 = 1.5, written as the sparse air
            // gap; hexagram at density 50 gives (300 / 50 - 1) * width = 5 * width, written as the
            // cell size.
            var spacing = ((density * 100.0 / currentDensity) - 1.0) * width;

            if (style == "hexagram")
            {
                Defs.MainPartSparseCellSize.To(values, spacing);
            }
            else if (style == "semisparse")
            {
                Defs.MainPartSemisparseAirGap.To(values, spacing);
            }
            else
            {
                Defs.MainPartSparseAirGap.To(values, spacing);
            }
        }

        /// <summary>
        /// Maps a style name to the multiplier used in the spacing formula: 1, 2 or 3 for the
        /// listed names, with the first matching test winning, and 0 for any other name.
        /// </summary>
        private static int computePatternDensity(string partInteriorStyleName){
                if (partInteriorStyleName == "sparse" || partInteriorStyleName == "semisparse" || partInteriorStyleName == "hexagonal" || partInteriorStyleName == "poroushex" || partInteriorStyleName == "sawtooth")
                {
                    return 1;
                }
                if (partInteriorStyleName == "doublesparse" || partInteriorStyleName == "hexagonal" || partInteriorStyleName == "poroushex" || partInteriorStyleName == "sawtooth")
                {
                    return 2;
                }
                if (partInteriorStyleName == "permtriangular" || partInteriorStyleName == "hexagram")
                {
                    return 3;
                }
                return 0;
        }

        /// <summary>
        /// Derives fill style, contour depth and interior depth from the named body thickness
        /// compared with the preferred contour width, then sets the cap layers.
        /// </summary>
        private static void UpdateBodyThickness(PropertiesSelection values, VariableOverrides vars)
        {
            var thicknessName = values.Get(ParameterCategory.PartOutlineSequenceId);
            if (string.IsNullOrEmpty(thicknessName))
            {
                return;
            }
            var currentThickness = Defs.CurrentBodyThickness.ValueOf(thicknessName);
            if (currentThickness < 0)
            {
                return;
            }

            var partName = values.Get(ParameterCategory.PhysicalPartId);
            var interiorStyle = PartInteriorStyle(values);

            // When the selected physical part's fill style is not rasters, only the cap layers are
            // set, from PartFillLayers, and the thickness itself is not written.
            if (Defs.PartFillStyle.ValueOf(partName) != "rasters")
            {
                UpdateBodyCapLayers(currentThickness, values, vars, true);
                return;
            }

            Defs.CurrentBodyThickness.To(values, currentThickness);

            var contourWidth = Defs.MainPartPrefContourWidth.From(values);
            double epsilon = 0.001;

            bool currentThicknessTooSmall = false;

            // The flag is set when the thickness-to-width ratio exceeds 1 for solid, 2 for
            // semisparse and 3 for any other style, and it forces the fill style to contours; for
            // example, thickness 1.0 over width 0.5 gives ratio 2, which sets the flag only for
            // solid.
            if (interiorStyle == "solid")
            {
                if (currentThickness / contourWidth > (1 + epsilon))
                {
                  currentThicknessTooSmall = true;
                }
            }  else if (interiorStyle == "semisparse") {
               if (currentThickness / contourWidth > (2 + epsilon))
               {
                 currentThicknessTooSmall = true;
               }
            }else if(currentThickness / contourWidth > (3 + epsilon)) {
                currentThicknessTooSmall = true;
            }

            if (currentThicknessTooSmall)
            {
              Defs.PartFillStyle.To(values, "contours");
            }
            // A thickness equal to the contour width within epsilon sets rasters with one contour,
            // replacing the contours value the flag may have just written.
            if (Math.Abs(currentThickness - contourWidth) < epsilon)
            {
                Defs.PartFillStyle.To(values, "rasters");
                Defs.MainPartContourDepthCount.To(values, 1);
            }
            else if (currentThickness > contourWidth)
            {
                int baseValue;
                if (interiorStyle == "solid")
                {
                    baseValue = 0;
                }
                else
                {
                    baseValue = 1;
                }

                Defs.PartInteriorDepthCount.To(values, baseValue);

                // The fill style is read after the flag may have changed it, so the flag decides
                // between the fixed depth of 1 and the computed one.
                if (Defs.PartFillStyle.From(values) == "rasters")
                {
                    Defs.MainPartContourDepthCount.To(values, 1);
                }
                else
                {
                    // The ratio is rounded half up and the base is subtracted: thickness 1.6 with
                    // width 0.5 in solid style gives floor(3.2 + 0.5) - 0 = 3 contours.
                    var depthCount = Math.Floor((currentThickness / contourWidth) + 0.5) - baseValue;
                    Defs.MainPartContourDepthCount.To(values, Convert.ToInt32(depthCount));
                }
            }
            else
            {
                Defs.PartFillStyle.To(values, "contours");
                Defs.MainPartContourDepthCount.To(values, 0);
            }

            UpdateBodyCapLayers(currentThickness, values, vars, false);
        }

        /// <summary>
        /// Sets the solid layer count and the cap count, with the cap always three less than the
        /// layer count.
        /// </summary>
        private static void UpdateBodyCapLayers(double newThickness, PropertiesSelection values, VariableOverrides vars, bool multipleContours)
        {
            var sliceHeight = Defs.SliceHeight.From(values);
            // The upper bound comes from the variable's max, taken from the override if one exists
            // and otherwise from the defaults.
            var solidLayersVar = vars.From(Defs.PartSparseSolidLayers);
            var maxAlignmentLayers = Defs.PartSparseSolidLayers.ValueOf(solidLayersVar.max);
            var minAlignmentLayers = 4;

            if (multipleContours) {
                // Convert.ToInt32 turns a null string into 0 and throws on non-numeric text.
                var partFillLayers = Convert.ToInt32(values.Get(ParameterCategory.PartFillLayers));
                Defs.PartSparseSolidLayers.To(values, partFillLayers);
                Defs.MainMaterialNPartXCap.To(values, partFillLayers - 3);
                return;
            }

            // The layers needed to cover the thickness are clamped to [4, max], with the minimum
            // applied last so that a max below 4 still yields 4; for example, thickness 2.0 over
            // slice 0.254 is 7.87, rounded up to 8, which gives a cap of 5.
            int alignmentLayersNeeded = Convert.ToInt32(Math.Ceiling(newThickness / sliceHeight));

            if (alignmentLayersNeeded >= maxAlignmentLayers)
            {
                alignmentLayersNeeded = maxAlignmentLayers;
            }

            if (alignmentLayersNeeded <= minAlignmentLayers)
            {
                alignmentLayersNeeded = minAlignmentLayers;
            }

            Defs.PartSparseSolidLayers.To(values, alignmentLayersNeeded);

            Defs.MainMaterialNPartXCap.To(values, alignmentLayersNeeded - 3);
        }

        private readonly Dictionary<string, Telnedex.Model.VarValue> _overrides;
        private readonly VariablesDefs _variables;

        public VariableOverrides(Dictionary<string, Telnedex.Model.VarValue> overrides, VariablesDefs variables)
        {
            _overrides = overrides;
            _variables = variables;
        }

        /// <summary>
        /// Returns the override for the path if one exists, and otherwise the default whose
        /// variable id equals the path.
        /// </summary>
        internal Telnedex.Model.VarValue From(IParameterDef def)
        {
            if (_overrides.TryGetValue(def.Path, out var v))
            {
                return v;
            }
            return _variables.valueForId(def.Path);
        }

        /// <summary>
        /// Starts from a copy of init so the caller's dictionary stays untouched, writes every
        /// variable's default with array types serialized to one string, then writes every override
        /// on top.
        /// </summary>
        internal Dictionary<string, string> ToJsonMap(Dictionary<string, string> init)
        {
            Dictionary<string, string> target = new Dictionary<string, string>(init);
            foreach (var key in _variables.VarKeys)
            {
                var def = _variables.DefinitionForId(key);
                var val = _variables.ValueOf(def);
                if (def.type != InsightVariable.Array) {
                    target[key] = val.value;
                } else {
                    // Conform "ARRAY3 points type" with "points[i][:]" type
                    target[key] = ArrayValuesConverter.Serialize(val.values);
                }
            }

            // The selection handed to the rules is constructed from target here, before the
            // override loop below writes into target.
            var values = new PropertiesSelection(target, null);
            foreach (var entry in _overrides)
            {
                target[entry.Key] = entry.Value.value;
            }

            foreach (var name in Rules.Keys)
            {
                Rules[name](values, this);
            }

            return target;
        }
    }
}
