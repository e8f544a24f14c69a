/*
 * Contour settings per ContourType, also reachable as four named properties, including
 * variable-width variants, plus the build order.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("ContourOptions")]
    public interface IContourOptions : IParameterOptionsClass<ContourType, IContour>
    {
        ContourBuildOrder BuildOrder { get; }

        IContour Open { get; }

        IContour Closed { get; }

        IContour VariableWidthOpen { get; }

        IContour VariableWidthClosed { get; }
    }
}
