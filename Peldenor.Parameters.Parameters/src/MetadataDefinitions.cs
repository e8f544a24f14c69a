/*
 * Defines three metadata parameters, two typed as double and one as string, all in the
 * print-attributes group and marked UpdatableInExit. They are reached through one shared static
 * instance.
 */
using Peldenor.Shared.Mapping;
using Peldenor.Types;
using Peldenor.Types.Parameter;
using static Peldenor.Types.Editability;
using static Peldenor.Types.Parameter.ParameterGroup;
using static Peldenor.Types.TypesConversions;

namespace Peldenor.Parameters.Parameters
{
  public class MetadataDefinitions : CmbDefinitions
  {
    /// <summary>
    /// Built once, when the class is first used; the protected constructor still lets derived
    /// classes create their own instances.
    /// </summary>
    public static readonly MetadataDefinitions Instance = new MetadataDefinitions();

    public readonly ParameterDef<double> CurrentBodyThickness;
    public readonly ParameterDef<double> CurrentInfillDensity;
    public readonly ParameterDef<string> PurgePartSupportHeight;

    /// <summary>
    /// Each readonly field gets its value only here, through the inherited Create helper.
    /// </summary>
    protected MetadataDefinitions()
    {
      CurrentBodyThickness = Create<double>("currentBodyThickness", Real, PrintAttributes, UpdatableInExit, "", "Current body thickness", false, true);
      CurrentInfillDensity = Create<double>("currentInfillDensity", Real, PrintAttributes, UpdatableInExit, "", "Current infill density", false, true);
      PurgePartSupportHeight = Create<string>("purgePartSupportHeight", Mode, PrintAttributes, UpdatableInExit, "", "Current infill density", false, false);
    }
  }
}
