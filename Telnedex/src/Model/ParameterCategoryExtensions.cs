/*
 * Extension methods that give each ParameterCategory value its text name and convert string
 * parameter values to and from numbers and booleans. Two fixed sets decide which categories are
 * numeric and which are boolean. Each conversion first checks the category against the matching
 * set and throws ArgumentException if it isn't there, so a new category must be added to a set
 * before it can be converted. All parsing and formatting uses the invariant culture, with a dot as
 * the decimal separator. The class also builds the exception for an unsupported value and looks up
 * a category's branch in a parameter tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Telnedex.Utils;

namespace Telnedex.Model
{
    public static class ParameterCategoryExtensions
    {
        /// <summary>
        /// The leading space is part of the message. Example: value "0.5" with SliceHeight gives "
        /// 0.5 is an invalid SliceHeight for specified printer type".
        /// </summary>
        private const string Format = " {0} is an invalid {1} for specified printer type";

        /// <summary>
        /// Builds the exception but doesn't throw it; the caller decides whether to throw. The
        /// category name appears inside the message and is also passed as a separate argument.
        /// </summary>
        internal static Exception Exception(this ParameterCategory category, string value)
        {
            var name = category.Name();
            return new NotSupportedParameterCombination(String.Format(CultureInfo.InvariantCulture, Format, value, name), name);
        }

        /// <summary>
        /// Enum.GetName returns null for a value that isn't a declared member. In that case the
        /// name is left empty in the message built by Exception.
        /// </summary>
        public static string Name(this ParameterCategory type)
        {
            return Enum.GetName(typeof(ParameterCategory), type);
        }

        #region CONVERTION

        /// <summary>
        /// The category check runs first, so a non-numeric category fails with ArgumentException
        /// before any parsing. After that, float.Parse throws on null or non-numeric text.
        /// </summary>
        public static float ToFloat(this ParameterCategory category, string value)
        {
            CheckCategoryIsNumeric(category);
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Traced: 1f formats as "1", gains a dot to become "1.", then pads to "1.000". 0.25f gives
        /// "0.25" and then "0.250". Text that is already five or more characters long, such as
        /// "0.0125", is not shortened. Exponent forms such as "1E-05" get no dot.
        /// </summary>
        public static string FromFloat(this ParameterCategory category, float value)
        {
            // The builder is expecting a 5 char 0 - padded float
            var text = FromFloat(category, "r", value);
            if (text.IndexOf('.') < 0 && text.IndexOf('E') < 0)
                text += ".";
            return text.PadRight(5, '0');
        }

        /// <summary>
        /// Narrows the double to float first, so any precision beyond float is lost. Unlike the
        /// two-argument FromFloat, it adds no dot and no zero padding: 0.1 becomes "0.1".
        /// </summary>
        public static string FromDoubleAsFloat(this ParameterCategory category, double value)
        {
            return FromFloat(category, "r", Convert.ToSingle(value));
        }

        /// <summary>
        /// The format string goes straight to float.ToString. The other float helpers here pass "r"
        /// for round-trip text.
        /// </summary>
        public static string FromFloat(this ParameterCategory category, string format, float value)
        {
            CheckCategoryIsNumeric(category);
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static double ToDouble(this ParameterCategory category, string value)
        {
            CheckCategoryIsNumeric(category);
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "r" gives text that parses back to the same double.
        /// </summary>
        public static string FromDouble(this ParameterCategory category, double value)
        {
            CheckCategoryIsNumeric(category);
            return value.ToString("r",CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// bool.ToString yields "True" or "False"; lowering the case gives "true" or "false".
        /// </summary>
        public static string FromBool(this ParameterCategory category, bool value)
        {
            CheckCategoryIsBoolean(category);
            return value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
        }

        /// <summary>
        /// Returns null instead of throwing for null, empty or unparseable text. bool.TryParse
        /// ignores case and surrounding whitespace, so " TRUE " gives true.
        /// </summary>
        public static bool? ToBool(this ParameterCategory category, string value)
        {
            CheckCategoryIsBoolean(category);

            bool result;
            if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }


        /// <summary>
        /// Compares a stored option with a value string. A null option or an empty string is never
        /// equal. The option's own Matches is tried first. Only for SliceHeight does a failed match
        /// fall back to parsing both sides as floats and comparing them with
        /// SliceHeightUtils.Equals. In that fallback, text that isn't a number makes float.Parse
        /// throw.
        /// </summary>
        public static bool AreEqual(this ParameterCategory category, ValueName valueName, string strValue)
        {
            if (valueName == null || string.IsNullOrEmpty(strValue))
                return false;

            var result = valueName.Matches(strValue);
            if (!result && category == ParameterCategory.SliceHeight)   // Handle any floating point rounding issues
            {
                result = SliceHeightUtils.Equals(category.ToFloat(valueName.value), category.ToFloat(strValue));
            }


            return result;
        }

        #endregion CONVERTION

        #region BOOLEAN CATEGORIES

        /// <summary>
        /// Categories whose values are true/false text. FromBool and ToBool reject every category
        /// not listed here.
        /// </summary>
        private static readonly HashSet<ParameterCategory> BooleanCategories = new HashSet<ParameterCategory>
            {
                ParameterCategory.ThinWallFilter, ParameterCategory.VariableWidth, ParameterCategory.ModelMaterialForSupports,
                ParameterCategory.BasicSparseFillFlag, ParameterCategory.DoUnifyingContour, ParameterCategory.SupportPerfType,
                ParameterCategory.CmbConfidentialFlag, ParameterCategory.DoExposedBottom, ParameterCategory.SupFacePerimeter,
                ParameterCategory.CmbTrimVRJogMoves, ParameterCategory.UseDefBeadModeSequence, ParameterCategory.ChainContours,
                ParameterCategory.UseRastersInSameDirection
            };

        private static void CheckCategoryIsBoolean(ParameterCategory category)
        {
            if (!BooleanCategories.Contains(category))
                throw new ArgumentException("Category can't be converted to boolean: " + category);
        }

        public static bool IsBoolean(this ParameterCategory category)
        {
            return BooleanCategories.Contains(category);
        }


        #endregion BOOLEAN CATEGORIES

        #region NUMERIC CATEGORIES

        private static readonly HashSet<ParameterCategory> NumericCategories = new HashSet<ParameterCategory>
                                            {
                                                ParameterCategory.SliceHeight, ParameterCategory.SelfSupportAngle, ParameterCategory.BodyThickness, 
                                                ParameterCategory.RasterAngle,ParameterCategory.InfillDensity, 
                                                ParameterCategory.stlSinterShrinkXPercent, ParameterCategory.stlSinterShrinkYPercent, ParameterCategory.stlSinterShrinkZPercent, 
                                                ParameterCategory.OvenTempOffset, ParameterCategory.ModelTipTemperatureOffset, ParameterCategory.SupportTipTemperatureOffset, 
                                                ParameterCategory.MainMaterialZShrink, 
                                                ParameterCategory.PartPrefContourWidth, ParameterCategory.PerforationHeight, ParameterCategory.PerforateNumLayers, 
                                                ParameterCategory.AltSupportSparseRasterAir, ParameterCategory.AltSupportSupportAir,
                                                ParameterCategory.MainPartVisibleSurfaceRasters, ParameterCategory.MainPartVisibleSurfBottomRasters, 
                                                ParameterCategory.MainPartVisibleSurfRasterAirGap, ParameterCategory.MainPartVisibleSurfBottomRasterAirGap, 
                                                ParameterCategory.MainPartVisibleSurfCRAirGap, ParameterCategory.MainPartVisibleSurfBottomCRAirGap,
                                                ParameterCategory.MainPartVisibleSurfaceInternalRasters, ParameterCategory.MainPartVisibleSurfIntRasterAirGap, 
                                                ParameterCategory.MainPartContourDepthCount, ParameterCategory.MainPartVisibleSurfContourCount, 
                                                ParameterCategory.AltSupportSupfacePerimGap, 
                                                ParameterCategory.PartSparseSolidLayers, ParameterCategory.PartInteriorDepthCount, 
                                                ParameterCategory.MainPartRasterAir, ParameterCategory.MainPartRasterWidth
                                            };

        private static void CheckCategoryIsNumeric(ParameterCategory category)
        {
            if (!NumericCategories.Contains(category))
                throw new ArgumentException("Category can't be converted to number :" + category);
        }

        public static bool IsNumeric(this ParameterCategory category)
        {
            return NumericCategories.Contains(category);
        }

        #endregion NUMERIC CATEGORIES

        #region TREE

        /// <summary>
        /// List.Find returns the first branch with the category, so a duplicate later in the list
        /// is never reached. A matching branch whose nodes list is null is treated as missing.
        /// </summary>
        public static ParameterTreeBranch FindBranch(this ParameterCategory category, List<ParameterTreeBranch> children)
        {
            if (children == null)
                return null;

            var branch = children.Find(entry => entry.category == category);
            if (branch == null || branch.nodes == null)
                return null;

            return branch;
        }

        /// <summary>
        /// When the branch exists, its own nodes list is returned, so changes to that list change
        /// the tree. Otherwise a fresh empty list is returned, which callers can iterate without a
        /// null check.
        /// </summary>
        public static List<ParameterTreeReference> FindAll(this ParameterCategory category, List<ParameterTreeBranch> children)
        {
            var branch = FindBranch(category, children);
            if (branch != null)
                return branch.nodes;

            return new List<ParameterTreeReference>();
        }

        #endregion TREE
    }
}
