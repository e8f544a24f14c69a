/*
 * Holds the chosen value for each parameter category as a string keyed by category. It is built
 * fluently with Select and read through Value, BooleanValue or one of the named accessors. Each
 * category has at most one value, and selecting it again replaces the old one. Text accessors
 * return null for a missing category and boolean ones return false. Numeric ones parse with the
 * invariant culture, so they throw when the category is missing or its text isn't a number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telnedex.Utils;

namespace Telnedex.Model
{
    public class ParameterSelection
    {
        /// <summary>
        /// Stores raw strings; conversion happens only when an accessor reads them.
        /// </summary>
        private readonly Dictionary<ParameterCategory, string> _selection = new Dictionary<ParameterCategory, string>();

        public ParameterSelection Select(ParameterCategory category, string value)
        {
            _selection[category] = value;
            return this;
        }

        /// <summary>
        /// A null value leaves the selection untouched, including any earlier entry for the
        /// category. Otherwise the enum member's name is stored. For a numeric value that isn't a
        /// declared member, Enum.GetName returns null, and null is stored.
        /// </summary>
        public ParameterSelection Select<TOut>(ParameterCategory category, TOut? value) where TOut:struct
        {
            return value != null ? Select(category, Enum.GetName(typeof (TOut), value.Value)) : this;
        }

        /// <summary>
        /// With optional true, a missing category gives null; with false it throws
        /// ArgumentException. A category stored with a null value returns null either way.
        /// </summary>
        public string Value(ParameterCategory category, bool optional = true)
        {
            string value;
            if (_selection.TryGetValue(category, out value)) 
                return value;

            if (optional) return null;
            throw new ArgumentException("No selection for:" + category);
        }

        /// <summary>
        /// Missing, null and unparseable values all give false, so false can't be told apart from
        /// absent. Only a missing category with optional false throws.
        /// </summary>
        public bool BooleanValue(ParameterCategory category, bool optional = true)
        {
            var value = Value(category, optional);

            bool boolValue;
            if (value != null && Boolean.TryParse(value, out boolValue))
                return boolValue;

            return false;
        }

        /// <summary>
        // Creates a ParameterSelection populated with defaults from a list of Parameters
        /// </summary>
        public static ParameterSelection DefaultSelection(Parameters parameters)
        {
            return parameters.Defaults();
        }

        /// <summary>
        /// string.Join formats each pair as "[key, value]", for example "[SliceHeight,
        /// 0.254];[VariableWidth, true]". The order follows the dictionary's enumeration.
        /// </summary>
        public string ToPrintable()
        {
            return string.Join(";", _selection);
        }

        /// <summary>
        /// Value returns null for a missing entry, and double.Parse then throws
        /// ArgumentNullException. double.Parse allows group separators, so under the invariant
        /// culture "0,254" parses as 254, not 0.254.
        /// </summary>
        public double SliceHeight()
        {
            return double.Parse(Value(ParameterCategory.SliceHeight), CultureInfo.InvariantCulture);
        }

        public string Material()
        {
            return Value(ParameterCategory.Material);
        }

        public string Support()
        {
            return Value(ParameterCategory.Support);
        }

        public string MaterialTip()
        {
            return Value(ParameterCategory.MaterialTip);
        }

        public string SupportTip()
        {
            return Value(ParameterCategory.SupportTip);
        }

        public string FirstLayerMaterial()
        {
            return Value(ParameterCategory.FirstLayerMaterial);
        }

        /// <summary>
        /// Reads through BooleanValue, so an absent or unparseable entry gives false.
        /// </summary>
        public bool VariableWidth()
        {
            return BooleanValue(ParameterCategory.VariableWidth);
        }

        public bool ModelAsSupports()
        {
            return BooleanValue(ParameterCategory.ModelMaterialForSupports);
        }

        public string SupportPerfType()
        {
            return Value(ParameterCategory.SupportPerfType);
        }

        public bool BasicSparseFillFlag()
        {
            return BooleanValue(ParameterCategory.BasicSparseFillFlag);
        }

        public string PartBuildStyle()
        {
            return Value(ParameterCategory.PartBuildStyle);
        }

        /// <summary>
        /// Returned as the raw stored string; unlike SliceHeight, it isn't parsed here.
        /// </summary>
        public string PurgePartHeight()
        {
            return Value(ParameterCategory.PurgePartHeight);
        }

        public string PartSupportStyle()
        {
            return Value(ParameterCategory.PartSupportStyle);
        }

        public string PartInteriorStyle()
        {
            return Value(ParameterCategory.PartInteriorStyle);
        }

        public string BuildMode()
        {
            return Value(ParameterCategory.BuildMode);
        }

        /// <summary>
        /// The double accessors from here on behave like SliceHeight: a missing entry throws, and
        /// parsing uses the invariant culture.
        /// </summary>
        public double SelfSupportAngle()
        {
            return double.Parse(Value(ParameterCategory.SelfSupportAngle), CultureInfo.InvariantCulture);
        }

        public double BodyThickness()
        {
            return double.Parse(Value(ParameterCategory.BodyThickness), CultureInfo.InvariantCulture);
        }

        public double PartPrefContourWidth()
        {
            return double.Parse(Value(ParameterCategory.PartPrefContourWidth), CultureInfo.InvariantCulture);
        }

        public double RasterAngle()
        {
            return double.Parse(Value(ParameterCategory.RasterAngle), CultureInfo.InvariantCulture);
        }

        public double InfillDensity()
        {
            return double.Parse(Value(ParameterCategory.InfillDensity), CultureInfo.InvariantCulture);
        }

        public double PerforationHeight()
        {
            return double.Parse(Value(ParameterCategory.PerforationHeight), CultureInfo.InvariantCulture);
        }

        public string GrowSupports()
        {
            return Value(ParameterCategory.GrowSupports);
        }

        public string SupportBaseMode()
        {
            return Value(ParameterCategory.SupportBaseMode);
        }
    }
}
