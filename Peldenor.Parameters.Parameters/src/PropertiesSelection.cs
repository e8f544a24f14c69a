/*
 * Holds a set of parameter selections as string values in a dictionary whose keys are mapped
 * parameter names. Category-based accessors pass each ParameterCategory through
 * ParametersUtils.GetMappedParameter before reading or writing, so the string and category
 * accessors share one key space. Typed readers parse the stored text with the invariant culture
 * and return null when a value is unset or does not parse. The Select methods write in place and
 * return the same instance so that calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Peldenor.Types.Parameter;
using Telnedex.Model;
using ParameterCategory = Telnedex.Model.ParameterCategory;

namespace Peldenor.Parameters.Parameters
{
    public class PropertiesSelection : PropertiesCollection, PropertyMatcher, PropertiesSource
    {
        /// <summary>
        /// Backing store for every accessor. A dictionary passed to the constructor is kept as the
        /// same reference, so writes through this class also change the caller's dictionary.
        /// </summary>
        private readonly IDictionary<string, string>
            _values;

        /// <summary>
        /// Optional and may be null. It is stored here and only handed back through the matcher
        /// property.
        /// </summary>
        private readonly Func<string, Predicate<INameValue>>
            _matcher;

        public PropertiesSelection() : this(new Dictionary<string, string>()) { }

        public PropertiesSelection(IDictionary<string, string> values,
            Func<string, Predicate<INameValue>> matcher = null)
        {
            _values = values;
            _matcher = matcher;
        }
        
        /// <summary>
        /// The getter uses the dictionary's own indexer, so with a Dictionary a missing key throws
        /// instead of returning null as Get does. The setter adds a key or overwrites an existing
        /// one.
        /// </summary>
        public string this[string category]
        {
            get => _values[category];
            set => _values[category] = value;
        }

        public string Get(string category)
        {
            return _values.TryGetValue(category, out var value) ? value : null;
        }

        public void Set(string key, string value)
        {
            this[key] = value;
        }

        /// <summary>
        /// A null value leaves the selection unchanged. Otherwise the enum member's name is stored,
        /// so a value whose member is Bar is stored as "Bar". Enum.GetName throws when TOut is not
        /// an enum type.
        /// </summary>
        public PropertiesSelection Select<TOut>(ParameterCategory category, TOut? value) where TOut : struct
        {
            return value == null ? this : Select(category, Enum.GetName(typeof(TOut), value.Value));
        }

        /// <summary>
        /// Same lookup as the string indexer, but the key is first translated from the category.
        /// </summary>
        public string this[ParameterCategory category]
        {
            get => _values[ParametersUtils.GetMappedParameter(category)];
            set => _values[ParametersUtils.GetMappedParameter(category)] = value;
        }

        public string Get(ParameterCategory category)
        {
            return _values.TryGetValue(ParametersUtils.GetMappedParameter(category), out var value) ? value : null;
        }

        /// <summary>
        /// When the value is unset, it returns null if optional is true and throws
        /// ArgumentException if optional is false.
        /// </summary>
        public string Value(ParameterCategory category, bool optional = true)
        {
            var value = Get(category);
            if (value != null || optional)
            {
                return value;
            }
            throw new ArgumentException("No selection for:" + category);
        }

        /// <summary>
        /// Goes through Value, so a missing required value throws. bool.TryParse accepts "true" and
        /// "False" in any letter case; any other text gives null.
        /// </summary>
        public bool? BooleanValue(ParameterCategory category, bool optional = true)
        {
            var value = Value(category, optional);
            return value != null && bool.TryParse(value, out var b) ? b : (bool?) null;
        }

        /// <summary>
        /// NumberStyles.Any with the invariant culture accepts thousands separators and a decimal
        /// point, so "1,250.5" becomes 1250.5. Text that does not parse gives null.
        /// </summary>
        public double? DoubleValue(ParameterCategory category, bool optional = true)
        {
            var value = Get(category);
            return value != null && double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var b)
                ? b
                : (double?)null;
        }

        /// <summary>
        /// NumberStyles.Any lets "3.0" parse as 3. "3.5" fails because it has a nonzero fraction,
        /// so it gives null.
        /// </summary>
        public int? IntValue(ParameterCategory category, bool optional = true)
        {
            var value = Get(category);
            return value != null && int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var b)
                ? b
                : (int?) null;
        }

        /// <summary>
        /// The named readers below use the default optional setting. String readers return null
        /// when the value is unset. Double and bool readers also return null when the text does not
        /// parse.
        /// </summary>
        public double? SliceHeight()
        {
            return DoubleValue(ParameterCategory.SLICE_HEIGHT);
        }

        public string Material()
        {
            return Value(ParameterCategory.MODEL_MATERIAL);
        }

        public string Support()
        {
            return Value(ParameterCategory.SUPPORT_MATERIAL);
        }

        public string MaterialTip()
        {
            return Value(ParameterCategory.MODEL_TIP);
        }

        public string SupportTip()
        {
            return Value(ParameterCategory.SUPPORT_TIP);
        }

        public string FirstLayerMaterial()
        {
            return Value(ParameterCategory.FIRST_LAYER_MATERIAL);
        }

        public bool? VariableWidth()
        {
            return BooleanValue(ParameterCategory.VARIABLE_WIDTH);
        }

        public bool? ThinWallFilter()
        {
            return BooleanValue(ParameterCategory.THIN_WALL_THICKNESS);
        }

        public bool? ModelAsSupports()
        {
            return BooleanValue(ParameterCategory.MODEL_AS_SUPPORTS);
        }
        
        public string SupportPerfType()
        {
            return Value(ParameterCategory.ALT_PERFORATE_MODE);
        }

        public bool? BasicSparseFillFlag()
        {
            return BooleanValue(ParameterCategory.BASIC_SPARSE_FILL_FLAG);
        }

        public string PartBuildStyle()
        {
            return Value(ParameterCategory.BUILD_STYLE);
        }

        public string PurgePartHeight()
        {
            return Value(ParameterCategory.PURGE_PART_HEIGHT);
        }

        public string PartSupportStyle()
        {
            return Value(ParameterCategory.SUPPORT_TYPE);
        }

        public string PartInteriorStyle()
        {
            return Value(ParameterCategory.INTERIOR_STYLE);
        }

        public string AdaptiveSlice()
        {
            return Value(ParameterCategory.ADAPTIVE_SLICE);
        }

        public string BuildMode()
        {
            return Value(ParameterCategory.BUILD_MODE);
        }
        public double? SelfSupportAngle()
        {
            return DoubleValue(ParameterCategory.SELF_SUPPORT_ANGLE);
        }
        public double? BodyThickness()
        {
            return DoubleValue(ParameterCategory.BODY_THICKNESS);
        }
        public double? PartPrefContourWidth()
        {
            return DoubleValue(ParameterCategory.CONTOUR_OPTIONAL_WIDTH);
        }

        public double? RasterAngle()
        {
            return DoubleValue(ParameterCategory.RASTER_ANGLE);
        }
        public double? InfillDensity()
        {
            return DoubleValue(ParameterCategory.INFILL_DENSITY);
        }

        public double? PerforationHeight()
        {
            return DoubleValue(ParameterCategory.ALT_PERFORATE_HEIGHT);
        }
        public string GrowSupports()
        {
            return Value(ParameterCategory.GROW_SUPPORTS);
        }
        public string SupportBaseMode()
        {
            return Value(ParameterCategory.SUPPORT_BASE_MODE);
        }
        public double? stlSinterShrinkXPercent()
        {
            return DoubleValue(ParameterCategory.SHRINK_X);
        }
        public double? stlSinterShrinkYPercent()
        {
            return DoubleValue(ParameterCategory.SHRINK_Y);
        }
        public double? stlSinterShrinkZPercent()
        {
            return DoubleValue(ParameterCategory.SHRINK_Z);
        }
        public double? OvenTempOffset()
        {
            return DoubleValue(ParameterCategory.OVEN_TEMP_OFFSET);
        }
      

        public double? MainMaterialZShrink()
        {
            return DoubleValue(ParameterCategory.MAIN_MATERIAL_Z_SHRINK);
        }

        public double? ModelTipTemperatureOffset() => DoubleValue(ParameterCategory.MAIN_TIP_TEMPERATURE_OFFSET);
        public double? SupportTipTemperatureOffset() => DoubleValue(ParameterCategory.ALT_TIP_TEMPERATURE_OFFSET);

        /// <summary>
        /// Overwrites any earlier value for the category and returns this, so calls can be chained.
        /// </summary>
        public PropertiesSelection Select(ParameterCategory category, string value)
        {
            this[category] = value;
            return this;
        }
        
        /// <summary>
        /// The key is mapped with the printer type. Reading back through Get(category) maps without
        /// a printer type, so the value is found that way only when both mappings yield the same
        /// key.
        /// </summary>
        public PropertiesSelection SelectGenderSpecific(string printerType, ParameterCategory category, string value)
        {
            Set(ParametersUtils.GetMappedParameter(category, printerType), value);
            return this;
        }
        
        

        /// <summary>
        /// Each KeyValuePair renders as "[key, value]", giving output such as "[a, 1];[b, 2]".
        /// </summary>
        public override string ToString()
        {
            return String.Join(";", _values);
        }

        /// <summary>
        /// Keeps only the entries whose key ParametersUtils.GetCategory resolves to a non-null
        /// category.
        /// </summary>
        public string ToShortString()
        {
            return String.Join(";", _values.Where((pair => ParametersUtils.GetCategory(pair.Key) != null)));
        }

        /// <summary>
        /// Newtonsoft writes the dictionary as a JSON object with one property per key, for example
        /// {"a":"1"}.
        /// </summary>
        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(_values);
        }

        /// <summary>
        /// Returns the stored mapped keys rather than categories.
        /// </summary>
        public IEnumerable<string> Keys()
        {
            return _values.Keys;
        }

        /// <summary>
        /// Returns the matcher given to the constructor, or null when none was passed.
        /// </summary>
        public Func<string, Predicate<INameValue>> matcher => _matcher;

        /// <summary>
        /// Exposes the backing dictionary itself, so changes made through it are seen by every
        /// accessor.
        /// </summary>
        internal IDictionary<string, string> Values => _values;
    }
}
