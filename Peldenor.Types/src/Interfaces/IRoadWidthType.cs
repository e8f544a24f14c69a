/*
 * A road width value with its flow boundary; Flow is marked ParameterCategory.Derived, unlike the
 * other two.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("RoadWidthType")]
    public interface IRoadWidthType : IParameterClass
    {
        double Value { get; }

        FlowType FlowBoundary { get; }

        [PeldenorProperty(ParameterCategory.Derived)]
        IFlow Flow { get; }
    }
}
