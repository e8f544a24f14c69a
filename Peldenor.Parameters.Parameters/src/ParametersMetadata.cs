using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NLog;
using Telnedex.Structs;

namespace Peldenor.Parameters.Parameters
{
  /// <summary>
  /// Wraps one printer gender's parameter tree and variable definitions. It expands a partial
  /// selection into full defaults and rejects unsupported settings, except the ones listed in
  /// OPTIONAL_CATEGORIES.
  /// </summary>
  public class ParametersMetadata
  {
    /// <summary>
    /// Holds mapped parameter names, not categories, so entries can be matched directly against
    /// keys of the invalid-parameters map.
    /// </summary>
    private static readonly HashSet<string> OPTIONAL_CATEGORIES = new HashSet<string>();
    private static readonly Logger Logger = LogManager.GetLogger("Metadata");

    private readonly Telnedex.Model.PrinterGender _gender;
    private readonly ParametersGroup _paramGroup;
    private readonly string _printerType;
    private readonly Telnedex.Model.PurgePartType _purgePartType;
    private readonly CmbVersion _cmbVersion;
    private readonly VariablesDefs _variables;
    private readonly HashSet<Telnedex.Model.ParameterCategory> _keys;

    static ParametersMetadata()
    {
      // override parameters for supported  axes for machine generation
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.AddSupportXAxis));
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.DisableSupportXAxis));
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.DisableSupportYAxis));
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.DisableSupportZAxis));
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.BuildEnvelopeSizeZ));

      // allow mixture of user advanced properties and simplified
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.MoldIsEvaporationAllowed));
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.AdvanceThicknessMultiplyFactor));

      // Dorado Tooling, we need purge part parameters only to avoid layer count pollution
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.PurgePartDistanceFromModel));

      // dorado AP
      OPTIONAL_CATEGORIES.Add(ParametersUtils.GetMappedParameter(Telnedex.Model.ParameterCategory.PurgePartSupportHeight));
    }

    public ParametersMetadata(Telnedex.Model.PrinterGender gender)
    {
      _gender = gender;
      Telnedex.Model.Parameters metadata = gender.printerTypeParameters;
      if (metadata == null)
      {
        // Without the type's parameter metadata there is no category tree to build, so
        // construction fails here instead of later with a null dereference.
        throw new Exception("Undefined parameters!");
      }

      _printerType = gender.type.ToString();
      _purgePartType = gender.purgePartType;
      // Kept as a template. ExpandAll clones it per call, so node variables applied during one
      // expansion never leak into the next.
      _variables = VariablesDefs.Create(gender.vars);
      var tree = metadata.hierarchy.ToArrayNotNull();
      var catsMap = DisplayEntry.createDictionary(metadata.tables.ToArrayNotNull());
      // Copied from the table dictionary before it is handed to the tree builder. Keys() returns
      // this set itself, so callers that change it change this instance.
      _keys = new HashSet<Telnedex.Model.ParameterCategory>(catsMap.Keys);
      _cmbVersion = new CmbVersion(gender.majorCmbVersion, gender.minorCmbVersion);
      _paramGroup = new ParametersGroup(ParametersGroup.CreateChildren(catsMap, tree, _printerType), _printerType);
    }

    public HashSet<Telnedex.Model.ParameterCategory> Keys()
    {
      return _keys;
    }

    public bool SupportsCategory(Telnedex.Model.ParameterCategory cat)
    {
      return _gender.SupportsCategory(cat);
    }

    public Telnedex.Model.Vector SupportGrowthVector => _gender.SupportGrowthVector;

    public Telnedex.Model.BuildEnvelope GetBuildEnvelope(string modelMaterial, string supportMaterial, double sliceHeight)
    {
      return _gender.GetBuildEnvelope(modelMaterial, supportMaterial, sliceHeight);
    }

    public bool HasBuildEnvelopeOverrides => _gender.HasBuildEnvelopeOverrides;

    public bool IsDorado => _gender.IsDorado;

    public bool IsMultiExtruder => _gender.IsMultiExtruder;

    public Telnedex.Model.BuildEnvelope Envelope
    {
      get => _gender.envelope;
      set => _gender.envelope = value;
    }

    public Telnedex.Model.PrinterGender Gender => _gender;

    public string model
    {
      get => _gender.model;
      set => _gender.model = value;
    }

    public Telnedex.Model.PrinterType type
    {
      get => _gender.type;
      set => _gender.type = value;
    }

    public bool SupportsCMBImages()
    {
      return _gender.SupportsCMBImages();
    }

    public string PrinterType => _printerType;

    public Telnedex.Model.PurgePartType PurgePartType => _purgePartType;

    public CmbVersion CmbVersion => _cmbVersion;

    public IEnumerable<string> VarKeys => _variables.VarKeys;

    public PropertiesSelection Defaults()
    {
      return ExpandAll(new PropertiesSelection());
    }

    // This method expands the incoming selection with defaults. It returns a map of all parameter categories supported  by the
    // printer and their selection inclusive of user and default changes. Incoming selection is a map for the changes to apply
    // as the expansion executes and wants to produce a new map of current state based on incoming changes. Concretely if
    // you change Layer Height it changes Part Strength based on applicability and regardless of this method will return you
    // default changes for Layer Height read back from ssly (such as Part Strength quality level for the new Layer Height profile)

    public IDictionary<string, T> ExpandSelection<T>(Func<SelectionNode, T> transform, PropertiesCollection preSelection, Dictionary<string, string> invalidParametersMap,
      bool caseSensitive)
    {
      // A null selection is treated as "no user changes", so the result is pure defaults.
      if (preSelection == null)
      {
        preSelection = new PropertiesSelection();
      }

      var dictionary = new Dictionary<string, T>();
      _paramGroup.CreateSelection(dictionary, preSelection, invalidParametersMap, transform, caseSensitive);
      return dictionary;
    }

    /// <summary>
    /// Defaults first, then variable overrides, then optional-category checking. Rejected
    /// combinations throw instead of returning a partial selection.
    /// </summary>
    public PropertiesSelection ExpandAll(PropertiesCollection preSelection, bool caseSensitive = false)
    {
      // A null selection is treated as "no user changes", so the result is pure defaults.
      if (preSelection == null)
      {
        preSelection = new PropertiesSelection();
      }

      var invalidParametersMap = new Dictionary<string, string>();
      var variables = _variables.clone();
      var overrides = new Dictionary<string, Telnedex.Model.VarValue>();
      var processedKeys = new HashSet<string>();
      var resultMap = new Dictionary<string, string>();

      ExpandSelection(node =>
      {
        var key = node.MappedCategory;
        processedKeys.Add(key);
        // Node variables must be applied before the DefinitionForId lookup, because that lookup
        // and AddOverride read the accumulated variable state.
        variables.apply(node.Vars);
        if (variables.DefinitionForId(key) != null)
        {
          // this is a variable, add it to the overrides
          // and don't emit so as to preserver properties order
          var value = node.DisplayEntry.Value;
          // Disabled or undefined entries never become overrides, so the variable keeps its
          // defined value.
          if (!node.DisplayEntry.Name.Equals(ParameterValueRestrictions.DISABLED_VALUE, caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase) && !node.DisplayEntry.Name.Equals(ParameterValueRestrictions.UNDEFINED_VALUE, caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase))
          {
            AddOverride(variables, key, value, overrides);
          }
        }
        else
        {
          // Only non-variable categories go into the result here. Variables leave the map so the
          // tree's property order is preserved.
          resultMap[key] = node.Value;
        }

        return node.Value;
      }, preSelection, invalidParametersMap, caseSensitive);

      // Keys the tree never visited would otherwise be dropped silently. Variables become
      // overrides, and other non-null values are copied through unchanged.
      foreach (var preSelectionKey in preSelection.Keys())
      {
        if (!processedKeys.Contains(preSelectionKey))
        {
          if (variables.DefinitionForId(preSelectionKey) != null)
          {
            var value = preSelection.Get(preSelectionKey);
            AddOverride(variables, preSelectionKey, value, overrides);
          }
          else
          {
            // there are settings outside the category tree - typically print material mistakenly attached to the model
            // we need to copy them over
            var value = preSelection.Get(preSelectionKey);
            if (value != null)
            {
              resultMap[preSelectionKey] = value;
            }
          }
        }
      }

      var overridesFlat = new VariableOverrides(overrides, variables);
      // Runs after the result is built, so logging can report the full incoming selection. A
      // failure still discards the whole result.
      CheckInvalidValues(preSelection, invalidParametersMap);
      return new PropertiesSelection(overridesFlat.ToJsonMap(resultMap));
    }

    /// <summary>
    /// Records an override only when the variable exists and its value really changes (ordinal,
    /// culture-invariant compare). The min/max come from the existing definition. A later call for
    /// the same id replaces an earlier one.
    /// </summary>
    private static void AddOverride(VariablesDefs variables, string varId, string update, Dictionary<string, Telnedex.Model.VarValue> overrides)
    {
      var existing = variables.valueForId(varId);
      if (existing != null && !string.Equals(existing.value, update, StringComparison.InvariantCulture))
      {
        overrides[varId] = new Telnedex.Model.InsightVarValue()
        {
          min = existing.min,
          max = existing.max,
          value = update
        };
      }
    }

    public PropertiesSelection ExpandAndValidate(PropertiesSelection preSelection, bool caseSensitive = false)
    {
      var invalidParametersMap = new Dictionary<string, string>();
      var result = ExpandSelection(node => node.Value, preSelection, invalidParametersMap, caseSensitive);
      CheckInvalidValues(preSelection, invalidParametersMap);
      return new PropertiesSelection(result);
    }

    private void CheckInvalidValues(PropertiesCollection preSelection, Dictionary<string, string> invalidParametersMap)
    {
      if (invalidParametersMap.Count > 0)
      {
        // ensure all unsupported parameters are in the OPTIONAL_CATEGORIES map
        var invalidParameters = string.Join(";", invalidParametersMap);
        // Logged before optional categories are removed, so even tolerated mismatches leave a
        // warning.
        Logger.Warn(string.Format(CultureInfo.InvariantCulture, "=> Invalid settings{0} for printer={1} invalid={2}", preSelection.ToString(), PrinterType, invalidParameters));
        foreach (var optionalCategory in OPTIONAL_CATEGORIES)
        {
          // Optional categories are tolerated. Only the invalid entries left after removing them
          // cause the exception.
          invalidParametersMap.Remove(optionalCategory);
        }

        if (invalidParametersMap.Count > 0)
        {
          throw new Telnedex.NotSupportedParameterCombination(Gender.type, string.Join(";", invalidParametersMap));
        }
      }
    }
  }
}
