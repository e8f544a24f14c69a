/*
 * Flow parameters: a slice height and six minimum and maximum bounds, all marked
 * ParameterCategory.Derived, followed by six plain bounds.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("Flow")]
    public interface IFlow : IParameterClass
    {
        /// <summary>
        /// This SliceHeight is marked Derived, unlike IDef.SliceHeight, which carries no attribute.
        /// </summary>
        [PeldenorProperty(ParameterCategory.Derived)]
        double SliceHeight { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        double BeadAreaWidthMin { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        double BeadAreaWidthMax { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        double BeadAreaAspectWidthMin { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        double BeadAreaAspectWidthMax { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        double RoadWidthMin { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        double RoadWidthMax { get; }

        /// <summary>
        /// These six carry no category attribute and pair as the minimum and maximum of width, bead
        /// area and bead aspect.
        /// </summary>
        double MinWidth { get; }

        double MaxWidth { get; }

        double MinBeadArea { get; }

        double MaxBeadArea { get; }

        double MinBeadAspect { get; }

        double MaxBeadAspect { get; }
    }
}
