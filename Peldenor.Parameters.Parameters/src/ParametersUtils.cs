/*
 * Translates between setting paths and ParameterCategory values, tells which categories hold
 * numbers, and turns setting values into strings that do not depend on culture. All state is
 * static and read-only. Static field initializers run in the order they are written, so the
 * name-to-category dictionary is filled before the reverse dictionary is built from it; moving the
 * reverse field above it would make ToDictionary run on a null field. Path-to-category lookups go
 * through GetCategory, and category-to-path lookups go through GetMappedParameter, whose
 * printer-type overload builds on the plain one. NumericParameterCategories feeds IsNumericType,
 * and IsNumeric widens that answer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Peldenor.Shared.Mapping;
using Telnedex.Model;

namespace Peldenor.Parameters.Parameters
{
    /// <summary>
    /// Every member is static and the class keeps no instance state, so members are reached through
    /// the type name. The static initializers read MetadataDefinitions.Instance, so the first use
    /// of any member also touches that instance. A failure during initialization, including a
    /// repeated key or category, makes that first use throw TypeInitializationException, and every
    /// later use throws it again.
    /// </summary>
    public class ParametersUtils
    {
        /// <summary>
        /// Maps setting paths to categories. Some keys are literal strings, not metadata paths.
        /// Every key must be unique, and because the reverse map is built from this one, every
        /// category must be too.
        /// </summary>
        private static readonly Dictionary<string, ParameterCategory>
            ParameterNameToCategoryMapping = new Dictionary<string, ParameterCategory>
            {
                { MetadataDefinitions.Instance.ModelMaterial.Path, ParameterCategory.MODEL_MATERIAL },
                { MetadataDefinitions.Instance.SupportMaterial.Path, ParameterCategory.SUPPORT_MATERIAL },
                { MetadataDefinitions.Instance.SliceHeight.Path, ParameterCategory.SLICE_HEIGHT },
                { MetadataDefinitions.Instance.ModelTip.Path, ParameterCategory.MODEL_TIP },
                { MetadataDefinitions.Instance.SupportTip.Path, ParameterCategory.SUPPORT_TIP },
                { MetadataDefinitions.Instance.SupportTypePrint.Path, ParameterCategory.SUPPORT_TYPE },
                { MetadataDefinitions.Instance.PartInteriorStyle.Path, ParameterCategory.INTERIOR_STYLE },
                { MetadataDefinitions.Instance.DraftModeGui.Path, ParameterCategory.BUILD_STYLE },
                { MetadataDefinitions.Instance.AutoMinWall.Path, ParameterCategory.THIN_WALL_THICKNESS },
                { "purgePartHeight", ParameterCategory.PURGE_PART_HEIGHT },
                { MetadataDefinitions.Instance.BuildMode.Path, ParameterCategory.BUILD_MODE },
                { "firstLayerMaterial", ParameterCategory.FIRST_LAYER_MATERIAL },
                { MetadataDefinitions.Instance.VariableWidthRemnantFill.Path, ParameterCategory.VARIABLE_WIDTH },
                { MetadataDefinitions.Instance.ModelSupportFlag.Path, ParameterCategory.MODEL_AS_SUPPORTS },
                { MetadataDefinitions.Instance.SupportBaseModePrint.Path, ParameterCategory.SUPPORT_BASE_MODE },
                { MetadataDefinitions.Instance.BasicSparseFillFlag.Path, ParameterCategory.BASIC_SPARSE_FILL_FLAG },
                { MetadataDefinitions.Instance.MainSupportSelfSupport.Path, ParameterCategory.SELF_SUPPORT_ANGLE },
                { MetadataDefinitions.Instance.CurrentBodyThickness.Path, ParameterCategory.BODY_THICKNESS },
                { MetadataDefinitions.Instance.MainPartRasterAngle.Path, ParameterCategory.RASTER_ANGLE },
                { MetadataDefinitions.Instance.CurrentInfillDensity.Path, ParameterCategory.INFILL_DENSITY },
                { MetadataDefinitions.Instance.UseAdaptiveSlice.Path, ParameterCategory.ADAPTIVE_SLICE },
                { MetadataDefinitions.Instance.GrowSupports.Path, ParameterCategory.GROW_SUPPORTS },
                { MetadataDefinitions.Instance.BodyPrintMode.Path, ParameterCategory.PART_BUILD_MODE },
                { MetadataDefinitions.Instance.StlSinterShrinkXPercent.Path, ParameterCategory.SHRINK_X },
                { MetadataDefinitions.Instance.StlSinterShrinkYPercent.Path, ParameterCategory.SHRINK_Y },
                { MetadataDefinitions.Instance.StlSinterShrinkZPercent.Path, ParameterCategory.SHRINK_Z },
                { MetadataDefinitions.Instance.ModelMaterialColor.Path, ParameterCategory.MATERIAL_COLOR },
                { MetadataDefinitions.Instance.CompatibleMaterial.Path, ParameterCategory.COMPATIBLE_MATERIALS },
                { MetadataDefinitions.Instance.CompatibleSupport.Path, ParameterCategory.COMPATIBLE_SUPPORTS },
                { MetadataDefinitions.Instance.CompatibleSliceHeight.Path, ParameterCategory.COMPATIBLE_SLICE_HEIGHTS },
                { MetadataDefinitions.Instance.SetterMaxHeight.Path, ParameterCategory.SETTER_MAX_HEIGHT },
                { MetadataDefinitions.Instance.SetterLayersBelow.Path, ParameterCategory.SETTER_LAYERS_BELOW },
                { MetadataDefinitions.Instance.SetterXYOffset.Path, ParameterCategory.SETTER_XY_OFFSET },
                { MetadataDefinitions.Instance.SetterDraftAngle.Path, ParameterCategory.SETTER_DRAFT_ANGLE },
                { MetadataDefinitions.Instance.SetterMinThickness.Path, ParameterCategory.SETTER_MIN_THICKNESS },
                { MetadataDefinitions.Instance.SetterTopHeight.Path, ParameterCategory.SETTER_TOP_HEIGHT },
                { MetadataDefinitions.Instance.SetterInternal.Path, ParameterCategory.SETTER_INTERNAL },
                { MetadataDefinitions.Instance.MultiExtruderCompatibleMaterials.Path, ParameterCategory.MULTIEXTRUDER_COMPATIBLE_MATERIALS },
                { MetadataDefinitions.Instance.MultiExtruderCompatibleSupports.Path, ParameterCategory.MULTIEXTRUDER_COMPATIBLE_SUPPORTS },
                { MetadataDefinitions.Instance.MultiExtruderCompatibleSliceHeights.Path, ParameterCategory.MULTIEXTRUDER_COMPATIBLE_SLICE_HEIGHTS },
                { MetadataDefinitions.Instance.ModelDescriptiveTip.Path, ParameterCategory.MODEL_DESCRIPTIVE_TIP },
                { MetadataDefinitions.Instance.OvenTempOffset.Path, ParameterCategory.OVEN_TEMP_OFFSET },
                { MetadataDefinitions.Instance.MainTipTemperatureOffset.Path, ParameterCategory.MAIN_TIP_TEMPERATURE_OFFSET },
                { MetadataDefinitions.Instance.AltTipTemperatureOffset.Path, ParameterCategory.ALT_TIP_TEMPERATURE_OFFSET },
                { MetadataDefinitions.Instance.DoUnifyingContour.Path, ParameterCategory.DO_UNIFYING_CONTOUR },
                { MetadataDefinitions.Instance.BaseLayers.Path, ParameterCategory.BASE_LAYERS },
                { MetadataDefinitions.Instance.ExtendedBaseLayers.Path, ParameterCategory.EXTENDED_BASE_LAYERS },
                { MetadataDefinitions.Instance.TowerBaseLayers.Path, ParameterCategory.TOWER_BASE_LAYERS },
                { MetadataDefinitions.Instance.MainMaterialZShrink.Path, ParameterCategory.MAIN_MATERIAL_Z_SHRINK },
                { MetadataDefinitions.Instance.PurgePartSupportHeight.Path, ParameterCategory.PURGE_TOWER_SUPPORT_HEIGHT },
                { MetadataDefinitions.Instance.MainPartPrefContourWidth.Path, ParameterCategory.CONTOUR_OPTIONAL_WIDTH },
                { MetadataDefinitions.Instance.AltSupportPerforateMode.Path, ParameterCategory.ALT_PERFORATE_MODE },
                { MetadataDefinitions.Instance.AltSupportPerforateHeight.Path, ParameterCategory.ALT_PERFORATE_HEIGHT },
                { MetadataDefinitions.Instance.AltSupportPerforateNLayers.Path, ParameterCategory.ALT_PERFORATE_N_LAYERS },
                { MetadataDefinitions.Instance.CmbConfidentialFlag.Path, ParameterCategory.CONFIDENTIAL_FLAG },
                { MetadataDefinitions.Instance.CoatReadyMode.Path, ParameterCategory.COAT_READY_MODE },
                { MetadataDefinitions.Instance.PartFillStyle.Path, ParameterCategory.PART_FILL_STYLE },
                { MetadataDefinitions.Instance.MainPartContourDepthCount.Path, ParameterCategory.CONTOUR_COUNT },
                { MetadataDefinitions.Instance.AltSupportSparseRasterAir.Path, ParameterCategory.ALT_SPARSE_RASTER_AIR },
                { MetadataDefinitions.Instance.AltSupportSupportAir.Path, ParameterCategory.ALT_SUPPORT_AIR },
                { MetadataDefinitions.Instance.SupFacePerimeter.Path, ParameterCategory.ALT_SUPFACE_PERIM },
                { MetadataDefinitions.Instance.AltSupportSupfacePerimGap.Path, ParameterCategory.ALT_SUPFACE_PERIM_GAP },
                { MetadataDefinitions.Instance.PartExposedStyle.Path, ParameterCategory.EXPOSED_STYLE },
                { MetadataDefinitions.Instance.MainPartVisibleSurfaceInternalRasters.Path, ParameterCategory.EXPOSED_INT_RASTERS },
                { MetadataDefinitions.Instance.MainPartVisibleSurfaceRasters.Path, ParameterCategory.EXPOSED_NUM_RASTERS },
                { MetadataDefinitions.Instance.MainPartVisibleSurfIntRasterAirGap.Path, ParameterCategory.EXPOSED_INT_RASTER_AIR_GAP },
                { MetadataDefinitions.Instance.MainPartVisibleSurfRasterAirGap.Path, ParameterCategory.EXPOSED_RASTER_AIR_GAP },
                { MetadataDefinitions.Instance.MainPartVisibleSurfContourCount.Path, ParameterCategory.EXPOSED_NUM_CONTOURS },
                { MetadataDefinitions.Instance.MainPartVisibleSurfCRAirGap.Path, ParameterCategory.EXPOSED_CR_AIR_GAP },
                { MetadataDefinitions.Instance.DoExposedBottom.Path, ParameterCategory.EXPOSED_BOT_FLAG },
                { MetadataDefinitions.Instance.MainPartVisibleSurfBottomRasters.Path, ParameterCategory.EXPOSED_BOT_N_RASTERS },
                { MetadataDefinitions.Instance.MainPartVisibleSurfBottomRasterAirGap.Path, ParameterCategory.EXPOSED_BOT_RASTER_GAP },
                { MetadataDefinitions.Instance.MainPartVisibleSurfBottomCRAirGap.Path, ParameterCategory.EXPOSED_BOT_CR_GAP },
                { MetadataDefinitions.Instance.CmbTrimVRJogMoves.Path, ParameterCategory.TRIM_VR_JOGS },
                { MetadataDefinitions.Instance.DefBeadModeSequence.Path, ParameterCategory.BEAD_MODE_SEQUENCE },
                { MetadataDefinitions.Instance.UseDefBeadModeSequence.Path, ParameterCategory.USE_BEAD_SEQ },
                { MetadataDefinitions.Instance.ChainContours.Path, ParameterCategory.CONTOURS_CHAINING },
                { MetadataDefinitions.Instance.MainPartInteriorContourSeamPlacement.Path, ParameterCategory.SEAM_LOCATION },
                { MetadataDefinitions.Instance.SeamPlacement.Path, ParameterCategory.SEAM_PLACEMENT },
                { MetadataDefinitions.Instance.SeamRefPoint.Path, ParameterCategory.SEAM_REF_POINT },
                { MetadataDefinitions.Instance.UseRastersInSameDirection.Path, ParameterCategory.USE_SAME_DIR_RASTER },
                { MetadataDefinitions.Instance.PartSparseSolidLayers.Path, ParameterCategory.INFILL_SOLID_LAYER },
                { MetadataDefinitions.Instance.PartInteriorDepthCount.Path, ParameterCategory.INFILL_INT_DEPTH },
                { MetadataDefinitions.Instance.MainPartRasterWidth.Path, ParameterCategory.INFILL_WIDTH },
                { MetadataDefinitions.Instance.MainPartCCAir.Path, ParameterCategory.INFILL_SURFACE_AIR},
                { MetadataDefinitions.Instance.MainPartCRAirGap.Path, ParameterCategory.RASTER_AIR_GAP},
                { MetadataDefinitions.Instance.MainPartRasterAir.Path, ParameterCategory.INFILL_RASTER_AIR_GAP },
                { "sourceFile", ParameterCategory.SOURCE_FILE },
                { "addSupportXAxis", ParameterCategory.AddSupportXAxis },
                { "disableSupportXAxis", ParameterCategory.DisableSupportXAxis },
                { "disableSupportYAxis", ParameterCategory.DisableSupportYAxis },
                { "disableSupportZAxis", ParameterCategory.DisableSupportZAxis },
                { "buildEnvelopeSizeZ", ParameterCategory.BuildEnvelopeSizeZ },
                { "moldIsEvaporationAllowed", ParameterCategory.MoldIsEvaporationAllowed },
                { "advanceThicknessMultiplyFactor", ParameterCategory.AdvanceThicknessMultiplyFactor },
                { "purgePartDistanceFromModel", ParameterCategory.PurgePartDistanceFromModel }
            };

        /// <summary>
        /// Built by swapping key and value of the name map, so every category in that map must
        /// occur only once; ToDictionary throws on a repeated category and type initialization
        /// fails. A path listed twice in the name map fails its initializer the same way.
        /// </summary>
        private static readonly Dictionary<ParameterCategory, string>
            ParameterCategoryToNameMapping = ParameterNameToCategoryMapping.ToDictionary(
                kp => kp.Value,
                kp => kp.Key);

        /// <summary>
        /// Categories whose values are parsed as numbers. SLICE_HEIGHT and COMPATIBLE_SLICE_HEIGHTS
        /// are left out here and added only by IsNumeric, so the two checks give different answers
        /// for those two.
        /// </summary>
        private static readonly HashSet<ParameterCategory> NumericParameterCategories =
            new HashSet<ParameterCategory>
            {
                ParameterCategory.SELF_SUPPORT_ANGLE,
                ParameterCategory.BODY_THICKNESS,
                ParameterCategory.RASTER_ANGLE,
                ParameterCategory.INFILL_DENSITY,
                ParameterCategory.SETTER_DRAFT_ANGLE,
                ParameterCategory.SETTER_MIN_THICKNESS,
                ParameterCategory.SETTER_TOP_HEIGHT,
                ParameterCategory.SETTER_XY_OFFSET,
                ParameterCategory.SETTER_LAYERS_BELOW,
                ParameterCategory.OVEN_TEMP_OFFSET,
                ParameterCategory.MAIN_TIP_TEMPERATURE_OFFSET,
                ParameterCategory.ALT_TIP_TEMPERATURE_OFFSET,
                ParameterCategory.MAIN_MATERIAL_Z_SHRINK,
                ParameterCategory.CONTOUR_OPTIONAL_WIDTH,
                ParameterCategory.ALT_PERFORATE_HEIGHT,
                ParameterCategory.ALT_PERFORATE_N_LAYERS,
                ParameterCategory.CONTOUR_COUNT,
                ParameterCategory.ALT_SPARSE_RASTER_AIR,
                ParameterCategory.ALT_SUPPORT_AIR,
                ParameterCategory.ALT_SUPFACE_PERIM_GAP,
                ParameterCategory.EXPOSED_INT_RASTERS,
                ParameterCategory.EXPOSED_NUM_RASTERS,
                ParameterCategory.EXPOSED_INT_RASTER_AIR_GAP,
                ParameterCategory.EXPOSED_RASTER_AIR_GAP,
                ParameterCategory.EXPOSED_NUM_CONTOURS,
                ParameterCategory.EXPOSED_CR_AIR_GAP,
                ParameterCategory.EXPOSED_BOT_N_RASTERS,
                ParameterCategory.EXPOSED_BOT_RASTER_GAP,
                ParameterCategory.EXPOSED_BOT_CR_GAP,
                ParameterCategory.INFILL_SOLID_LAYER,
                ParameterCategory.INFILL_INT_DEPTH,
                ParameterCategory.INFILL_WIDTH,
                ParameterCategory.RASTER_AIR_GAP,
                ParameterCategory.INFILL_SURFACE_AIR,
                ParameterCategory.INFILL_RASTER_AIR_GAP
            };

        /// <summary>
        /// Answers with a single hash set probe, so the cost does not grow with the number of
        /// listed categories. Any category not in the set gives false, MODEL_MATERIAL for example.
        /// </summary>
        public static bool IsNumericType(ParameterCategory category)
        {
            return NumericParameterCategories.Contains(category);
        }

        /// <summary>
        /// Wider than IsNumericType: it also counts the two slice height categories as numeric.
        /// </summary>
        public static bool IsNumeric(ParameterCategory category)
        {
            // The || operator short-circuits, so the two equality tests run only when the set
            // lookup fails. Example: RASTER_ANGLE is true from the first test. SLICE_HEIGHT is
            // false there and true from the second. MODEL_MATERIAL fails all three and gives
            // false.
            return IsNumericType(category) ||
                   category == ParameterCategory.SLICE_HEIGHT ||
                   category == ParameterCategory.COMPATIBLE_SLICE_HEIGHTS;
        }

        /// <summary>
        /// Gives a value a text form that does not depend on the current culture, so equal values
        /// compare equal as strings. Strings are upper-cased with invariant rules. Numbers use
        /// round-trip "R" format, so 0.1 gives "0.1" and reads back to the same double. A Vector
        /// gives x and y joined by one space, for example "1.5 2". Null stays null. Any other type
        /// falls back to its own ToString.
        /// </summary>
        public static string NormalizeValue(object value)
        {
            // The value arrives boxed as object, so each arm matches only that exact runtime type.
            // A boxed long, decimal or short matches none of the numeric arms and falls to
            // default, where its own ToString uses the current culture rather than the invariant
            // one.
            switch (value)
            {
                // Upper-casing makes string comparison ignore case: "abs" and "ABS" both become
                // "ABS". Invariant rules keep culture-specific case mappings out of the result, so
                // the same input gives the same string on every machine.
                case string @string:
                    return @string.ToUpper(CultureInfo.InvariantCulture);
                // "R" writes enough digits to parse back to the same double, so two different
                // doubles never share a string. The invariant culture always uses "." as the
                // decimal separator, so 2.25 gives "2.25" and never "2,25".
                case double @double:
                    return @double.ToString("R", CultureInfo.InvariantCulture);
                // The float is formatted as a float and is not widened to double first. Widening
                // would expose binary error as extra digits: 0.1f widened prints as
                // 0.100000001490116, while here it gives "0.1", the same string as the double 0.1.
                case float @float:
                    return @float.ToString("R", CultureInfo.InvariantCulture);
                // Plain invariant formatting is enough for integers. The int 3 gives "3", and "R"
                // also formats the double 3.0 as "3", so an int and a double with the same whole
                // value normalize to the same string.
                case int @int:
                    return @int.ToString(CultureInfo.InvariantCulture);
                // Property pattern: matches only a non-null Vector and binds its x and y members.
                case Vector
                {
                    // Both components go through the same "R" and invariant formatting as the
                    // numeric arms and are joined by a single space. The result therefore holds no
                    // culture-dependent separator, and equal vectors give equal strings.
                    x: var vx, y: var vy
                }:
                    return vx.ToString("R", CultureInfo.InvariantCulture) + " " +
                           vy.ToString("R", CultureInfo.InvariantCulture);
                // Type patterns never match null, so a null value skips every typed arm and
                // reaches this case. Without it, null would go to default, where value.ToString
                // would throw NullReferenceException.
                case null:
                    return null;
                // Reached by any other non-null value. An enum gives its member name. A bool gives
                // "True" or "False" and is not upper-cased, so the bool true and the string "true"
                // (which becomes "TRUE") normalize differently.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Returns null for names that are not mapped, so the caller can tell unknown settings
        /// apart. A null name throws, because Dictionary does not accept null keys.
        /// </summary>
        public static ParameterCategory? GetCategory(string mappedParameter)
        {
            // The lookup is exact and case-sensitive because the dictionary uses the default
            // string comparer, so "SourceFile" does not find the "sourceFile" entry. A path made
            // by the two-argument GetMappedParameter, such as "P:x" built from ":x", is not a key
            // either, so it also gives null.
            return ParameterNameToCategoryMapping.TryGetValue(mappedParameter, out var category)
                ? category
                : (ParameterCategory?)null;
        }

        /// <summary>
        /// Throws for a category that has no path in the map. The indexer and Get below call this,
        /// so asking about an unmapped category throws instead of returning null.
        /// </summary>
        public static string GetMappedParameter(ParameterCategory category)
        {
            // Only categories that appear as values in the name map are found here, because the
            // reverse dictionary holds exactly those and nothing else.
            if (!ParameterCategoryToNameMapping.TryGetValue(category, out var value))
            {
                // The message adds the category through enum-to-string conversion. A defined
                // member shows its name. A number outside the enum, such as
                // (ParameterCategory)9999, shows as "9999". The plain Exception type is not caught
                // by handlers that catch only ArgumentException or KeyNotFoundException.
                throw new Exception("Undefined category:" + category);
            }

            // Returns the key exactly as listed. It can be a metadata path or one of the literal
            // names such as "sourceFile", and callers use it as given.
            return value;
        }

        /// <summary>
        /// A mapped path that starts with ":" is relative and gets the printer type put in front of
        /// it. For example ":x" with printer type "P" becomes "P:x". Other paths come back
        /// unchanged.
        /// </summary>
        public static string GetMappedParameter(ParameterCategory category, string printerType)
        {
            // Calls the one-argument overload first, so an unmapped category throws here before
            // printerType is looked at, even when printerType is null.
            var value = GetMappedParameter(category);
            // Only a leading colon makes the path relative. A path with a colon elsewhere, such as
            // "a:b", is returned as it is.
            if (value.StartsWith(":"))
            {
                // The leading colon is kept and becomes the separator between printer type and
                // path. String concatenation treats a null printerType as empty, so with null,
                // ":x" comes back as ":x".
                value = printerType + value;
            }
            // When a prefix was added, the returned string differs from every key in the name map,
            // so passing it back to GetCategory gives null rather than the category.
            return value;
        }
    }
}
